/*
 * Converts the view model's frame and value snap modes into step sizes. The result is a
 * GraphVector2 whose X comes from the frame mode and whose Y comes from the value mode.
 */
using BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Windows
{
/// <summary>
/// グラフスナップモードに関するユーティリティ
/// </summary>
    internal static class GraphSnapModeUtility
    {
        public static GraphVector2 GetSnapSize(IGraphViewModel viewModel)
        {
            // For example, Snap00_10 frames with Snap01_00 values gives (0.1, 1).
            float x = GetValue(viewModel.FrameSnapMode);
            float y = GetValue(viewModel.ValueSnapMode);
            return new GraphVector2(x,y);
        }

        public static float GetValue(FrameSnapMode mode)
        {
            switch(mode)
            {
                case FrameSnapMode.SnapNo:
                    // SnapNo and any value not listed below both give -1.
                    return -1;
                case FrameSnapMode.Snap00_01:
                    return 0.01f;
                case FrameSnapMode.Snap00_10:
                    return 0.1f;
                case FrameSnapMode.Snap01_00:
                    return 1;
                case FrameSnapMode.Snap10_00:
                    return 10;
            }
            return -1;
        }
        
        public static float GetValue(ValueSnapMode mode)
        {
            switch(mode)
            {
                // Same mapping as the frame overload, including -1 for SnapNo and for unlisted
                // values.
                case ValueSnapMode.SnapNo:
                    return -1;
                case ValueSnapMode.Snap00_01:
                    return 0.01f;
                case ValueSnapMode.Snap00_10:
                    return 0.1f;
                case ValueSnapMode.Snap01_00:
                    return 1;
                case ValueSnapMode.Snap10_00:
                    return 10;
            }
            return -1;
        }
        
    }

}
