/*
 * Edits a double parameter in place through a text box placed over the owner control. BeginEdit
 * builds the box and hooks up its handlers, the mouse wheel nudges the number, and Modified and
 * GetValue parse the text as a double. Dispose removes the box, so GetValue can only be used
 * between BeginEdit and Dispose.
 */
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class DoubleInplaceEditor : InputInplaceEditor
    {
        private TextBox TextBox = null;
        private static readonly double DefaultDelta = 0.01;
        /// <summary>
        /// Amount added per wheel notch; one notch down on "2" gives 1.99.
        /// </summary>
        private double DeltaOnMouseWheel = DefaultDelta;

        public DoubleInplaceEditor() : base(true)
        {

        }

        public override void Dispose()
        {
            // Focus is handed back to the owner before the box goes away, so it does not stay on a
            // control that is about to be disposed.
            OwnerCtrl.Focus();
            OwnerCtrl.Controls.Remove(TextBox);
            TextBox.Hide();
            TextBox.Dispose();
            TextBox = null;

        }

        public override object GetValue()
        {
            return double.Parse(TextBox.Text);
        }

        public override bool BeginEdit(System.Drawing.Rectangle rect, string text, bool readOnly)
        {
            TextBox textBox = null;

            if (readOnly)
            {
                return false;
            }

            textBox = null;

            textBox = new InplaceTextBox();
            // AcceptsTab keeps Tab inside the box so OnKeyDown sees it rather than focus moving
            // on.
            textBox.AcceptsTab = true;
            textBox.Multiline = true;
            textBox.Bounds = rect;
            textBox.Parent = OwnerCtrl;

            textBox.KeyDown += new KeyEventHandler(OnKeyDown);
            textBox.KeyPress += new KeyPressEventHandler(OnKeyPress);
            textBox.LostFocus += new System.EventHandler(OnLostFocus);
            textBox.MouseDown += new MouseEventHandler(OnMouseDown);
            textBox.MouseWheel += new MouseEventHandler(OnMouseWheel);
            textBox.Show();
            textBox.Focus();

            if (text == null)
            {
                text = InitialValue.ToString();
            }

            textBox.Text = text;
            // Caret goes to the end of the text; when the edit was begun with the edit-begin key,
            // SelectAll below replaces this so the first keystroke overwrites the number.
            textBox.SelectionStart = text.Length;
            textBox.SelectionLength = 1;

            if (BeginByEditBeginKey)
            {
                textBox.SelectAll();
            }

            TextBox = textBox;

            return true;
        }

        public override bool Modified
        {
            get
            {
                try
                {
                    double initialVal = (double)InitialValue.Value;
                    double newVal = double.Parse(TextBox.Text);

                    // The comparison is numeric, so "2.50" against an initial 2.5 is unchanged;
                    // text that fails to parse or an initial value that is not a double falls into
                    // the catch and reports false.
                    if (newVal != initialVal)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        protected void OnMouseWheel(object sender, MouseEventArgs e)
        {
            ValidationResult validationResult = null;

            // One standard notch of 120 becomes 1; integer division makes any smaller partial
            // delta 0, leaving the value unchanged.
            int delta = e.Delta / 120;
            double currVal = 0.0;

            try
            {
                currVal = double.Parse(TextBox.Text);
                currVal += DeltaOnMouseWheel * delta;

                // The new value replaces the text only when the parameter validates it; rejected
                // values and unparsable text leave the box untouched.
                validationResult = InitialValue.ValidateValue(currVal);
                if (validationResult.IsValid)
                {
                    TextBox.Text = currVal.ToString();
                    TextBox.SelectAll();
                }
            }
            catch
            {
            }
        }
    }
}
