/*
 * Adapts the graph view transform to a WPF element by reading the element's ActualWidth and
 * ActualHeight as the screen size. It can also frame a fixed 255 by 255 world area, and it starts
 * with a preset pan and a 10x zoom.
 */
using System.Windows;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    class GraphViewTransformWpf : GraphViewTransform
    {
        public GraphViewTransformWpf()
        {
            InitializeDefault();
        }

        public void UpdateScreenWidthHeight(FrameworkElement targetUI)
        {
            float w = (float)targetUI.ActualWidth;
            float h = (float)targetUI.ActualHeight;
            // The screen rectangle always starts at the origin and takes the element's current
            // rendered size.
            var rect = new GraphRectangle(0, 0, w, h);

            Screen = rect;
        }

        public void FitScreenAfterScreenSizeChanged(FrameworkElement targetUI)
        {
            float w = (float)targetUI.ActualWidth;
            float h = (float)targetUI.ActualHeight;
            var screenSize = new GraphVector2(w, h);

            FitScreenAfterScreenSizeChanged(screenSize);
        }

        public void Focus255(
            FrameworkElement frameworkElement,
            float focusMerginRatio)
        {
            var ss = Screen;
            // A zero-sized screen returns early so no fit is attempted.
            if (ss.Width == 0)
            {
                return;
            }
            if (ss.Height == 0)
            {
                return;
            }

            var rect = new GraphRectangle(0, 0, 255, 255);
            // The 0-255 square is passed to ScaleCenter with focusMerginRatio before the view is
            // fitted to it.
            rect.ScaleCenter(focusMerginRatio);
            FitScreenToRectInWorld(rect);
        }

        private void InitializeDefault()
        {
            Translate.X = +100;
            Translate.Y = +100;
            // This multiplies whatever scale the base constructor set, giving a tenfold zoom.
            Scale.X *= 10;
            Scale.Y *= 10;
        }
    }
}
