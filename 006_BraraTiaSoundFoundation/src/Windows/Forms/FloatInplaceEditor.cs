using System.Windows.Forms;
using BraraTia.SoundFoundation.Core;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// Cell editor for numbers typed as text, parsed and stepped as float.
    /// </summary>
    public class FloatInplaceEditor : InputInplaceEditor
    {
        private TextBox TextBox = null;
        private static readonly float DefaultDelta = 0.01f;
        private float DeltaOnMouseWheel = DefaultDelta;

        public FloatInplaceEditor() : base(true)
        {

        }

        /// <summary>
        /// Focus returns to the owner before the box is removed.
        /// </summary>
        public override void Dispose()
        {
            OwnerCtrl.Focus();
            OwnerCtrl.Controls.Remove(TextBox);
            TextBox.Hide();
            TextBox.Dispose();
            TextBox = null;

        }

        public override object GetValue()
        {
            // float.Parse uses the current culture and throws FormatException on text that is not
            // a number.
            return float.Parse(TextBox.Text);
        }

        public override bool BeginEdit(System.Drawing.Rectangle rect, string text, bool readOnly)
        {
            TextBox textBox = null;

            // A read-only cell creates no box, and TextBox stays unset.
            if (readOnly)
            {
                return false;
            }

            textBox = null;

            textBox = new InplaceTextBox();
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
            textBox.SelectionStart = text.Length;
            textBox.SelectionLength = 1;

            // When an edit key started the edit, all text is selected so the first keystroke
            // replaces it.
            if (BeginByEditBeginKey)
            {
                textBox.SelectAll();
            }

            // TextBox is set only here, so GetValue, Modified and Dispose need a successful
            // BeginEdit first.
            TextBox = textBox;

            return true;
        }

        public override bool Modified
        {
            get
            {
                try
                {
                    // Unboxing needs an exact float. Any cast or parse failure reports unmodified.
                    float initialVal = (float)InitialValue.Value;
                    float newVal = float.Parse(TextBox.Text);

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

            // One wheel notch is 120, so each notch adds or subtracts 0.01. For example, 1.0
            // becomes 0.99 after one notch down.
            int delta = e.Delta / 120;
            float currVal = 0.0f;

            try
            {
                currVal = float.Parse(TextBox.Text);
                currVal += DeltaOnMouseWheel * delta;

                // The box changes only when the stepped value passes validation.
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
