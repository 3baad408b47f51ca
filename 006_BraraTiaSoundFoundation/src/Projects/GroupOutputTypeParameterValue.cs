/*
 * Holds a GroupOutputType as a parameter value whose text form is the localized MessageResource
 * label, not the enum name. ToString and ParseInternal therefore round-trip only through the
 * labels of the current resource set. The parameterless constructor starts at Link, and every
 * value passes validation.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using System;
    using BraraTia.ToolDevelopmentKit;
    using BraraTia.SoundFoundation.Core;
    using BraraTia.SoundFoundation.Core.Parameters;
    using BraraTia.SoundFoundation.Resources;

    public class GroupOutputTypeParameterValue : ParameterValue<GroupOutputType>
    {
        #region Constructor

        public GroupOutputTypeParameterValue() : this(GroupOutputType.Link) { }

        public GroupOutputTypeParameterValue(GroupOutputType value) : base(value) { }

        #endregion

        #region Operator

        public static implicit operator GroupOutputType(GroupOutputTypeParameterValue value)
        {
            Ensure.Argument.NotNull(value);
            return value.Value;
        }

        #endregion

        #region Override Method

        /// <summary>
        /// Embedded has the same value as Embedding, so both show the Embedding label. Values
        /// outside the three named ones give an empty string.
        /// </summary>
        public override string ToString()
        {
            switch (this.Value)
            {
                case GroupOutputType.Embedding:
                    return MessageResource.Label_GroupOutputType_Embedding;
                case GroupOutputType.Link:
                    return MessageResource.Label_GroupOutputType_Link;
                case GroupOutputType.None:
                    return MessageResource.Label_GroupOutputType_None;
            }

            return string.Empty;
        }

        /// <summary>
        /// Matching uses exact string equality against the labels. An enum name such as "Link" from
        /// GroupOutputTypeEx.ToText parses only if it equals the current label.
        /// </summary>
        protected override GroupOutputType ParseInternal(string text)
        {
            if (text == null) throw new ArgumentNullException("text");

            if (text == MessageResource.Label_GroupOutputType_Embedding) return GroupOutputType.Embedding;
            if (text == MessageResource.Label_GroupOutputType_Link) return GroupOutputType.Link;
            if (text == MessageResource.Label_GroupOutputType_None) return GroupOutputType.None;

            throw new ArgumentException("invalid text.");
        }

        protected override ValidationResult ValidateInternal(GroupOutputType value)
        {
            return ValidationResult.NoError;
        }

        #endregion
    }
}
