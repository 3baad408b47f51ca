/*
 * Converts points, segments, rectangles and sizes between world coordinates and screen pixels
 * using a view's Translate and Scale. World to screen computes p * (Scale.X, -Scale.Y) +
 * Translate, so the Y axis is flipped. Screen to world inverts that exactly. For example, with
 * Scale (2,2) and Translate (100,50), world (3,4) maps to screen (106,42), and (100-106)*(-0.5),
 * (50-42)*0.5 brings it back to (3,4).
 */
using System.Windows;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal static class GraphTransformer
    {
        public static GraphVector2 DoScreenToWorld(GraphViewTransformCore vm, GraphVector2 p)
        {
            return (vm.Translate - p) * ScreenToWorldScale(vm);
        }

        public static GraphRectangle DoScreenToWorld(GraphViewTransformCore vm, GraphRectangle p)
        {
            // Corners are converted one at a time. Because Y is negated, the world vertical order
            // of MinPoint and MaxPoint is reversed, and whatever ordering GraphRectangle(min, max)
            // applies then governs the result.
            var min = DoScreenToWorld(vm, p.MinPoint);
            var max = DoScreenToWorld(vm, p.MaxPoint);
            return new GraphRectangle(min, max);
        }

        public static GraphVector2 DoScreenToWorldOnlySize(GraphViewTransformCore vm, GraphVector2 p)
        {
            // Converts a size or offset without Translate. The extra -1 turns (-1/Sx, 1/Sy) into
            // (1/Sx, -1/Sy), so with Scale (2,2) a screen delta of (10,10) becomes a world delta
            // of (5,-5).
            return p * ScreenToWorldScale(vm) * -1;
        }

        public static GraphVector2 DoWorldToScreen(GraphViewTransformCore vm, GraphVector2 p)
        {
            return p * WorldToScreenScale(vm) + vm.Translate;
        }

        public static GraphSegment DoWorldToScreen(GraphViewTransformCore vm, GraphSegment p)
        {
            return new GraphSegment(DoWorldToScreen(vm, p.P0), DoWorldToScreen(vm, p.P1));
        }

        public static GraphRectangle DoWorldToScreen(GraphViewTransformCore vm, GraphRectangle p)
        {
            var min = DoWorldToScreen(vm, p.MinPoint);
            var max = DoWorldToScreen(vm, p.MaxPoint);
            return new GraphRectangle(min, max);
        }

        public static GraphVector2 DoWorldToScreenOnlySize(GraphViewTransformCore vm, GraphVector2 p)
        {
            // Converts a size or offset without Translate: Scale (2,2) turns (5,-5) into (10,10).
            return p * WorldToScreenScale(vm);
        }

        private static GraphVector2 ScreenToWorldScale(GraphViewTransformCore vm)
        {
            return new GraphVector2(-1 / vm.Scale.X, 1 / vm.Scale.Y);
        }

        private static GraphVector2 WorldToScreenScale(GraphViewTransformCore vm)
        {
            return new GraphVector2(vm.Scale.X, -vm.Scale.Y);
        }

    }

}
