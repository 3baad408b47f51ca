/*
 * Base class for items in a sound set: it finds the enclosing SoundSet by walking up the parent
 * chain, and it lets subclasses opt in to four routing events. The constructor builds one binding
 * per event, each pointing at a private handler that forwards to a protected virtual hook with an
 * empty body. A binding takes effect only after a subclass sets the matching IsListen property to
 * true, which adds it to the router's bindings; setting it to false removes it.
 */
using System.ComponentModel;
using BraraTia.SoundFoundation.Core;


namespace BraraTia.SoundFoundation.Projects
{
    public class SoundSetItem : Component
    {

        /// <summary>
        /// Created once in the constructor and reused, so turning listening off and on again adds
        /// back the same binding object.
        /// </summary>
        private RoutingEventBinding<ComponentManagerEventArgs>
            updateSoundProjectItemBinding;

        private RoutingEventBinding<QuerySoundProjectItemBindingEventArgs>
            querySoundProjectItemBinding;

        private RoutingEventBinding<QueryComponentDirtyEventArgs>
            queryComponentDirty;

        private RoutingEventBinding<RoutingEventArgs>
            resetComponentDirty;



        public SoundSetItem()
        {
            this.updateSoundProjectItemBinding
                = new RoutingEventBinding<ComponentManagerEventArgs>(
                typeof(UpdateSoundProjectItemBindingEvent),
                null,
                OnUpdateSoundProjectItemBinding);

            this.querySoundProjectItemBinding
                = new RoutingEventBinding<QuerySoundProjectItemBindingEventArgs>(
                typeof(QuerySoundProjectItemBindingEvent),
                null,
                OnQuerySoundProjectItemBinding);

            this.queryComponentDirty
                = new RoutingEventBinding<QueryComponentDirtyEventArgs>(
                typeof(QueryComponentDirtyEvent),
                null,
                OnQueryComponentDirty);

            this.resetComponentDirty
                = new RoutingEventBinding<RoutingEventArgs>(
                typeof(ResetComponentDirtyEvent),
                null,
                OnResetComponentDirty);
        }

        /// <summary>
        /// Starts at Parent, so an item never returns itself; it climbs to the first SoundSet
        /// ancestor, or returns null once the chain ends without one.
        /// </summary>
        public SoundSet SoundSet
        {
            get
            {
                var component = this.Parent;

                while (true)
                {
                    if (component == null)
                    {
                        return null;
                    }
                    else if (component is SoundSet)
                    {
                        return component as SoundSet;
                    }

                    component = component.Parent;
                }
            }
        }



        /// <summary>
        /// Reports whether the router has any binding for the event type, which need not be this
        /// class's binding object.
        /// </summary>
        protected bool IsListenUpdateSoundProjectItemBinding
        {
            get { return IsContainsBindings<UpdateSoundProjectItemBindingEvent>(); }
            set { SetBindings(this.updateSoundProjectItemBinding, value); }
        }

        protected bool IsListenQuerySoundProjectItemBinding
        {
            get { return IsContainsBindings<QuerySoundProjectItemBindingEvent>(); }
            set { SetBindings(this.querySoundProjectItemBinding, value); }
        }

        protected bool IsListenQueryComponentDirty
        {
            get { return IsContainsBindings<QueryComponentDirtyEvent>(); }
            set { SetBindings(this.queryComponentDirty, value); }
        }

        protected bool IsListenResetComponentDirty
        {
            get { return IsContainsBindings<ResetComponentDirtyEvent>(); }
            set { SetBindings(this.resetComponentDirty, value); }
        }



        /// <summary>
        /// The default is false for every component; subclasses may override it.
        /// </summary>
        public virtual bool IsReference(Component component)
        {
            return false;
        }



        /// <summary>
        /// Empty hooks. A subclass overrides the one it needs and also sets the matching IsListen
        /// property, because without the binding the hook is never reached.
        /// </summary>
        protected virtual void OnUpdateSoundProjectItemBinding(ComponentManagerEventArgs e) { }
        protected virtual void OnQuerySoundProjectItemBinding(QuerySoundProjectItemBindingEventArgs e) { }
        protected virtual void OnQueryComponentDirty(QueryComponentDirtyEventArgs e) { }
        protected virtual void OnResetComponentDirty(RoutingEventArgs e) { }



        private bool IsContainsBindings<TRoutingEvent>()
            where TRoutingEvent : RoutingEvent
        {
            return Router.Bindings.ContainsKey(typeof(TRoutingEvent));
        }

        /// <summary>
        /// Acts only when the wanted state differs from what the router holds for the event type,
        /// so repeating true adds nothing and false on an absent event removes nothing.
        /// </summary>
        private void SetBindings(RoutingEventBinding binding, bool isListen)
        {
            if (isListen != Router.Bindings.ContainsKey(binding.EventType))
            {
                if (isListen)
                {
                    Router.Bindings.Add(binding);
                }
                else
                {
                    Router.Bindings.Remove(binding);
                }
            }
        }



        #region routings

        /// <summary>
        /// Adapts the router's (sender, e) handler shape to the single-argument virtual hook; the
        /// sender is dropped.
        /// </summary>
        private void OnUpdateSoundProjectItemBinding(object sender, ComponentManagerEventArgs e)
        {
            OnUpdateSoundProjectItemBinding(e);
        }

        private void OnQuerySoundProjectItemBinding(object sender, QuerySoundProjectItemBindingEventArgs e)
        {
            OnQuerySoundProjectItemBinding(e);
        }

        private void OnQueryComponentDirty(object sender, QueryComponentDirtyEventArgs e)
        {
            OnQueryComponentDirty(e);
        }

        private void OnResetComponentDirty(object sender, RoutingEventArgs e)
        {
            OnResetComponentDirty(e);
        }

        #endregion
    }

}
