using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// Defines the setting to save item naming rules.
    /// </summary>
    public class ItemNamingSettings
    {
        #region Constructor

        /// <summary>
        /// Creates an instance of the <see cref="ItemNamingSettings"/> class.
        /// </summary>
        /// <param name="project">The <see cref="SoundProject"/> object to get initial settings from.</param>
        /// <exception cref="ArgumentNullException"><paramref name="project"/> is <c>null</c>.</exception>
        public ItemNamingSettings(SoundProject project)
        {
            // Project-backed settings read the project on every property get, so later project
            // changes show through.
            Ensure.Argument.NotNull(project);
            this.project = project;
        }

        /// <summary>
        /// Creates an instance of the <see cref="ItemNamingSettings"/> class.
        /// </summary>
        /// <param name="hasPrefix">Whether each item name has a prefix or not (containing abbreviate type and its child parent name).</param>
        /// <param name="caseChange">Whether each character of the string changes upper or lower case or not.</param>
        /// <param name="invalidCharChange">Whether each invalid character of the string converters to valid character or not.</param>
        public ItemNamingSettings(
            bool hasPrefix,
            CaseChangeType caseChange,
            InvalidCharChangeType invalidCharChange)
        {
            // Fixed settings: project stays null, so the getters return these stored values.
            this.hasPrefix = hasPrefix;
            this.caseChange = caseChange;
            this.invalidCharChange = invalidCharChange;
        }

        #endregion

        #region Property

        /// <summary>
        /// Gets whether each item name has a prefix or not (containing abbreviate type and its child parent name).
        /// </summary>
        public bool HasPrefix { get { return (this.project != null) ? this.project.ItemNamingHasPrefix : this.hasPrefix; } }

        /// <summary>
        /// Gets whether each character of the string changes upper or lower case or not.
        /// </summary>
        public CaseChangeType CaseChange { get { return (this.project != null) ? this.project.ItemNamingCaseChange : this.caseChange; } }

        /// <summary>
        /// Gets whether each invalid character of the string converters to valid character or not.
        /// </summary>
        public InvalidCharChangeType InvalidCharChange { get { return (this.project != null) ? this.project.ItemNamingInvalidCharChange : this.invalidCharChange; } }

        #endregion

        #region Variable

        /// <summary>
        /// When non-null, this overrides the three fields below, which then keep their defaults.
        /// </summary>
        private SoundProject project;
        private bool hasPrefix;
        private CaseChangeType caseChange;
        private InvalidCharChangeType invalidCharChange;

        #endregion
    }
}
