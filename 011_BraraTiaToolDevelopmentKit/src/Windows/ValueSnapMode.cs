/*
 * Lists the value snap modes, which use the same names as the frame snap modes.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    public enum ValueSnapMode
    {
        SnapNo,
        Snap00_01,
        Snap00_10,
        Snap01_00,
        Snap10_00
    }
}
