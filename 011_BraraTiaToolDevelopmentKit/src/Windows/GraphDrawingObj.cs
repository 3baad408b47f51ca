/*
 * Draws single curve elements (keys, handle points, handle arms and intervals) by taking a color
 * from GraphColors and passing the geometry to GraphDrawing. Key and handle-point markers are
 * placed in world space but sized in screen pixels, so they keep the same size at any zoom. Line
 * elements are passed in world coordinates and transformed by GraphDrawing. Each interval's
 * selection state picks its color.
 */
using System.Windows;

namespace BraraTia.ToolDevelopmentKit.Windows
{
#pragma warning disable CA1053
    /// <summary>
    /// Every member is static although the class itself is not; the warning suppression around the
    /// class covers this.
    /// </summary>
    internal class GraphDrawingObj
    {
        public static void DrawKey(GraphArgsDraw args, GraphPoint obj)
        {
            GraphViewTransform vt = args.ViewTransform;

            GraphVector2 position = BraraTia.ToolDevelopmentKit.Windows.GraphTransformer.DoWorldToScreen(vt, obj.GetPosition());
            // The rectangle is built around the position after it has been transformed, which is
            // why the DrawingContext overload of FillRectangle is used below instead of the one
            // that takes args.
            GraphRectangle outerRectangle = CreateKeyRectangle(position);

            System.Windows.Media.Color color = GraphColors.Key.GetColor(obj.IsSelected);

            GraphDrawing.FillRectangle(args.DrawingContext, outerRectangle, color);
        }

        public static void DrawHandlePoint(GraphArgsDraw args, GraphPoint obj)
        {
            GraphViewTransform vt = args.ViewTransform;

            GraphVector2 position = BraraTia.ToolDevelopmentKit.Windows.GraphTransformer.DoWorldToScreen(vt, obj.GetPosition());
            GraphRectangle outerRectangle = CreateKeyRectangle(position);

            System.Windows.Media.Color color = GraphColors.Key.GetColor(obj.IsSelected);

            GraphDrawing.FillRectangle(args.DrawingContext, outerRectangle, color);
        }

        public static void DrawHandleArm(GraphArgsDraw args, GraphElemInterval interval, bool isUnioned)
        {
            // GraphElemInterval endpoints are used directly as vectors, while the GraphInterval
            // overload reads them through GetPosition.
            GraphSegment pos = new GraphSegment(interval.P0, interval.P1);

            if (isUnioned)
            {
                GraphDrawing.DrawLine(args, pos, GraphColors.SlopeHandleArmUnioned);
            }
            else
            {
                GraphDrawing.DrawLine(args, pos, GraphColors.SlopeHandleBroken);
            }
        }

        public static void DrawHandleArm(GraphArgsDraw args, GraphInterval interval, bool isUnioned)
        {
            GraphSegment segment = new GraphSegment(interval.P0.GetPosition(), interval.P1.GetPosition());

            if (isUnioned)
            {
                GraphDrawing.DrawLine(args, segment, GraphColors.SlopeHandleArmUnioned);
            }
            else
            {
                GraphDrawing.DrawLine(args, segment, GraphColors.SlopeHandleBroken);
            }
        }

        public static void DrawLinearInterval(GraphArgsDraw args, GraphElemInterval interval)
        {
            GraphSegment segment = new GraphSegment(interval.P0, interval.P1);

            System.Windows.Media.Color color = GraphColors.GetColor(interval.IsSelected);

            GraphDrawing.DrawLine(args, segment, color);
        }

        public static void DrawGeInterval(GraphArgsDraw args, GraphInterval interval)
        {
            // An interval that lacks either endpoint draws nothing.
            if (interval.P0 == null)
            {
                return;
            }

            if (interval.P1 == null)
            {
                return;
            }

            GraphVector2 p0 = interval.P0.GetPosition();
            GraphVector2 p1 = interval.P1.GetPosition();
            GraphSegment segment = new GraphSegment(p0, p1);

            System.Windows.Media.Color color = GraphColors.GetColor(interval.IsSelected);

            GraphDrawing.DrawLine(args, segment, color);
        }

        public static void DrawGeStepInterval(GraphArgsDraw args, GraphInterval interval)
        {
            if (interval.P0 == null)
            {
                return;
            }

            if (interval.P1 == null)
            {
                return;
            }

            GraphVector2 p0 = interval.P0.GetPosition();
            // Draws a step: a horizontal line from P0 to P1's X at P0's height, then a vertical
            // line to P1. For P0 = (0, 1) and P1 = (2, 5) the lines are (0, 1)–(2, 1) and (2,
            // 1)–(2, 5).
            GraphVector2 p1 = new GraphVector2(interval.P1.X, p0.Y);

            GraphSegment segment = new GraphSegment(p0, p1);

            System.Windows.Media.Color color = GraphColors.GetColor(interval.IsSelected);

            GraphDrawing.DrawLine(args, segment, color);

            GraphVector2 q0 = new GraphVector2(interval.P1.X, interval.P0.Y);
            GraphVector2 q1 = new GraphVector2(interval.P1.X, interval.P1.Y);

            GraphSegment segment2 = new GraphSegment(q0, q1);

            System.Windows.Media.Color color2 = GraphColors.GetColor(interval.IsSelected);

            GraphDrawing.DrawLine(args, segment2, color2);
        }

        private static GraphRectangle CreateKeyRectangle(GraphVector2 position)
        {
            // Half sizes are truncated to whole pixels. A half size of 3.7 therefore gives a
            // 6-pixel rectangle that reaches 3 pixels to each side of the position.
            int halfX = (int)GraphSettings.KeyRectangleHalfSize.X;
            int halfY = (int)GraphSettings.KeyRectangleHalfSize.Y;

            int width = halfX * 2;
            int height = halfY * 2;

            return (new GraphRectangle(position.X - halfX, position.Y - halfY, (float)width, (float)height));
        }

    } // class GraphDrawingObj

#pragma warning restore CA1053
} // namespace BraraTia.ToolDevelopmentKit.Windows
