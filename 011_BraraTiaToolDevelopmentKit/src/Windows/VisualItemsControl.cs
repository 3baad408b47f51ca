/*
 * A WPF Panel that shows the visuals in its own VisualCollection rather than in Children. The
 * collection is parented to this panel, and the two overrides let WPF count and fetch those
 * visuals for layout and rendering.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    public class VisualItemsControl : Panel
    {
        VisualCollection _visuals;

        public VisualItemsControl()
        {
            _visuals = new VisualCollection(this);
        }

        public VisualCollection VisualCollection
        {
            get { return _visuals; }
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return _visuals.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || _visuals.Count <= index)
            {
                // Valid indices run from 0 to Count minus 1; any other index throws.
                throw new ArgumentOutOfRangeException();
            }

            return _visuals[index];
        }
    }
}
