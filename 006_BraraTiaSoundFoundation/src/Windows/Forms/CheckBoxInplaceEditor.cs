/*
 * Edits a boolean parameter in place without showing any control: BeginEdit reads the current
 * value, or parses the given text, and stores its negation, which GetValue then returns, so one
 * edit toggles the value.
 */
using BraraTia.SoundFoundation.Core.Parameters;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class CheckBoxInplaceEditor : InplaceEditor
    {
        private bool InvertedValue = false;

        public CheckBoxInplaceEditor() : base(false)
        {

        }

        public override object GetValue()
        {
            return InvertedValue;
        }

        public override bool BeginEdit(System.Drawing.Rectangle rect, string text, bool readOnly)
        {
            IParameterValue initialValue;
            bool newValue;

            if (readOnly)
            {
                return false;
            }

            initialValue = InitialValue;
            newValue = false;

            if (initialValue != null)
            {
                newValue = (bool)initialValue.Value;
            }
            else if (text != null)
            {
                newValue = bool.Parse(text);
            }
            else
            {
                return false;
            }

            // Storing the inverse is what makes the edit a toggle; an initial true, for example,
            // yields false from GetValue.
            InvertedValue = !newValue;

            return true;
        }

    }
}
