/*
 * Plain data holder: five settable GraphVector2 properties describing a graph grid, with no logic
 * or checks.
 */
using System.Windows;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal sealed class GraphGridInfo
    {
        public GraphVector2 Interval { get; set; }
        public GraphVector2 Num { get; set; }
        public GraphVector2 Size { get; set; }
        public GraphVector2 Min { get; set; }
        public GraphVector2 Max { get; set; }
    }
}
