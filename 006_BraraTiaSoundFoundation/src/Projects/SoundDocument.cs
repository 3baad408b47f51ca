/*
 * Base for documents built from Component trees. It derives read-only state from the resource and
 * folds a components-dirty flag into the base document's dirty state. Subclasses supply
 * TopComponents; dirtiness is queried by dispatching a QueryComponentDirtyEventArgs through each
 * top component's router and reset by dispatching a ResetComponentDirtyEvent.
 */
using System;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects
{
    public abstract class SoundDocument : Document
    {
        public abstract Component[] TopComponents { get; }

        public Boolean IsReadOnly
        {
            get { return Resource.CanWrite == false; }
        }

        protected override Boolean IsDirtyOtherFactor
        {
            get
            {
                return this._isComponentsDirty;
            }
        }

        private Boolean _isComponentsDirty;

        public void UpdateComponentsDirty()
        {
            // IsDirty is sampled before and after the recomputation, so DirtyChanged fires only
            // when it differs, for example false before and true after.
            Boolean dirty = this.IsDirty;
            this._isComponentsDirty = this.QueryComponentsDirty();
            if (dirty != this.IsDirty)
            {
                OnDirtyChanged(EventArgs.Empty);
            }
        }

        protected Boolean QueryComponentsDirty()
        {
            // Stops at the first top component that reports true; an empty TopComponents array
            // yields false.
            foreach (var component in this.TopComponents)
            {
                QueryComponentDirtyEventArgs args = new QueryComponentDirtyEventArgs();
                ((IEventRoutable)component).Router.DispatchEvent(args);

                if (args.Result)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void OnResetDirty()
        {
            // Each top component receives the reset event, and DirtyChanged is raised only if
            // IsDirty differs from its value before the dispatch.
            Boolean dirty = this.IsDirty;
            foreach (Component component in this.TopComponents)
            {
                ((IEventRoutable)component).Router.DispatchEvent(new RoutingEventArgs(new ResetComponentDirtyEvent()));
            }

            if (dirty != this.IsDirty)
            {
                OnDirtyChanged(EventArgs.Empty);
            }
        }

        protected SoundDocument()
        {
        }
    }
}
