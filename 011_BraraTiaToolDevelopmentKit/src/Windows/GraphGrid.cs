/*
 * Draws a graph view's background grid. Each DrawMain call first recomputes the grid layout from
 * the shared GraphViewTransform and then fills the screen. It then draws every grid line with a
 * number label. The layout lives in m_GraphGridInfo: UpdateGridInfo writes it and GetSegments
 * reads it, so it has to be refreshed before segments are enumerated. GetSegments lazily yields
 * vertical lines, then horizontal lines, in world coordinates, and tags lines at zero as axis
 * lines. Drawing maps each line to screen space through the transform and picks the main or sub
 * colour from its tag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    class GraphGrid
    {
        /// <summary>
        /// The caller passes this in and it is read on every draw, so pan or zoom changes to it
        /// appear at the next DrawMain.
        /// </summary>
        private readonly GraphViewTransform m_Transform;
        /// <summary>
        /// Cached layout (interval, line count, size, min and max corners), rebuilt at the start of
        /// every DrawMain.
        /// </summary>
        private readonly GraphGridInfo m_GraphGridInfo = new GraphGridInfo();
        private GraphGridDisplaySettings m_DisplaySettings = new GraphGridDisplaySettings();
        /// <summary>
        /// Small moves the first line back one interval in GetMinInWorld; Big, equal to (2, 2),
        /// adds two lines to each count in GetNum.
        /// </summary>
        private static readonly GraphVector2 PixelOffsetSmall = new GraphVector2(1, 1);
        private static readonly GraphVector2 PixelOffsetBig = PixelOffsetSmall * 2;

        public GraphGrid(GraphViewTransform transform)
        {
            m_Transform = transform;

            InitializeDefault();
        }

        public void DrawMain(DrawingContext dc)
        {
            // This must come first because GetSegments loops over the Num, Interval, Min and Max
            // values written here.
            UpdateGridInfo();

            DrawBackground(dc);

            foreach (var item in GetSegments())
            {
                DrawGridSegment(dc, item);
            }
        }

        private void DrawBackground(DrawingContext dc)
        {
            var color = GraphColors.GridBackground;
            var screen = new GraphRectangle(m_Transform.Screen);
            GraphDrawing.FillRectangle(dc, screen, color);
        }

        private void InitializeDefault()
        {
            m_DisplaySettings.DigitAfterDecimalPoint = 4;
            m_DisplaySettings.NumberDisplayShift = new Point(+2, -18);
        }

        /// <summary>
        /// The result is snapped to a multiple of the interval, one cell below the screen's min
        /// corner. For example, with interval 10 and screen min 37: 37/10 = 3.7 rounds to 4, minus
        /// 1 gives 3, times 10 gives 30.
        /// </summary>
        private GraphVector2 GetMinInWorld()
        {
            GraphVector2 intervalInWorld = GetIntervalInWorld();
            GraphVector2 screenMinInWorld = m_Transform.GetScreenInWorld().MinPoint;

            GraphVector2 minLocatePosition =
                (screenMinInWorld / intervalInWorld).Round()
                    - PixelOffsetSmall;

            return intervalInWorld * (minLocatePosition).Round();
        }

        private GraphVector2 GetIntervalInWorld()
        {
            // Spacing per axis comes from GraphGridMath and that axis's scale, so zooming changes
            // the grid spacing.
            float width = GraphGridMath.GetGridWidth1DInWorld(m_Transform.Scale.X);
            float height = GraphGridMath.GetGridWidth1DInWorld(m_Transform.Scale.Y);

            return new GraphVector2(width, height);
        }

        private GraphVector2 GetNum()
        {
            var num = new GraphVector2();
            GraphVector2 intervalInWorld = GetIntervalInWorld();

            // The count is screen size / interval / scale, rounded, plus two. For example, 800
            // wide with interval 10 and scale 10 gives 8 + 2 = 10 lines.
            num = PixelOffsetBig + (m_Transform.Screen.Size / intervalInWorld / m_Transform.Scale).Round();

            return num;
        }

        private void UpdateGridInfo()
        {
            // Interval must be set before Size, and Min before Max, because each later value is
            // built from the earlier one.
            m_GraphGridInfo.Interval = GetIntervalInWorld();
            m_GraphGridInfo.Num = GetNum();
            m_GraphGridInfo.Size = new GraphVector2(m_GraphGridInfo.Interval * m_GraphGridInfo.Num);
            m_GraphGridInfo.Min = GetMinInWorld();
            m_GraphGridInfo.Max = new GraphVector2(m_GraphGridInfo.Min + m_GraphGridInfo.Size);

            // Degenerate layouts are reported through Ensure.Operation.True. A zero interval or
            // scale in GetNum's float division yields NaN or infinity, and a zero-sized grid is
            // checked as well.
            Ensure.Operation.True(!float.IsNaN(m_GraphGridInfo.Num.X));
            Ensure.Operation.True(!float.IsNaN(m_GraphGridInfo.Num.Y));

            Ensure.Operation.True(!float.IsInfinity(m_GraphGridInfo.Num.X));
            Ensure.Operation.True(!float.IsInfinity(m_GraphGridInfo.Num.Y));

            Ensure.Operation.True(m_GraphGridInfo.Size.X != 0);
            Ensure.Operation.True(m_GraphGridInfo.Size.Y != 0);
        }

        private void DrawGridSegment(DrawingContext dc, GraphGridSegment segment)
        {
            DrawLineSegment(dc, segment);
            DrawTextSegment(dc, segment);
        }

        private void DrawLineSegment(DrawingContext dc, GraphGridSegment seg)
        {
            // Axis lines (X0, Y0) use the main line colour and every other line uses the sub
            // colour. None matches no case and draws nothing.
            switch (seg.Type)
            {
                case GraphGridSegment.SegmentType.X:
                    DrawByMode(dc, seg.Segment, GraphGridDrawMode.Sub);
                    return;

                case GraphGridSegment.SegmentType.X0:
                    DrawByMode(dc, seg.Segment, GraphGridDrawMode.Main);
                    return;

                case GraphGridSegment.SegmentType.Y0:
                    DrawByMode(dc, seg.Segment, GraphGridDrawMode.Main);
                    return;

                case GraphGridSegment.SegmentType.Y:
                    DrawByMode(dc, seg.Segment, GraphGridDrawMode.Sub);
                    return;
            }
        }

        private IEnumerable<GraphGridSegment> GetSegments()
        {
            // Vertical lines at x = Min.X + k·Interval.X span Min.Y to Max.Y and are tagged Y or
            // Y0. The loop runs while k is below the float count, so a count of 10 gives k = 0..9.
            for (int k = 0; k < m_GraphGridInfo.Num.X; k++)
            {
                float x = k * m_GraphGridInfo.Interval.X + m_GraphGridInfo.Min.X;

                var p0 = new GraphVector2(x, m_GraphGridInfo.Min.Y);
                var p1 = new GraphVector2(x, m_GraphGridInfo.Max.Y);
                // Rounding to DigitAfterDecimalPoint (4) catches float drift: x = 0.00003 or
                // -0.00004 both round to 0, so that line becomes the axis.
                if (Math.Round(x, m_DisplaySettings.DigitAfterDecimalPoint) == 0.0)
                {
                    yield return new GraphGridSegment(p0, p1, GraphGridSegment.SegmentType.Y0);
                }
                else
                {
                    yield return new GraphGridSegment(p0, p1, GraphGridSegment.SegmentType.Y);
                }
            }

            // Horizontal lines are built the same way from Interval.Y and are tagged X or X0.
            for (int j = 0; j < m_GraphGridInfo.Num.Y; j++)
            {
                float y = j * m_GraphGridInfo.Interval.Y + m_GraphGridInfo.Min.Y;
                var p0 = new GraphVector2(m_GraphGridInfo.Min.X, y);
                var p1 = new GraphVector2(m_GraphGridInfo.Max.X, y);
                if (Math.Round(y, m_DisplaySettings.DigitAfterDecimalPoint) == 0.0)
                {
                    yield return new GraphGridSegment(p0, p1, GraphGridSegment.SegmentType.X0);
                }
                else
                {
                    yield return new GraphGridSegment(p0, p1, GraphGridSegment.SegmentType.X);
                }
            }
        }

        private void DrawTextSegment(DrawingContext dc, GraphGridSegment seg)
        {
            switch (seg.Type)
            {
                case GraphGridSegment.SegmentType.X0:
                case GraphGridSegment.SegmentType.X:

                    // Horizontal lines are labelled with their y value. Only the screen-space
                    // height of the label point is kept.
                    string yStr = LocalNum(seg.Segment.P0.Y);
                    var yPos = new GraphVector2(0, seg.Segment.P0.Y);

                    yPos = GraphTransformer.DoWorldToScreen(m_Transform, yPos);
                    // The label is pinned to the left edge at NumberDisplayShift.X (2), whatever
                    // the pan.
                    yPos.X = (float)m_DisplaySettings.NumberDisplayShift.X;
                    GraphDrawing.DrawText(dc, yStr, yPos);
                    return;

                case GraphGridSegment.SegmentType.Y0:
                case GraphGridSegment.SegmentType.Y:

                    // Vertical lines are labelled with their x value.
                    string xStr = LocalNum(seg.Segment.P0.X);
                    var xPos = new GraphVector2(seg.Segment.P0.X, 0);

                    xPos = GraphTransformer.DoWorldToScreen(m_Transform, xPos);
                    // The label is placed at Screen.WY plus NumberDisplayShift.Y (-18), which puts
                    // every x label at the same screen height.
                    xPos.Y = (float)m_Transform.Screen.WY + (float)m_DisplaySettings.NumberDisplayShift.Y;
                    GraphDrawing.DrawText(dc, xStr, xPos);
                    return;
            }
        }

        private void DrawByMode(DrawingContext dc, GraphSegment seg, GraphGridDrawMode mode)
        {
            switch (mode)
            {
                case GraphGridDrawMode.Main:
                    DrawLine(dc, seg, GraphColors.GridMainLine);
                    break;

                case GraphGridDrawMode.Sub:
                    DrawLine(dc, seg, GraphColors.GridSubLine);
                    break;
            }
        }

        private void DrawLine(DrawingContext dc, GraphSegment seg, Color col)
        {
            // Segments are kept in world units until this point, where they are converted to
            // screen coordinates just before stroking.
            seg = GraphTransformer.DoWorldToScreen(m_Transform, seg);
            GraphDrawing.DrawLine(dc, seg, col);
        }

        private string LocalNum(float num)
        {
            // Labels are rounded to DigitAfterDecimalPoint places, for example 12.345678 becomes
            // "12.3457"; ToString follows the current culture.
            return Math.Round(num, m_DisplaySettings.DigitAfterDecimalPoint).ToString();
        }
    } // class GraphGrid
}
