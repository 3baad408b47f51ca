/*
 * A string parameter whose setter and ParseInternal check for null, whose parsing returns the text
 * unchanged, and whose validation accepts every value; subclasses override ValidateInternal to add
 * their own rules.
 */
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    public class TextParameterValue : ParameterValue<string>
    {
        /// <summary>
        /// Starts as the empty string rather than null.
        /// </summary>
        public TextParameterValue()
            : base(string.Empty)
        {
        }

        public TextParameterValue(string value)
            : base(value)
        {
        }

        /// <summary>
        /// Overridden only to put the null check in front of the base setter.
        /// </summary>
        public override string Value
        {
            get { return base.Value; }
            set
            {
                Ensure.Argument.NotNull(value);
                base.Value = value;
            }
        }

        public static implicit operator string(TextParameterValue value)
        {
            Ensure.Argument.NotNull(value);
            return value.Value;
        }

        protected override string ParseInternal(string text)
        {
            Ensure.Argument.NotNull(text);
            return text;
        }

        protected override ValidationResult ValidateInternal(string value)
        {
            return ValidationResult.NoError;
        }
    }
}
