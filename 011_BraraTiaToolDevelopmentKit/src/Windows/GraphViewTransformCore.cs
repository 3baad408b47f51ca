/*
 * Holds the view state for mapping world coordinates to screen pixels: a translation, a per-axis
 * scale clamped by a scale range, and the screen rectangle. Its fields are readonly instances, so
 * setters copy values into them with Set instead of replacing references. FitScreenToRectInWorld
 * and FocusPointInWorld rely on Screen already being set.
 */
using System;

using System.Linq;


namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphViewTransformCore : IGraphViewTransformCore, ICloneable
    {
        public GraphViewTransformCore()
        {
            return;
        }

        public GraphViewTransformCore(GraphViewTransformCore source)
        {
            // Copies all four values from source into this instance's own field objects.
            Set(source);
        }

        /// <summary>
        /// Translate from world to screen (unit is pixel).
        /// </summary>
        private readonly GraphVector2 _translate = new GraphVector2();

        public GraphVector2 Translate
        {
            get { return _translate; }
            // _translate is readonly, so it is never replaced; a reference obtained from the
            // getter stays the live object that this setter copies into.
            set { _translate.Set(value); }
        }

        /// <summary>
        /// Scaling of World to Screen.
        /// </summary>
        private readonly GraphVector2 _scale = new GraphVector2(1, 1);

        public GraphVector2 Scale
        {
            get { return _scale; }
            set
            {
                _scale.Set(value);
                // The range truncation runs on the stored value after every assignment through
                // this setter.
                ScaleRange.Truncate(_scale);
            }
        }

        /// <summary>
        /// On screen 'Width' and 'Height' are both pixel values.
        /// </summary>
        private readonly GraphRectangle _screen = new GraphRectangle();

        public GraphRectangle Screen
        {
            get { return _screen; }
            set { _screen.Set(value); }
        }

        /// <summary>
        /// Starts from the range in GraphSettings.ViewScaleRange.
        /// </summary>
        private readonly GraphRange2 _scaleRange = new GraphRange2(GraphSettings.ViewScaleRange);

        public GraphRange2 ScaleRange
        {
            get { return _scaleRange; }
            set { _scaleRange.Set(value); }
        }

        public void Set(GraphViewTransformCore source)
        {
            // Writes _scale directly, bypassing the Scale setter, so a copied scale is not
            // re-truncated against the range.
            _scale.Set(source._scale);
            _translate.Set(source._translate);
            _screen.Set(source._screen);
            _scaleRange.Set(source._scaleRange);
        }

        public object Clone()
        {
            return new GraphViewTransformCore(this);
        }


        public void FitScreenToRectInWorld(GraphRectangle rect)
        {
            // Scale is screen size divided by rect size per axis: an 800x600 screen and a 40x30
            // rect give (20,20). Centring then puts the rect on screen.
            Scale = new GraphVector2(Screen.Size / rect.Size);
            FocusPointInWorld(rect.Center);
        }

        public void FocusPointInWorld(GraphVector2 world_point)
        {
            // Solves world-to-screen for Translate so that world_point lands on Screen.Center.
            // With center (400,300), Scale (20,20) and world (2,1), Translate becomes (360,320),
            // and 2*20+360, -1*20+320 gives (400,300).
            Translate = Screen.Center + world_point / GetScaleForScreenToWorld();
        }

        public GraphVector2 GetScaleForScreenToWorld()
        {
            return new GraphVector2(-1 / Scale.X, 1 / Scale.Y);
        }

        public GraphVector2 GetScaleForWorldToScreen()
        {
            return new GraphVector2(Scale.X, -Scale.Y);
        }

    }

}
