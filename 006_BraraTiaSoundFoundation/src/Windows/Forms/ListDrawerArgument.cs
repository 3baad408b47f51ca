/*
 * Holds per-column settings that part drawers read from desc.DrawerArgument.
 * ListTextDrawerArgument supplies the alignment used by ListPartTextDrawer.
 * ListDecimalDrawerArgument supplies the decimal place count used by the double and float drawers.
 */
using System.Drawing;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ListTextDrawerArgument : IListDrawerArgument
    {
        private StringAlignment _horizontalAlignment;

        public System.Drawing.StringAlignment Alignment
        {
            get 
            { 
                return this._horizontalAlignment; 
            }
            set { this._horizontalAlignment = value; }
        }


        private StringAlignment _verticalAlignment;

        public System.Drawing.StringAlignment LineAlignment
        {
            get 
            { 
                return this._verticalAlignment; 
            }
            set { this._verticalAlignment = value; }
        }

        /// <summary>
        /// These defaults match the text drawer's own fallback when no argument is given: bottom
        /// alignment vertically and near alignment horizontally.
        /// </summary>
        public ListTextDrawerArgument()
        {
            this.LineAlignment = StringAlignment.Far;
            this.Alignment = StringAlignment.Near;
        }
    }

    public class ListDecimalDrawerArgument : IListDrawerArgument
    {
        private int _effectivePlace;

        public int EffectivePlace
        {
            get { return this._effectivePlace; }
            set { this._effectivePlace = value; }
        }

        /// <summary>
        /// EffectivePlace becomes the digit count of an "F" format string. With the default 0, a
        /// value of 2.6 draws as "3".
        /// </summary>
        public ListDecimalDrawerArgument()
        {
            this.EffectivePlace = 0;
        }

        public ListDecimalDrawerArgument(int effectivePlace)
        {
            this.EffectivePlace = effectivePlace;
        }
    }
}
