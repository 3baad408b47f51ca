/*
 * Draws the segment between two keys as a cubic Hermite curve, shaped by the first key's out slope
 * and the second key's in slope. Draw samples the curve at 21 evenly spaced x positions and draws
 * the 20 straight pieces between them through the linear-interval drawer. The keys are kept here
 * as GraphKey, as well as in the base, so that their slopes can be read.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphIntervalHermite : GraphInterval
    {
        #region Constructors

        public GraphIntervalHermite(GraphKey p0, GraphKey p1) : base(p0, p1)
        {
            this._p0 = p0;
            this._p1 = p1;
        }

        #endregion Constructors

        #region Fields

        private readonly GraphKey _p0;
        private readonly GraphKey _p1;

        #endregion Fields

        #region Methods

        public override void Draw(GraphArgsDraw args)
        {
            const int DEVISION_NUM         = 20;
            const float DEVISION_NUM_FLOAT = DEVISION_NUM;

            for (int i = 0; i < DEVISION_NUM; ++i)
            {
                float x0 = (float)(i / DEVISION_NUM_FLOAT);
                float x1 = (float)((i + 1) / DEVISION_NUM_FLOAT);

                float px0 = this.P0.X + this.Width * x0;
                float px1 = this.P0.X + this.Width * x1;

                float py0 = calcY(px0, this._p0, this._p1);
                float py1 = calcY(px1, this._p0, this._p1);

                var point0 = new GraphVector2(px0, py0);
                var point1 = new GraphVector2(px1, py1);

                var interval = new GraphElemInterval(point0, point1, this.IsSelected);

                GraphDrawingObj.DrawLinearInterval(args, interval);
            }
        }

        #region Tool method

        /// <summary>
        /// Returns next.Y when both keys share an x. Example: prev (0,0), next (2,4), both slopes
        /// 0, and x 1 give t 0.5 and y 0 + (0-4)(1-3)(0.25) + 0 = 2.
        /// </summary>
        private static float calcY(float x, GraphKey prev, GraphKey next)
        {
            float dx = next.X - prev.X;
            if (dx == 0)
            {
                return next.Y;
            }

            float y0 = prev.Y;
            float y1 = next.Y;

            float m0 = prev.OutSlope;
            float m1 = next.InSlope;

            float offset = x - prev.X;
            float w  = dx;
            float w2 = 1 / w;
            float t  = offset * w2;
            float t2 = t - 1;

            // Hermite form with the slopes scaled by the width. At t 0 it returns y0, and at t 1
            // it returns y1, because offset then equals w and t2 is 0.
            return y0 + (y0 - y1) * (2.0f * t - 3.0f) * t * t + offset * t2 * (t2 * m0 + t * m1);
        }

        #endregion Tool method

        #endregion Methods
    }
}
