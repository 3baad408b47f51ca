/*
 * Implements the IListPartDrawer strategies, each of which paints one part of a list cell inside
 * desc.Bounds and reports the width it needs. Text-based drawers draw through desc.ContentDrawer
 * or desc.Gc, keeping their StringFormat in a static field built once in a static constructor and
 * shared by all instances. Number drawers right-align their text; the text and path drawers
 * left-align it. All text stays on one line and is trimmed with an ellipsis. Text drawers'
 * DrawWidth measures a string with MeasureString and adds 2 pixels. The check box, button and
 * fallback drawers return the bounds width plus 2, and Blank returns 0.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CWin32;
using System.IO;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// Fallback drawer with an empty Name. It draws a 2-pixel box with both diagonals, red when
    /// desc.Part is null and blue otherwise.
    /// </summary>
    public class ListPartDrawer : IListPartDrawer
    {
        #region IListPartDrawer members

        public string Name
        {
            get
            {
                return string.Empty;
            }
        }

        public void Draw(ListDrawDescriptor desc)
        {
            Pen pen;
            if (desc.Part == null)
            {
                pen = new Pen(Color.Red, 2);
            }
            else
            {
                pen = new Pen(Color.Blue, 2);
            }

            // The insets keep the 2-pixel pen inside the cell. For Bounds at (0,0) sized 20×10,
            // Right is 20 and Bottom is 10, so the box runs from (1,1) to (18,7).
            int x = desc.Bounds.Left + 1;
            int y = desc.Bounds.Top + 1;
            int xx = desc.Bounds.Right - 2;
            int yy = desc.Bounds.Bottom - 3;

            desc.Gc.DrawLine(pen, x, y, xx, y);
            desc.Gc.DrawLine(pen, x, yy, xx, yy);
            desc.Gc.DrawLine(pen, x, y, x, yy);
            desc.Gc.DrawLine(pen, xx, y, xx, yy);
            desc.Gc.DrawLine(pen, x, y, xx, yy);
            desc.Gc.DrawLine(pen, x, yy, xx, y);
        }

        /// <summary>
        /// Width is taken from the current bounds plus 2, not measured from content.
        /// </summary>
        public int DrawWidth(ListDrawDescriptor desc)
        {
            return desc.Bounds.Width + 2;
        }
        #endregion
    }

    /// <summary>
    /// Draws nothing and claims zero width, so the part takes no space.
    /// </summary>
    public class ListPartBlankDrawer : IListPartDrawer
    {
        #region IListPartDrawer members

        public string Name
        {
            get
            {
                return "Blank";
            }
        }

        public void Draw(ListDrawDescriptor desc)
        {
        }

        public int DrawWidth(ListDrawDescriptor desc)
        {
            return 0;
        }

        #endregion
    }

    public class ListPartTextDrawer : IListPartDrawer
    {
        /// <summary>
        /// Shared by every instance, which is why Draw sets both alignments before each use.
        /// </summary>
        private static StringFormat _format;

        static ListPartTextDrawer()
        {
            _format = new StringFormat();
            _format.Trimming = StringTrimming.EllipsisCharacter;
            _format.LineAlignment = StringAlignment.Far;
            _format.Alignment = StringAlignment.Near;
            _format.FormatFlags = StringFormatFlags.NoWrap;
        }

        #region IListPartDrawer members

        public string Name
        {
            get
            {
                return "Text";
            }
        }

        public void Draw(ListDrawDescriptor desc)
        {
            // The shared static format is rewritten on every call. Without this, an argument's
            // alignment from one cell would carry over to a later cell that has no argument; such
            // a cell gets bottom and near alignment instead.
            var arg = desc.DrawerArgument as ListTextDrawerArgument;
            if (arg == null)
            {
                _format.LineAlignment = System.Drawing.StringAlignment.Far;
                _format.Alignment = System.Drawing.StringAlignment.Near;
            }
            else
            {
                _format.LineAlignment = arg.LineAlignment;
                _format.Alignment = arg.Alignment;
            }

            desc.ContentDrawer.DrawString(desc, desc.Parameter.ToString(), desc.Font, desc.TextBrush, desc.Bounds, _format);
        }

        /// <summary>
        /// Truncates the measured width and pads it by 2: a measured width of 37.8 gives 39.
        /// </summary>
        public int DrawWidth(ListDrawDescriptor desc)
        {
            string str = desc.Parameter.ToString();
            SizeF textSize = desc.Gc.MeasureString(str, desc.Font);
            return ((int)textSize.Width) + 2;
        }
        #endregion
    }

    public class ListPartIntegerDrawer : IListPartDrawer
    {
        private static StringFormat _textureFormat;

        static ListPartIntegerDrawer()
        {
            _textureFormat = new StringFormat();
            _textureFormat.Trimming = StringTrimming.EllipsisCharacter;
            _textureFormat.LineAlignment = StringAlignment.Far;
            _textureFormat.Alignment = StringAlignment.Far;
            _textureFormat.FormatFlags = StringFormatFlags.NoWrap;
        }

        #region IListPartDrawer members

        public string Name
        {
            get
            {
                return "Integer";
            }
        }

        /// <summary>
        /// Draws Parameter.ToString() aligned to the bottom right. The integer, ulong and decimal
        /// drawers differ only in Name.
        /// </summary>
        public void Draw(ListDrawDescriptor desc)
        {
            desc.ContentDrawer.DrawString(
                desc,
                desc.Parameter.ToString(),
                desc.Font,
                desc.TextBrush,
                desc.Bounds,
                _textureFormat
            );
        }

        public int DrawWidth(ListDrawDescriptor desc)
        {
            string str = desc.Parameter.ToString();
            SizeF textSize = desc.Gc.MeasureString(str, desc.Font);
            return ((int)textSize.Width) + 2;
        }
        #endregion
    }

    public class ListPartULongDrawer : IListPartDrawer
    {
        private static StringFormat _textureFormat;

        static ListPartULongDrawer()
        {
            _textureFormat = new StringFormat();
            _textureFormat.Trimming = StringTrimming.EllipsisCharacter;
            _textureFormat.LineAlignment = StringAlignment.Far;
            _textureFormat.Alignment = StringAlignment.Far;
            _textureFormat.FormatFlags = StringFormatFlags.NoWrap;
        }

        #region IListPartDrawer members

        public string Name
        {
            get
            {
                return "ULong";
            }
        }

        public void Draw(ListDrawDescriptor desc)
        {
            desc.ContentDrawer.DrawString(
                desc,
                desc.Parameter.ToString(),
                desc.Font,
                desc.TextBrush,
                desc.Bounds,
                _textureFormat
            );
        }

        public int DrawWidth(ListDrawDescriptor desc)
        {
            string str = desc.Parameter.ToString();
            SizeF textSize = desc.Gc.MeasureString(str, desc.Font);
            return ((int)textSize.Width) + 2;
        }
        #endregion
    }

    public class ListPartDecimalDrawer : IListPartDrawer
    {
        private static StringFormat _textureFormat;

        static ListPartDecimalDrawer()
        {
            _textureFormat = new StringFormat();
            _textureFormat.Trimming = StringTrimming.EllipsisCharacter;
            _textureFormat.LineAlignment = StringAlignment.Far;
            _textureFormat.Alignment = StringAlignment.Far;
            _textureFormat.FormatFlags = StringFormatFlags.NoWrap;
        }

        #region IListPartDrawer members

        public string Name
        {
            get
            {
                return "Decimal";
            }
        }

        public void Draw(ListDrawDescriptor desc)
        {
            desc.ContentDrawer.DrawString(
                desc,
                desc.Parameter.ToString(),
                desc.Font,
                desc.TextBrush,
                desc.Bounds,
                _textureFormat
            );
        }

        public int DrawWidth(ListDrawDescriptor desc)
        {
            string str = desc.Parameter.ToString();
            SizeF textSize = desc.Gc.MeasureString(str, desc.Font);
            return ((int)textSize.Width) + 2;
        }
        #endregion
    }

    public class ListPartDoubleDrawer : IListPartDrawer
    {
        private static StringFormat _textureFormat;

        static ListPartDoubleDrawer()
        {
            _textureFormat = new StringFormat();
            _textureFormat.Trimming = StringTrimming.EllipsisCharacter;
            _textureFormat.LineAlignment = StringAlignment.Far;
            _textureFormat.Alignment = StringAlignment.Far;
            _textureFormat.FormatFlags = StringFormatFlags.NoWrap;
        }

        #region IListPartDrawer members

        public string Name
        {
            get
            {
                return "Double";
            }
        }

        public void Draw(ListDrawDescriptor desc)
        {
            var arg = desc.DrawerArgument as ListDecimalDrawerArgument;
            // Value must hold a boxed double, because unboxing any other type throws
            // InvalidCastException.
            double value = (double)desc.Parameter.Value;
            int effectivePlace = 0;
            string text = null;

            // Without a ListDecimalDrawerArgument the default ToString is used. With one,
            // EffectivePlace 2 builds "F2", turning 3.14159 into "3.14".
            if (arg == null)
            {
                text = value.ToString();
            }
            else
            {
                effectivePlace = arg.EffectivePlace;
                text = value.ToString("F" + effectivePlace.ToString());
            }

            desc.ContentDrawer.DrawString(desc, text, desc.Font, desc.TextBrush, desc.Bounds, _textureFormat);
        }

        public int DrawWidth(ListDrawDescriptor desc)
        {
            // With an argument, this measures the same F-formatted string Draw produces. Without
            // one, it measures Parameter.ToString().
            var arg = desc.DrawerArgument as ListDecimalDrawerArgument;
            string str = desc.Parameter.ToString();
            if (arg != null)
            {
                str = ((double)desc.Parameter.Value).ToString("F" + arg.EffectivePlace.ToString());
            }
            SizeF textSize = desc.Gc.MeasureString(str, desc.Font);
            return ((int)textSize.Width) + 2;
        }
        #endregion
    }

    public class ListPartFloatDrawer : IListPartDrawer
    {
        private static StringFormat _textureFormat;

        static ListPartFloatDrawer()
        {
            _textureFormat = new StringFormat();
            _textureFormat.Trimming = StringTrimming.EllipsisCharacter;
            _textureFormat.LineAlignment = StringAlignment.Far;
            _textureFormat.Alignment = StringAlignment.Far;
            _textureFormat.FormatFlags = StringFormatFlags.NoWrap;
        }

        #region IListPartDrawer members

        public string Name
        {
            get
            {
                return "Float";
            }
        }

        public void Draw(ListDrawDescriptor desc)
        {
            var arg = desc.DrawerArgument as ListDecimalDrawerArgument;
            // Follows the same rules as the double drawer, except that Value is unboxed as float.
            float value = (float)desc.Parameter.Value;
            int effectivePlace = 0;
            string text = null;

            if (arg == null)
            {
                text = value.ToString();
            }
            else
            {
                effectivePlace = arg.EffectivePlace;
                text = value.ToString("F" + effectivePlace.ToString());
            }

            desc.ContentDrawer.DrawString(desc, text, desc.Font, desc.TextBrush, desc.Bounds, _textureFormat);
        }

        public int DrawWidth(ListDrawDescriptor desc)
        {
            var arg = desc.DrawerArgument as ListDecimalDrawerArgument;
            string str = desc.Parameter.ToString();
            if (arg != null)
            {
                str = ((float)desc.Parameter.Value).ToString("F" + arg.EffectivePlace.ToString());
            }
            SizeF textSize = desc.Gc.MeasureString(str, desc.Font);
            return ((int)textSize.Width) + 2;
        }
        #endregion
    }

    public class ListPartSizeDrawer : IListPartDrawer
    {
        private static StringFormat _textureFormat;

        static ListPartSizeDrawer()
        {
            _textureFormat = new StringFormat();
            _textureFormat.Trimming = StringTrimming.EllipsisCharacter;
            _textureFormat.LineAlignment = StringAlignment.Far;
            _textureFormat.Alignment = StringAlignment.Far;
            _textureFormat.FormatFlags = StringFormatFlags.NoWrap;
        }

        #region IListPartDrawer members

        public string Name
        {
            get
            {
                return "Size";
            }
        }

        public void Draw(ListDrawDescriptor desc)
        {
            int intValue = 0;
            string text = null;

            // Only int values get special handling: a negative int such as -1 draws as "N/A",
            // while other types draw their own ToString.
            if (desc.Parameter.Value is int)
            {
                intValue = (int) desc.Parameter.Value;

                if (intValue < 0)
                {
                    text = "N/A";
                }
                else
                {
                    text = intValue.ToString();
                }
            }
            else
            {
                text = desc.Parameter.Value.ToString();
            }

            desc.ContentDrawer.DrawString(desc, text, desc.Font, desc.TextBrush, desc.Bounds, _textureFormat);
        }

        public int DrawWidth(ListDrawDescriptor desc)
        {
            string str = null;
            int intValue = 0;

            str = desc.Parameter.ToString();

            // TryParse leaves intValue at 0 when the text is not an integer, so such text is
            // measured as is. Only a parsed negative number is replaced by "N/A".
            int.TryParse(str, out intValue);

            if (intValue < 0)
            {
                str = "N/A";
            }

            SizeF textSize = desc.Gc.MeasureString(str, desc.Font);
            return ((int)textSize.Width) + 2;
        }
        #endregion
    }

    public class ListPartFilePathDrawer : IListPartDrawer
    {
        private static StringFormat _filePathFormat;

        static ListPartFilePathDrawer()
        {
            _filePathFormat = new StringFormat();
            _filePathFormat.Trimming = StringTrimming.EllipsisPath;
            _filePathFormat.LineAlignment = StringAlignment.Far;
            _filePathFormat.Alignment = StringAlignment.Near;
            _filePathFormat.FormatFlags = StringFormatFlags.NoWrap;
        }

        /// <summary>
        /// Full paths are shown by default.
        /// </summary>
        public ListPartFilePathDrawer()
        {
            this.ShowFullPath = true;
        }

        private bool _showFullPath;

        public bool ShowFullPath
        {
            get { return this._showFullPath; }
            set { this._showFullPath = value; }
        }

        #region IListPartDrawer members

        public string Name
        {
            get
            {
                return "FilePath";
            }
        }

        public void Draw(ListDrawDescriptor desc)
        {
            string path = desc.Parameter.ToString();

            // With ShowFullPath false, only the file name is drawn, so "sounds\kick.wav" becomes
            // "kick.wav". EllipsisPath trims long paths in the middle so the end of the path stays
            // visible.
            if (this.ShowFullPath == false)
            {
                path = Path.GetFileName(path);
            }

            desc.ContentDrawer.DrawString(
                desc,
                path,
                desc.Font,
                desc.TextBrush,
                desc.Bounds,
                _filePathFormat
            );
        }

        public int DrawWidth(ListDrawDescriptor desc)
        {
            string path = desc.Parameter.ToString();

            // Applies the same ShowFullPath rule as Draw so the width fits the string actually
            // displayed.
            if (this.ShowFullPath == false)
            {
                path = Path.GetFileName(path);
            }

            SizeF textSize = desc.Gc.MeasureString(path, desc.Font);
            return ((int)textSize.Width + 2);
        }

        #endregion
    }

    public class ListPartCheckBoxDrawer : IListPartDrawer
    {
        #region IListPartDrawer members

        public string Name
        {
            get
            {
                return "CheckBox";
            }
        }

        public void Draw(ListDrawDescriptor desc)
        {
            ButtonState state = ButtonState.Normal;
            // The box is checked only when Parameter is a BoolParameterValue that converts to
            // true. Any other parameter, including null, draws an empty box.
            var value = desc.Parameter as BoolParameterValue;

            if (value != null && (bool)value)
            {
                state |= ButtonState.Checked;
            }

            ControlPaint.DrawCheckBox(desc.Gc, desc.Bounds, state);
        }

        public int DrawWidth(ListDrawDescriptor desc)
        {
            return desc.Bounds.Width + 2;
        }
        #endregion
    }

    public class ListPartButtonDrawer : IListPartDrawer
    {
        private static StringFormat _format;

        static ListPartButtonDrawer()
        {
            _format = new StringFormat();
            _format.Trimming = StringTrimming.EllipsisCharacter;
            _format.LineAlignment = StringAlignment.Far;
            _format.Alignment = StringAlignment.Far;
            _format.FormatFlags = StringFormatFlags.NoWrap;
        }

        #region IListPartDrawer members

        public string Name
        {
            get
            {
                return "Button";
            }
        }

        public void Draw(ListDrawDescriptor desc)
        {
            Rectangle r = desc.Bounds;
            string text = GetText(desc);

            // These settings replace the static constructor's values on every call, so button text
            // is centered and trimmed as a path.
            _format.Trimming = StringTrimming.EllipsisPath;
            _format.LineAlignment = StringAlignment.Far;
            _format.Alignment = StringAlignment.Center;
            _format.FormatFlags = StringFormatFlags.NoWrap;

            ControlPaint.DrawButton(desc.Gc, r, ButtonState.Normal);

            // Shrinks the rectangle by 2 pixels on every side so the text stays inside the button
            // edge: a 40×20 button leaves 36×16 for text.
            r.Inflate(-2, -2);
            // Unlike the other drawers, this one draws directly on desc.Gc with
            // SystemBrushes.WindowText, bypassing desc.ContentDrawer and desc.TextBrush.
            desc.Gc.DrawString(text, desc.Font, SystemBrushes.WindowText, r, _format);
        }

        public int DrawWidth(ListDrawDescriptor desc)
        {
            return desc.Bounds.Width + 2;
        }
        #endregion

        /// <summary>
        /// Reads the "Text" entry of desc.PartParameters. A missing key or a non-string value
        /// yields an empty string, so Draw never receives null.
        /// </summary>
        protected string GetText(ListDrawDescriptor desc)
        {
            object obj = null;
            string str = null;

            if (desc.PartParameters.TryGetValue("Text", out obj))
            {
                str = obj as string;
            }

            if (str == null)
            {
                return string.Empty;
            }

            return str;
        }
    }
}
