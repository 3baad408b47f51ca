/*
 * Pairs one grid line's world-space endpoints with a tag that marks it as a sub line or a
 * zero-axis line. GraphGrid builds these tags and switches on them for both colour and label
 * placement.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    sealed class GraphGridSegment
    {
        private GraphSegment m_Seg;
        private GraphGridSegment.SegmentType m_Type;

        public GraphGridSegment(
            GraphVector2 p0,
            GraphVector2 p1,
            GraphGridSegment.SegmentType type
            )
        {
            m_Type = type;
            m_Seg = new GraphSegment(p0, p1);
        }

        /// <summary>
        /// A new GraphSegment is built from the given segment's endpoints rather than storing the
        /// argument itself.
        /// </summary>
        public GraphGridSegment(
            GraphSegment segment,
            GraphGridSegment.SegmentType type
            )
        {
            m_Type = type;
            m_Seg = new GraphSegment(segment.P0, segment.P1);
        }

        public GraphSegment Segment { get { return m_Seg; } set { m_Seg = value; } }

        public GraphGridSegment.SegmentType Type { get { return m_Type; } set { m_Type = value; } }

        public override string ToString()
        {
            return m_Seg.ToString();
        }

        /// <summary>
        /// GraphGrid tags vertical lines (constant x) Y or Y0 and horizontal lines (constant y) X
        /// or X0. It never produces None.
        /// </summary>
        public enum SegmentType
        {
            None = 0,

            /// <summary>
            /// 与y图表相关,处于y=0的线
            /// </summary>
            X0 = 1,

            /// <summary>
            /// 与x图表相关,处于x=0的线
            /// </summary>
            Y0 = 2,

            /// <summary>
            /// 与x图表相关,与x轴平行的y网格线
            /// </summary>
            X = 3,

            /// <summary>
            /// 与y图表相关,与y轴平行的网格线
            /// </summary>
            Y = 4,
        }
    }
}
