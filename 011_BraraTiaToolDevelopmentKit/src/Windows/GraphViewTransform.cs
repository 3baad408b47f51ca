using System.Text;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphViewTransform : GraphViewTransformCore
    {
        #region implicit

        public GraphViewTransform()
        {
            return;
        }

        public GraphViewTransform(GraphViewTransformCore source)
            : base(source)
        {
            return;
        }

        #endregion

        #region method

        /// <summary>
        /// Multiplies the current zoom; the screen centre is measured before the new scale, then
        /// recentred.
        /// </summary>
        public void ScaleScale(float scale)
        {
            var center = GetScreenInWorld().Center;
            Scale *= scale;
            FocusPointInWorld(center);
            return;
        }

        public void FitScreenAfterScreenSizeChanged(GraphVector2 screenSize)
        {
            // Measured before the resize so that the same world area is fitted into the new size.
            var scnInWld = GetScreenInWorld();
            UpdateScreenWidthHeight(screenSize);
            // Scale is recomputed per axis, so the aspect ratio follows the new screen shape.
            FitScreenToRectInWorld(scnInWld);
            return;
        }

        /// <summary>
        /// Update screen width/height.
        /// </summary>
        public void UpdateScreenWidthHeight(GraphVector2 screenSize)
        {
            var screen = new GraphRectangle(0, 0, screenSize.X, screenSize.Y);
            Screen = screen;
            return;
        }

        /// <summary>
        ///     Change scale and keep 'worldPoint' ( not change position on cursor ).
        /// </summary>
        public void ZoomInWorld(GraphVector2 scale, GraphVector2 worldPoint)
        {
            //  Save current scale for world to screen
            var preWorldToScreenScale = new GraphVector2(-Scale.X, Scale.Y);

            // New scale for world to screen
            var nowWorldToScreenScale = new GraphVector2(-scale.X, scale.Y);

            // Update scale
            Scale = scale;

            // Moves Translate by the change in the point's scaled offset. Example: worldPoint
            // (10,0), X scale from 1 to 2 changes Translate.X by -20+10 = -10.
            Translate += nowWorldToScreenScale * worldPoint - preWorldToScreenScale * worldPoint;

            return;
        }

        /// <summary>
        /// Get boundary of screen in world.
        /// </summary>
        public GraphRectangle GetScreenInWorld()
        {
            // Min and max corners are transformed separately; because of the flips they need not
            // stay the lower and upper corners.
            return GraphTransformer.DoScreenToWorld(this, Screen);
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append("[");
            builder.Append("Translate=");
            builder.Append(Translate);
            builder.Append(", Scale=");
            builder.Append(Scale);
            builder.Append(", Screen=");
            builder.Append(Screen);
            builder.Append(", ScreenInWorld=");
            builder.Append(GetScreenInWorld());
            builder.Append("]");
            return builder.ToString();
        }

        #endregion

    }

}
