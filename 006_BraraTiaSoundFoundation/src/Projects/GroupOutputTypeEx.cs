namespace BraraTia.SoundFoundation.Projects
{
    using System;
    using BraraTia.ToolDevelopmentKit;

    /// <summary>
    /// Defines the extension method for <see cref="GroupOutputType"/> enumeration.
    /// </summary>
    public static class GroupOutputTypeEx
    {
        #region Public Method

        /// <summary>
        /// Converts the <see cref="GroupOutputType"/> value to its text representation.
        /// </summary>
        /// <param name="value">The value to get its text representation.</param>
        /// <returns>Returns a string text.</returns>
        public static String ToText(this GroupOutputType value)
        {
            // Member-name text that does not depend on resources. Parse accepts exactly these
            // strings, so keep the two in step.
            switch (value)
            {
                case GroupOutputType.None:
                    return "None";
                case GroupOutputType.Link:
                    return "Link";
                case GroupOutputType.Embedding:
                    return "Embedding";
            }
            // An undefined value gives an empty string, which Parse rejects with
            // ArgumentException.
            return string.Empty;
        }

        /// <summary>
        /// Returns a <see cref="GroupOutputType"/> value that is equivalent to a given <see cref="String"/> text.
        /// </summary>
        /// <param name="text">The text to be converted.</param>
        /// <returns>Returns a <see cref="GroupOutputType"/> value, equivalent to the text.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="text"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="text"/> is invalid.</exception>
        public static GroupOutputType Parse( string text )
        {
            // The match is ordinal and case-sensitive: "link" throws ArgumentException.
            Ensure.Argument.NotNull( text, "text" );

            if( text == "None" ) return GroupOutputType.None;
            if( text == "Link" ) return GroupOutputType.Link;
            if( text == "Embedding" ) return GroupOutputType.Embedding;

            throw new ArgumentException( "invalid text." );
        }

        #endregion
    }
}
