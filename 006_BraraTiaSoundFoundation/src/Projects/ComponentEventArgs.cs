/*
 * Event data carrying the components an event concerns, always as a non-null array: empty, a
 * single component, or a copy of a sequence.
 */
using System;
using System.Linq;
using BraraTia.SoundFoundation.Core.Resources;

namespace BraraTia.SoundFoundation.Projects
{
    public class ComponentEventArgs : EventArgs
    {
        #region - Properties

        public Component[] Components
        {
            get;
            private set;
        }

        #endregion

        #region - Methods

        public ComponentEventArgs()
            : base()
        {
            // The parameterless form gives an empty array, so handlers need no null check.
            this.Components = new Component[0];
        }

        public ComponentEventArgs(Component component)
            : base()
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }
            this.Components = new Component[] { component };
        }

        public ComponentEventArgs(System.Collections.Generic.IEnumerable<Component> components)
            : base()
        {
            if (components == null)
            {
                throw new ArgumentNullException("components");
            }
            // ToArray copies the sequence, so later changes to the source collection do not show
            // in the event.
            this.Components = components.ToArray();
        }

        #endregion
    }
}
