/*
 * Wraps a CaseChangeType in the parameter-value framework, using CaseChangeTypeEx for text, so its
 * text forms are the enum names "None", "ToLower" and "ToUpper". Every value passes validation.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.ToolDevelopmentKit;
    using BraraTia.SoundFoundation.Core;
    using BraraTia.SoundFoundation.Core.Parameters;

    public class CaseChangeTypeParameterValue : ParameterValue<CaseChangeType>
    {
        #region Constructor

        /// <summary>
        /// The parameterless constructor starts at ToUpper, not at None.
        /// </summary>
        public CaseChangeTypeParameterValue() : this(CaseChangeType.ToUpper) { }

        public CaseChangeTypeParameterValue(CaseChangeType value) : base(value) { }

        #endregion

        #region Operator

        public static implicit operator CaseChangeType(CaseChangeTypeParameterValue value)
        {
            Ensure.Argument.NotNull(value);
            return value.Value;
        }


        #endregion

        #region Override Method

        public override string ToString()
        {
            return this.Value.ToText();
        }

        /// <summary>
        /// Text that is not one of the three exact, case-sensitive names makes
        /// CaseChangeTypeEx.Parse throw ArgumentException.
        /// </summary>
        protected override CaseChangeType ParseInternal(string text)
        {
            return CaseChangeTypeEx.Parse(text);
        }

        protected override ValidationResult ValidateInternal(CaseChangeType value)
        {
            return ValidationResult.NoError;
        }

        #endregion
    }
}
