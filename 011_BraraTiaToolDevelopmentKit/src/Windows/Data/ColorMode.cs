/*
 * Lists six color modes, made up of RGB and RGBA variants in three forms each.
 */
namespace BraraTia.ToolDevelopmentKit.Windows.Data
{
    public enum ColorMode
    {
        RgbaPositive,
        RgbPositive,
        Rgba,
        Rgb,
        Rgba8,
        Rgb8
    }
}
