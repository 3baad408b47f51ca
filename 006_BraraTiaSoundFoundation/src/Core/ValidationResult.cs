/*
 * Holds a validity flag and optional message text, with a shared valid instance for results that
 * have no error. ToString prefers the text and otherwise falls back to a generic resource message
 * for valid or invalid.
 */
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Core
{
    public class ValidationResult
    {
        /// <summary>
        /// Shared by all callers; this is possible because the fields are set only in the
        /// constructor.
        /// </summary>
        public static readonly ValidationResult NoError = new ValidationResult(true);

        public ValidationResult(bool isValid)
            : this(isValid, string.Empty)
        {
        }

        public ValidationResult(bool isValid, string text)
        {
            this.isValid = isValid;
            // Null text is stored as empty so that ToString falls back to the generic message.
            this.text = text ?? string.Empty;
        }

        private bool isValid = false;
        private string text = string.Empty;

        public bool IsValid
        {
            get { return this.isValid; }
        }

        public override string ToString()
        {
            // Custom text takes precedence even when the result is valid.
            if (0 < this.text.Length)
            {
                return this.text;
            }
            else
            {
                if (this.IsValid == false)
                {
                    return MessageResource.Message_Invalid;
                }
                else
                {
                    return MessageResource.Message_Valid;
                }
            }
        }
    }
}
