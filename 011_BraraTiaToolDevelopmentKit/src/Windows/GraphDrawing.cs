/*
 * Low-level drawing helpers that turn graph geometry into WPF drawing calls. Each shape has two
 * forms. One takes a DrawingContext and coordinates already in screen space. The other takes a
 * GraphArgsDraw, maps the geometry from world to screen with its view transform, and then calls
 * the first form. Callers whose geometry is already transformed must use the DrawingContext form,
 * or the transform is applied twice. Every call creates a new brush or pen.
 */
using System.Windows;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal static class GraphDrawing
    {
        //=========================================================================
        // Methods.
        //=========================================================================
        #region Interface.

        public static void DrawLine(System.Windows.Media.DrawingContext dc, GraphSegment segment, System.Windows.Media.Color color)
        {
            System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush(color);
            System.Windows.Media.Pen pen = new System.Windows.Media.Pen(brush, 1.0);

            // ToPoint rounds each coordinate to a whole number, so lines start and end on integer
            // screen positions.
            System.Windows.Point p0 = segment.P0.ToPoint();
            System.Windows.Point p1 = segment.P1.ToPoint();

            dc.DrawLine(pen, p0, p1);
        }

        public static void DrawLine(GraphArgsDraw args, GraphSegment segment, System.Windows.Media.Color color)
        {
            // The segment is converted to screen space before drawing, and the pen width stays 1
            // at any zoom.
            GraphSegment viewSegment = GraphTransformer.DoWorldToScreen(args.ViewTransform, segment);
            GraphDrawing.DrawLine(args.DrawingContext, viewSegment, color);
        }

        public static void FillRectangle(System.Windows.Media.DrawingContext dc, GraphRectangle rectangle, System.Windows.Media.Color color)
        {
            Point minPoint = rectangle.MinPoint.ToPoint();
            Point maxPoint = rectangle.MaxPoint.ToPoint();

            System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush(color);
            // A Rect built from two points encloses both, so the result is the same whichever
            // corner is the larger one.
            Rect rect = new Rect(minPoint, maxPoint);
            // A null pen fills the rectangle without an outline.
            dc.DrawRectangle(brush, null, rect);
        }

        public static void FillRectangle(GraphArgsDraw args, GraphRectangle rectangle, System.Windows.Media.Color color)
        {
            GraphRectangle viewRectangle = GraphTransformer.DoWorldToScreen(args.ViewTransform, rectangle);
            GraphDrawing.FillRectangle(args.DrawingContext, viewRectangle, color);
        }

        public static void DrawRectangle(System.Windows.Media.DrawingContext dc, GraphRectangle rectangle, System.Windows.Media.Color color, double thickness)
        {
            Point minPoint = rectangle.MinPoint.ToPoint();
            Point maxPoint = rectangle.MaxPoint.ToPoint();

            System.Windows.Media.Pen pen = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(color), thickness);
            Rect rect = new Rect(minPoint, maxPoint);
            // A null brush leaves the inside unpainted, so only the outline is drawn at the given
            // thickness.
            dc.DrawRectangle(null, pen, rect);
        }

        public static void DrawRectangle(GraphArgsDraw args, GraphRectangle rectangle, System.Windows.Media.Color color, double thickness)
        {
            GraphRectangle viewRectangle = GraphTransformer.DoWorldToScreen(args.ViewTransform, rectangle);
            GraphDrawing.DrawRectangle(args.DrawingContext, viewRectangle, color, thickness);
        }

        public static void DrawRectangle(System.Windows.Media.DrawingContext dc, GraphRectangle rectangle, System.Windows.Media.Pen pen)
        {
            Point minPoint = rectangle.MinPoint.ToPoint();
            Point maxPoint = rectangle.MaxPoint.ToPoint();

            Rect rect = new Rect(minPoint, maxPoint);
            dc.DrawRectangle(null, pen, rect);
        }

        public static void DrawRectangle(GraphArgsDraw args, GraphRectangle rectangle, System.Windows.Media.Pen pen)
        {
            GraphRectangle viewRectangle = GraphTransformer.DoWorldToScreen(args.ViewTransform, rectangle);
            GraphDrawing.DrawRectangle(args.DrawingContext, viewRectangle, pen);
        }

        /// <summary>
        /// The position is used as given, with no view transform. The text is always laid out in
        /// 12-unit Verdana, in black, left to right, with the en-us culture.
        /// </summary>
        public static void DrawText(System.Windows.Media.DrawingContext dc, string text, GraphVector2 position)
        {
            System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(
                text,
                System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                System.Windows.FlowDirection.LeftToRight,
                new System.Windows.Media.Typeface("Verdana"),
                12,
                System.Windows.Media.Brushes.Black);

            dc.DrawText(formattedText, position.ToPoint());
        }

        #endregion Interface.
    } // class GraphDrawing
} // namespace BraraTia.ToolDevelopmentKit.Windows
