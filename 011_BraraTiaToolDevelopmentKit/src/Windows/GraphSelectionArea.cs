/*
 * Holds an optional selection rectangle and draws it as a dotted black outline during the graph's
 * main draw pass; nothing is drawn while the rectangle is null.
 */
using System.Windows.Media;
namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphSelectionArea
    {
        private readonly GraphViewTransformCore transform;
        /// <summary>
        /// Starts as null, meaning no selection; callers set and clear it through
        /// SelectionRectangle.
        /// </summary>
        private GraphRectangle selectionRectangle;
        public GraphSelectionArea(GraphViewTransformCore transform)
        {
            this.transform = transform;
            this.selectionRectangle = null;
        }
        public GraphRectangle SelectionRectangle
        {
            get
            {
                return this.selectionRectangle;
            }
            set
            {
                this.selectionRectangle = value;
            }
        }
        public void DrawMain(GraphArgsDraw args)
        {
            if (this.SelectionRectangle == null)
            {
                return;
            }
            // The pen is 1.25 units wide with a dot dash style, and a new one is created on every
            // draw call.
            Pen pen = new Pen(new SolidColorBrush(Color.FromRgb(0, 0, 0)), 1.25);
            pen.DashStyle = DashStyles.Dot;
            GraphDrawing.DrawRectangle(args.DrawingContext, this.SelectionRectangle, pen);
        }
    }
}
