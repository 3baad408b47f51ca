/*
 * Lists the frame snap modes: no snapping, plus four named snap settings.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    public enum FrameSnapMode
    {
        SnapNo,
        Snap00_01,
        Snap00_10,
        Snap01_00,
        Snap10_00
    }
}
