/*
 * Lays out a tree item's parts and places the expander within an indent column. TreeSubItem
 * returns a 16-pixel icon part followed, after a 2-pixel gap, by a caption part sized to the
 * measured text. TreeSurveyer puts the line junction at the center of an indent column and centers
 * the expander square on it.
 */
using System.Drawing;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    // ==================================================
    // Tree part.
    // ==================================================

    public class TreePart : ITreePart
    {
        public TreePart(string name, Rectangle bounds)
        {
            this.name = name;
            this.bounds = bounds;
        }

        public string Name
        {
            get { return this.name; }
        }
        public Rectangle Bounds
        {
            get { return this.bounds; }
        }

        // Fields.
        private string name;
        private Rectangle bounds;
    }

    // ==================================================
    // Tree element.
    // ==================================================
    public class TreeSubItem : ITreeSubItem
    {
        string ITreeSubItem.Name
        {
            get { return string.Empty; }
        }
        /// <summary>
        /// Caption width is the measured width truncated to whole pixels plus one, never below 16;
        /// e.g. 40.7 gives 41, and a very short caption gives 16. The part names match the Name
        /// values of the icon and caption part drawers.
        /// </summary>
        ITreePart[] ITreeSubItem.GetParts(TreeItemDrawDescriptor desc)
        {
            Size size;
            int captionWidth = 0;
            string caption = desc.Parameters["Caption"];
            size = Size.Truncate(desc.Gc.MeasureString(caption, desc.Font));
            captionWidth = size.Width + 1;

            if (captionWidth < 16)
            {
                captionWidth = 16;
            }

            return new TreePart[]
            {
				new TreePart("Icon", new Rectangle(0, 0, 16, 16)),
                new TreePart("Caption", new Rectangle(0 + 16 + 2, 0, captionWidth, 16))
            };
        }
        /// <summary>
        /// Fixed at 32 pixels wide from the caption's x, whatever the caption's measured width.
        /// </summary>
        Rectangle ITreeSubItem.BoundsForSelected
        {
            get { return new Rectangle(16 + 2, 0, 32, 16); }
        }
    }


    // ==================================================
    // Tree surveyer.
    // ==================================================
    public class TreeSurveyer : ITreeSurveyer
    {
        private const int EXPANDER_SIZE = 8;

        /// <summary>
        /// E.g. indentLength 16 and height 20 put the junction at (8, 10) and give an 8-pixel
        /// square at (4, 6), so the connector lines pass through its center.
        /// </summary>
        Rectangle ITreeSurveyer.GetExpanderBounds(int indentLength, int height)
        {
            Point divergePoint = GetDivergePoint(indentLength, height);
            return new Rectangle(divergePoint.X - EXPANDER_SIZE / 2,
                                 divergePoint.Y - EXPANDER_SIZE / 2,
                                 EXPANDER_SIZE,
                                 EXPANDER_SIZE);

        }
        public Point GetDivergePoint(int indentLength, int height)
        {
            return new Point(indentLength / 2, height / 2);
        }
    }
}
