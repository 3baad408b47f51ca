/*
 * Non-client button that holds an optional image and repaints when the image changes, using
 * NWButtonTemplate as its default template. It adds or removes the Selected flag in its state as
 * the mouse press toggles.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    public class NWNCButton : NWNCControl
    {
        private Image mImage;

        public NWNCButton(NWControlHost host)
            : base(host)
        {
        }

        public NWNCButton(NWControlHost host, string name)
            : base(host, name)
        {
        }

        public Image Image
        {
            get { return mImage; }
            set
            {
                if (value == mImage)
                {
                    return;
                }

                mImage = value;

                Invalidate();
            }
        }

        protected override INWControlTemplate DefaultTemplate
        {
            get
            {
                // Each read creates a new NWButtonTemplate bound to this button.
                return new NWButtonTemplate(this);
            }
        }

        protected override void OnMouseDownChanged(EventArgs e)
        {
            if (IsMouseDown)
            {
                // Only the Selected flag is changed; all other state flags are kept as they are.
                SetState(State | NWControlState.Selected);
            }
            else
            {
                SetState(State & ~NWControlState.Selected);
            }
        }
    }
}
