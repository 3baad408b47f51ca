/*
 * Interval drawn as a step instead of a line: Draw passes itself to DrawGeStepInterval.
 * GraphKeyStep and GraphKeyBool build it.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphIntervalStep : GraphInterval
    {
        #region Constructors

        public GraphIntervalStep(GraphPoint p0, GraphPoint p1) : base(p0, p1)
        {
        }
        #endregion Constructors

        #region Methods
        public override void Draw(GraphArgsDraw args)
        {
            GraphDrawingObj.DrawGeStepInterval(args, this);
        }
        #endregion Methods
    }
}
