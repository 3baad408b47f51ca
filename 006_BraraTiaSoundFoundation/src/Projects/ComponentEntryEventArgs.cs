/*
 * Carries the component entries an event concerns, as an array that is never null: empty, holding
 * a single entry, or a copy of a given sequence.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ComponentEntryEventArgs : EventArgs
    {
        #region Methods

        /// <summary>
        /// An empty array rather than null, so handlers can iterate Entries without a check.
        /// </summary>
        public ComponentEntryEventArgs()
        {
            this.entries = new ComponentEntry[0];
        }

        public ComponentEntryEventArgs(ComponentEntry component)
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }

            this.entries = new ComponentEntry[] { component };
        }

        public ComponentEntryEventArgs(IEnumerable<ComponentEntry> components)
        {
            if (components == null)
            {
                throw new ArgumentNullException("components");
            }

            // ToArray takes a snapshot, so changes to the source after construction do not show in
            // Entries; null items inside the sequence are not checked.
            this.entries = components.ToArray();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get array of ComponentEntry instance which become suject of this event.
        /// </summary>
        public ComponentEntry[] Entries
        {
            get
            {
                return this.entries;
            }
        }

        #endregion

        #region Variables

        private ComponentEntry[] entries;

        #endregion
    }
}
