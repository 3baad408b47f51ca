/*
 * Holds the per-paint settings handed to the tree drawers. TreeDrawDescriptor carries the geometry
 * for connector lines and the drag indicator. TreeItemDrawDescriptor carries the graphics surface,
 * font, images, state flags and a string-keyed parameter table for one item's parts. Graphics, and
 * for items the font and images, are fixed at construction, while the remaining values are set by
 * whoever fills the descriptor before a drawer reads it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    // ==================================================
    // Tree drawers.
    // ==================================================
    public class TreeDrawDescriptor
    {
        public TreeDrawDescriptor(Graphics gc)
        {
            this.gc = gc;
        }

        public Graphics Gc
        {
            get { return this.gc; }
        }
        /// <summary>
        /// TreeDrawer takes this rectangle's right edge as the item's start; connector columns lie
        /// to its left and the drag indicator begins there.
        /// </summary>
        public Rectangle Rectangle
        {
            get { return this.rectangle; }
            set { this.rectangle = value; }
        }
        /// <summary>
        /// Offset inside one indent column where the vertical and horizontal connector lines meet.
        /// </summary>
        public Point DivergePoint
        {
            get { return this.divergePoint; }
            set { this.divergePoint = value; }
        }
        /// <summary>
        /// Expander position relative to an indent column box, not absolute.
        /// </summary>
        public Rectangle ExpanderBounds
        {
            get { return this.expanderBounds; }
            set { this.expanderBounds = value; }
        }
        public int IndentLength
        {
            get { return this.indentLength; }
            set { this.indentLength = value; }
        }
        public TreeItemInPosition DragItemInPosition
        {
            get { return this.dragItemInPosition; }
            set { this.dragItemInPosition = value; }
        }
        /// <summary>
        /// Right limit of the drag-insert indicator.
        /// </summary>
        public int ClientWidth
        {
            get { return this.clientWidth; }
            set { this.clientWidth = value; }
        }


        // Fields.
        private Graphics gc = null;
        private Rectangle rectangle;
        private Point divergePoint;
        private Rectangle expanderBounds;
        private int indentLength = 0;
        /// <summary>
        /// None by default, so no drop indicator is drawn unless set.
        /// </summary>
        private TreeItemInPosition dragItemInPosition = TreeItemInPosition.None;
        private int clientWidth = 0;
    }



    // ==================================================
    // Tree item drawer.
    // ==================================================
    public class TreeItemDrawDescriptor
    {
        // Methods.
        public TreeItemDrawDescriptor(
            Graphics gc,
            Font font,
            TreeImageDictionary images)
        {
            this.gc = gc;
            this.font = font;
            // Each descriptor gets its own empty table. The keys read by the drawers are Caption,
            // Expanded, ExpandIcon and CollapseIcon, with Expanded stored as text for bool.Parse.
            this.parameters = new Dictionary<string, string>();
            this.images = images;
        }

        public Graphics Gc
        {
            get { return this.gc; }
        }
        public Font Font
        {
            get { return this.font; }
        }
        public TreeImageDictionary Images
        {
            get { return this.images; }
        }
        public Rectangle Bounds
        {
            get { return this.bounds; }
            set { this.bounds = value; }
        }
        /// <summary>
        /// Derived from Bounds, so it follows any new Bounds value.
        /// </summary>
        public int Height
        {
            get { return this.Bounds.Height; }
        }
        public Dictionary<string, string> Parameters
        {
            get { return this.parameters; }
        }
        public bool Focused
        {
            get { return this.focused; }
            set { this.focused = value; }
        }
        public bool Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }
        public bool Selected
        {
            get { return this.selected; }
            set { this.selected = value; }
        }
        /// <summary>
        /// Either this or Selected makes the caption drawer paint a selected back.
        /// </summary>
        public bool TemporarySelected
        {
            get { return this.temporarySelected; }
            set { this.temporarySelected = value; }
        }
        public bool Caret
        {
            get { return this.caret; }
            set { this.caret = value; }
        }
        /// <summary>
        /// Used as the caret's dash offset.
        /// </summary>
        public int Counter
        {
            get { return this.counter; }
            set { this.counter = value; }
        }

        // Fields.
        private Graphics gc = null;
        private Font font = null;
        private Dictionary<string, string> parameters = null;
        private TreeImageDictionary images = null;
        private Rectangle bounds;
        private bool focused = false;
        private bool enabled = false;
        private bool selected = false;
        private bool temporarySelected = false;
        private bool caret = false;
        private int counter = 0;
    }
}
