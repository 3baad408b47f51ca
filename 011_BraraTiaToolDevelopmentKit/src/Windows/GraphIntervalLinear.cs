/*
 * Interval between two points that draws through GraphInterval's DrawGeInterval call unchanged.
 */
using System.Windows;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphIntervalLinear : GraphInterval
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public GraphIntervalLinear(GraphPoint p0, GraphPoint p1) : base(p0, p1)
        {
        }
    }
}
