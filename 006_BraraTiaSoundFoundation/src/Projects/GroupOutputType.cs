namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.ToolDevelopmentKit;
    using BraraTia.SoundFoundation.Core.Parameters;

    /// <summary>
    /// Enumerates the possible values to set the output type of a group.
    /// <para>The display strings can be found in the resource file.</para>
    /// </summary>
    public enum GroupOutputType
    {
        #region Member

        /// <summary>
        /// <para>Skips the output.</para>
        /// </summary>
        None,
        /// <summary>
        /// <para>Outputs links of <see cref="SoundObject"/> and <see cref="Group"/>.</para>
        /// </summary>
        Link,
        /// <summary>
        /// <para>Merges the children of <see cref="SoundObject"/> and <see cref="Group"/>.</para>
        /// </summary>
        Embedding,
        Embedded = Embedding,

        #endregion
    }
}
