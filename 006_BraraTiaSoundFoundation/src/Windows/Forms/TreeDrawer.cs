/*
 * Paints the tree's structure and item contents with GDI+, using settings carried in descriptor
 * objects. TreeDrawer.Draw climbs from an item through its ancestors and draws dotted connector
 * lines, one indent column per level. It adds the plus/minus expander box in the item's own
 * column. Last, it overlays a highlight strip showing where a dragged item would land.
 * TreeItemDrawer clears a row to the window colour, and the icon and caption part drawers paint
 * inside each part's Bounds using values looked up by string key in the descriptor's Parameters
 * and Images.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class TreeDrawer : ITreeDrawer
    {
        /// <summary>
        /// Connector lines are drawn first and the drag indicator last, so the indicator paints
        /// over them. The row's start is taken as the right edge of desc.Rectangle, and item.Length
        /// serves as the row height for both steps.
        /// </summary>
        public void Draw(TreeDrawDescriptor desc, ITreeItem item)
        {
            Graphics gc = desc.Gc;

            // Draw relation line.
            this.DrawRelationLine(
                desc.Gc,
                item,
                desc.Rectangle.X + desc.Rectangle.Width,
                desc.Rectangle.Y,
                item.Length,
                desc.IndentLength,
                desc.DivergePoint,
                desc.ExpanderBounds);


            // Draw drag-insert-indicator.
            int x = 0;
            int y = 0;
            int width = 0;
            int height = 0;

            // The indicator runs from the row's start to the client edge; e.g. Rectangle X 0 and
            // Width 48 with ClientWidth 300 give x 48 and width 252.
            x = desc.Rectangle.X + desc.Rectangle.Width;
            width = desc.ClientWidth - x;

            TreeItemInPosition pos = desc.DragItemInPosition;
            // Upper marks a 4-pixel strip along the row top, Lower a 4-pixel strip along its
            // bottom, and Center the whole row height.
            switch (pos)
            {
                case TreeItemInPosition.None:
                    break;
                case TreeItemInPosition.Upper:
                    y = desc.Rectangle.Y;
                    height = DRAG_INSERT_HEIGHT;
                    break;
                case TreeItemInPosition.Center:
                    y = desc.Rectangle.Y;
                    height = item.Length;
                    break;
                case TreeItemInPosition.Lower:
                    y = desc.Rectangle.Y + item.Length - DRAG_INSERT_HEIGHT;
                    height = DRAG_INSERT_HEIGHT;
                    break;
            }

            SolidBrush backBrush = new SolidBrush(SystemColors.Highlight);
            // None, or any value not listed above, leaves height at 0, so no fill is made.
            if (height > 0)
            {
                gc.FillRectangle(backBrush, x, y, width, height);
            }
        }

        /// <summary>
        /// Paints a square in the window colour with a gray border and a black minus spanning two
        /// pixels either side of the center. A collapsed item also gets the vertical bar, which
        /// turns the minus into a plus. x and y are absolute coordinates, already offset by the
        /// caller.
        /// </summary>
        protected void DrawExpander(Graphics gc, ITreeItem item, int x, int y, int width, int height, bool expanded)
        {
            SolidBrush backBrush = new SolidBrush(SystemColors.Window);
            Pen borderPen = new Pen(Color.Gray);
            Pen symbolPen = new Pen(Color.Black);

            int centerX = x + width / 2;
            int centerY = y + height / 2;


            Rectangle expanderBounds = new Rectangle(x, y, width, height);

            // Draw expander.
            gc.FillRectangle(backBrush, expanderBounds);
            gc.DrawRectangle(borderPen, expanderBounds);

            gc.DrawLine(symbolPen, centerX + 2, centerY, centerX - 2, centerY);
            if (expanded == false)
            {
                gc.DrawLine(symbolPen, centerX, centerY + 2, centerX, centerY - 2);
            }
        }

        /// <summary>
        /// Draws one indent column's dotted gray segments on a vertical line at rect.X plus the
        /// diverge point's X. The upper half, from the top down to the diverge point's Y, is always
        /// drawn. rLine adds a horizontal branch from there to the column's right edge, and bLine
        /// continues the vertical line to the bottom. Both flags give a tee, rLine alone an elbow,
        /// and bLine alone a straight pass-through line.
        /// </summary>
        protected void DrawRelationLine(
            Graphics gc,
            Rectangle rect,
            bool rLine,
            bool bLine,
            Point divergetPoint)
        {
            Pen relationPen = new Pen(Color.Gray);

            int upper = rect.Y;
            int middle = upper + divergetPoint.Y;
            int lower = upper + rect.Height;

            int left = rect.X + divergetPoint.X;
            int right = rect.X + rect.Width;


            relationPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            gc.DrawLine(relationPen, left, upper, left, middle);

            if (rLine == true)
            {
                gc.DrawLine(relationPen, left, middle, right, middle);
            }

            if (bLine == true)
            {
                gc.DrawLine(relationPen, left, middle, left, lower);
            }
        }

        /// <summary>
        /// Draws the connector lines of one row, working leftward from the item's own column
        /// through one column per ancestor. A root item, one with no Parent, gets no lines.
        /// </summary>
        protected void DrawRelationLine(
            Graphics gc,
            ITreeItem item,
            int x,
            int y,
            int height,
            int indentLength,
            Point divergePoint,
            Rectangle expanderBounds)
        {
            // dragItem keeps the starting item because item is reassigned while climbing;
            // comparing against it tells the item's own column apart from ancestor columns.
            ITreeItem dragItem = item;

            int dx = 0;
            Rectangle boxRectangle = new Rectangle();

            // Draw relation lines.
            if (item.Parent == null)
            {
                return;
            }

            // The item's own column is the indent width just left of x; e.g. x 48 and indentLength
            // 16 give a box from 32 to 48, then 16 for the parent and 0 for the grandparent.
            dx = x - indentLength;
            boxRectangle.X = dx;
            boxRectangle.Y = y;
            boxRectangle.Width = indentLength;
            boxRectangle.Height = height;

            while (item != null)
            {
                boxRectangle.X = dx;

                // In its own column, a last child gets an elbow and any other item a tee. In an
                // ancestor's column, a full vertical line is drawn only when that ancestor has a
                // later sibling, because its branch continues below this row. A last-child
                // ancestor leaves its column blank.
                if (item.NextSibling == null)
                {
                    if (item == dragItem)
                    {
                        DrawRelationLine(gc, boxRectangle, true, false, divergePoint);
                    }
                }
                else if (item == dragItem)
                {
                    DrawRelationLine(gc, boxRectangle, true, true, divergePoint);
                }
                else
                {
                    DrawRelationLine(gc, boxRectangle, false, true, divergePoint);
                }

                // The expander is drawn after the lines of the same column so its box covers their
                // junction. expanderBounds is relative to the column box.
                if (item == dragItem && item.Expander == true)
                {
                    DrawExpander(
                        gc,
                        item,
                        boxRectangle.X + expanderBounds.X,
                        boxRectangle.Y + expanderBounds.Y,
                        expanderBounds.Width,
                        expanderBounds.Height,
                        item.Expanded);
                }

                // The root is handled too; its null Parent ends the loop.
                item = item.Parent;
                dx -= indentLength;
            }
        }

        // Fields.
        private const int DRAG_INSERT_HEIGHT = 4;
    }
    public class TreeItemDrawer : ITreeItemDrawer
    {
        /// <summary>
        /// Clears the item's bounds to the system window colour.
        /// </summary>
        public void Draw(TreeItemDrawDescriptor desc)
        {
            SolidBrush backBrush = new SolidBrush(SystemColors.Window);
            desc.Gc.FillRectangle(backBrush, desc.Bounds);
        }
    }

    public class TreePartIconDrawer : ITreePartDrawer
    {
        public string Name
        {
            get { return "Icon"; }
        }
        /// <summary>
        /// The key comes from ExpandIcon when Expanded parses as true, and from CollapseIcon
        /// otherwise, including when Expanded is absent. bool.Parse throws on text other than true
        /// or false in any letter case.
        /// </summary>
        public void Draw(TreeItemDrawDescriptor desc)
        {
            Image image = null;
            string key = string.Empty;
            bool expanded = false;

            if (desc.Parameters.ContainsKey("Expanded") == true)
            {
                expanded = bool.Parse(desc.Parameters["Expanded"]);
            }

            string paramName = "";
            if (expanded == true)
            {
                paramName = "ExpandIcon";
            }
            else
            {
                paramName = "CollapseIcon";
            }

            // TryGetValue leaves key null when the parameter is missing, which skips the image
            // lookup.
            desc.Parameters.TryGetValue(paramName, out key);
            if (key != null)
            {
                if (desc.Images.ContainsKey(key) == true)
                {
                    image = desc.Images[key];
                }
            }

            if (image != null)
            {
                // Magenta pixels are drawn transparent. The source rectangle equals the bounds'
                // size in pixels, so the image's top-left area is drawn at its own scale.
                ImageAttributes attr = new ImageAttributes();
                attr.SetColorKey(Color.Magenta, Color.Magenta);
                desc.Gc.DrawImage(image, desc.Bounds, 0, 0, desc.Bounds.Width, desc.Bounds.Height, GraphicsUnit.Pixel, attr);
            }
            else
            {
                // With no image found, a red block marks the spot instead.
                desc.Gc.FillRectangle(new SolidBrush(Color.Red), desc.Bounds.X, desc.Bounds.Y, desc.Bounds.Width - 1, desc.Bounds.Height - 1);
            }
        }
    }


    public class TreePartCaptionDrawer : ITreePartDrawer
    {
        private static StringFormat format;
        private static Brush unfocusedSelectedBrush = null;
        private static Brush focusedSelectedBrush = null;

        /// <summary>
        /// These static members are built once and shared by all instances. Captions stay on one
        /// line, are cut with an ellipsis when too long, and are left-aligned and placed at the
        /// bottom of the bounds.
        /// </summary>
        static TreePartCaptionDrawer()
        {
            format = new StringFormat();
            format.Trimming = StringTrimming.EllipsisCharacter;
            format.LineAlignment = StringAlignment.Far;
            format.Alignment = StringAlignment.Near;
            format.FormatFlags = StringFormatFlags.NoWrap;

            // 非アクティブ。
            unfocusedSelectedBrush = SystemBrushes.ControlDark;

            // アクティブ。
            Color c = SystemColors.Highlight;
            // The focused highlight is the system highlight colour with each channel scaled to
            // seven eighths by integer division; e.g. (0, 120, 215) becomes (0, 105, 188).
            focusedSelectedBrush = new SolidBrush(Color.FromArgb(c.R * 7 / 8, SystemColors.Highlight.G * 7 / 8, SystemColors.Highlight.B * 7 / 8));
        }

        public string Name
        {
            get { return "Caption"; }
        }
        /// <summary>
        /// A selected or temporarily selected item gets a filled back, the darker highlight when
        /// focused and the dark control colour when not, and its text switches to the highlight
        /// text colour. Parameters must hold Caption, since the indexer throws KeyNotFoundException
        /// otherwise.
        /// </summary>
        public void Draw(TreeItemDrawDescriptor desc)
        {
            // Command Define.
            Graphics gc = desc.Gc;
            Color textColor = SystemColors.WindowText;
            Pen borderPen = null;
            Brush textBrush = null;
            bool showSelected = desc.Selected || desc.TemporarySelected;
            string caption = null;


            // Draw selected back.
            if (showSelected == true)
            {
                Brush backBrush = desc.Focused ? focusedSelectedBrush : unfocusedSelectedBrush;
                gc.FillRectangle(backBrush, desc.Bounds);
                textColor = SystemColors.HighlightText;
            }

            // Draw text.
            caption = desc.Parameters["Caption"];
            textBrush = new SolidBrush(textColor);
            gc.DrawString(caption, desc.Font, textBrush, desc.Bounds, format);

            // Draw caret.
            if (desc.Caret == true && desc.Focused == true)
            {
                // The caret shows only on a focused item, white over a selected back and black
                // otherwise. Width and height less one keep the outline inside Bounds, as
                // DrawRectangle covers one pixel past its size. DashOffset follows Counter, so
                // raising Counter between repaints shifts the dots along the border.
                Color penColor = showSelected == true ? Color.White : Color.Black;
                borderPen = new Pen(penColor);
                borderPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                borderPen.DashOffset = desc.Counter;
                gc.DrawRectangle(
                    borderPen,
                    desc.Bounds.X,
                    desc.Bounds.Y,
                    desc.Bounds.Width - 1,
                    desc.Bounds.Height - 1);
            }
        }
    }
}
