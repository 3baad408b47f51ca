namespace BraraTia.SoundFoundation.Projects
{
    using System;
    using System.ComponentModel;
    using BraraTia.ToolDevelopmentKit;
    using BraraTia.SoundFoundation.Core.Parameters;

    /// <summary>
    /// Case conversion enumeration for dynamic text generation.
    /// </summary>
    [TypeConverter(typeof(GenericEnumConverter<CaseChangeType>))]
    public enum CaseChangeType
    {
        /// <summary>
        /// Doesn't convert.
        /// </summary>
        None,
        /// <summary>
        /// Lower case conversion.
        /// </summary>
        ToLower,
        /// <summary>
        /// Upper case conversion.
        /// </summary>
        ToUpper,
    }

    /// <summary>
    /// Defines the extension methods for the <see cref="CaseChangeType"/> enumeration.
    /// </summary>
    public static class CaseChangeTypeEx
    {
        #region Public Method

        /// <summary>
        /// Converts the <see cref="CaseChangeType"/> value to its text representation.
        /// </summary>
        /// <param name="value">The value to get its text representation.</param>
        /// <returns>Returns a string text.</returns>
        public static String ToText(this CaseChangeType value)
        {
            // The text is the member name, and Parse accepts exactly these strings, so keep the
            // two in step. An undefined value gives an empty string, which Parse rejects.
            switch (value)
            {
                case CaseChangeType.None:
                    return "None";
                case CaseChangeType.ToLower:
                    return "ToLower";
                case CaseChangeType.ToUpper:
                    return "ToUpper";
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns a <see cref="CaseChangeType"/> value that is equivalent to a given <see cref="String"/> text.
        /// </summary>
        /// <param name="text">The text to be converted.</param>
        /// <returns>Returns a <see cref="CaseChangeType"/> value, equivalent to the text.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="text"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="text"/> is invalid.</exception>
        public static CaseChangeType Parse(string text)
        {
            // The match is ordinal and case-sensitive: "toupper" throws ArgumentException.
            Ensure.Argument.NotNull(text, "text" );

            if (text == "None") return CaseChangeType.None;
            if (text == "ToLower") return CaseChangeType.ToLower;
            if (text == "ToUpper") return CaseChangeType.ToUpper;

            throw new ArgumentException("invalid text.");
        }
        #endregion
    }
}
