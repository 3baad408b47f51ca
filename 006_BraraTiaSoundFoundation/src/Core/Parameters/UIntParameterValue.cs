/*
 * An unsigned 32-bit parameter with no range of its own: uint.Parse turns text into a value, and
 * every value passes validation.
 */
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    public class UIntParameterValue : ParameterValue<uint>
    {
        public UIntParameterValue()
            : base(0)
        {
        }

        public UIntParameterValue(uint value)
            : base(value)
        {
        }

        public static implicit operator uint(UIntParameterValue value)
        {
            Ensure.Argument.NotNull(value);
            return value.Value;
        }

        /// <summary>
        /// Text such as -1 or 4294967296 makes uint.Parse throw OverflowException, because the type
        /// itself is the range.
        /// </summary>
        protected override uint ParseInternal(string text)
        {
            return uint.Parse(text);
        }

        protected override ValidationResult ValidateInternal(uint value)
        {
            return ValidationResult.NoError;
        }
    }
}
