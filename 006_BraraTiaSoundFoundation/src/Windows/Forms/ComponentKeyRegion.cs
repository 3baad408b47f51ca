/*
 * Adapts a KeyRegion model object for the sample-map view. It keeps a cached key range and a list
 * of ComponentVelocityRegion adapters in step with the model. Model parameter or child-list
 * changes refresh the cache or the adapter list and then ask the parent to Update. Edits made on
 * the adapter side go back to the model through the parent's InsertComponent, RemoveComponent and
 * SetValue. Moving one edge of the range also moves the touching edge of the neighbouring region
 * in the parent's ComponentKeyRegionCollection, so adjacent ranges stay contiguous. Parent must be
 * a ComponentSampleMapAdapter.
 */
using System;
using System.Collections.Generic;
using BraraTia.SoundFoundation.Core.Messages;
using System.Collections.Specialized;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ComponentKeyRegion : IKeyRegion
    {
        #region {field}

        /// <summary>
        /// The wrapped model region. Its parameter and child-list events are subscribed in the
        /// constructor.
        /// </summary>
        private KeyRegion target;

        /// <summary>
        /// Explicit interface member that returns the same collection as the public Children.
        /// </summary>
        IVelocityRegionCollection IKeyRegion.Children
        {
            get { return this.Children; }
        }

        public IVelocityRegionCollection Children
        {
            get { return this.children; }
        }
        /// <summary>
        /// Cached key range. Both start at 0 and are only read from the model when a parameter
        /// change arrives. They are written to the model through SetMinValue and SetMaxValue.
        /// </summary>
        private int min;
        private int max;
        /// <summary>
        /// Adapter-side list of velocity-region adapters, kept in line with target.Children by the
        /// two collection handlers.
        /// </summary>
        private ComponentVelocityRegionCollection 
            children = new ComponentVelocityRegionCollection();
        private ISampleMapItemsSource parent;
        #endregion
        #region {constructor}
        public ComponentKeyRegion(KeyRegion target)
        {
            this.target = target;

            // There are three subscriptions. Model parameter changes refresh the cached range,
            // model child changes update the adapter list, and adapter-list changes are pushed
            // into the model.
            this.target.Parameters.ParameterValueChanged +=
                new BraraTia.SoundFoundation.Core.Parameters.ParameterEventHandler(
              target_ParameterValueChanged);

            this.target.Children.CollectionChanged +=
                new NotifyCollectionChangedEventHandler(
              children_CollectionChanged);

            Children.CollectionChanged +=
                new NotifyCollectionChangedEventHandler(
                    Children_CollectionChanged);
        }
        #endregion
        #region {property}

        public ISampleMapItemsSource Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        public Component Target
        {
            get
            {
                return this.target;
            }
            set
            {
                // Throws InvalidCastException for any Component that is not a KeyRegion.
                this.target = (KeyRegion)value;
            }
        }
              
        /// <summary>
        /// Sets the lower edge directly. It does no clamping and leaves the previous region
        /// unchanged. MaximumIntact does the same for the upper edge.
        /// </summary>
        public int MinimumIntact
        {
            set
            {
                SetMinValue(value);
            }
        }
        public int MaximumIntact
        {
            set
            {
                SetMaxValue(value);
            }
        }
        public int Minimum
        {
            get
            {
                return min;
            }
            set
            {
                int v = value;

                if (this.Parent != null && this.Parent.Items != null)
                {
                    ComponentKeyRegionCollection col =
                        (ComponentKeyRegionCollection)(this.Parent.Items);

                    ComponentKeyRegion prev = col.PrevItem(this);

                    // The previous region counts as touching only if its Maximum is exactly one
                    // below the current Minimum; if so, its Maximum moves to value - 1. Example:
                    // previous 0..59 and this 60..72, then set 64: previous becomes 0..63 and this
                    // becomes 64..72.
                    if (prev != null && prev.Maximum == this.Minimum - 1)
                    {
                        int newMax = value - 1;
                        // Keeps the neighbour's Maximum at least 0 and this Minimum one above it.
                        // Setting 0 gives newMax -1, which becomes 0, so this region starts at 1.
                        // Values above 127 become 127, and the neighbour then ends at 126.
                        if (0 > newMax)
                        {
                            newMax = 0;
                            v = newMax + 1;
                        }
                        else if (127 < v)
                        {
                            v = 127;
                            newMax = v - 1;
                        }
                        prev.SetMaxValue(newMax);
                    }
                }

                // Final clamp to 0..127. It applies whether or not a neighbour was moved.
                if (0 > v)
                {
                    v = 0;
                }
                else if (127 < v)
                {
                    v = 127;
                }
                SetMinValue(v);
            }
        }
        public int Maximum
        {
            get
            {
                return max;
            }
            set
            {
                int v = value;

                if (this.Parent != null && this.Parent.Items != null)
                {
                    ComponentKeyRegionCollection col =
                        (ComponentKeyRegionCollection)(this.Parent.Items);

                    ComponentKeyRegion next = col.NextItem(this);

                    // Mirror of Minimum: the next region touches only if its Minimum equals the
                    // current Maximum + 1. Example: this 60..72 and next 73..90, then set 80: next
                    // becomes 81..90. Setting 127 gives newMin 128, so next starts at 127 and this
                    // ends at 126.
                    if (next != null && next.Minimum == this.Maximum + 1)
                    {
                        int newMin = value + 1;
                        if (127 < newMin)
                        {
                            newMin = 127;
                            v = newMin - 1;
                        }
                        else if (0 > v)
                        {
                            v = 0;
                            newMin = v + 1;
                        }
                        next.SetMinValue(newMin);
                    }
                }

                if (0 > v)
                {
                    v = 0;
                }
                else if (127 < v)
                {
                    v = 127;
                }
                SetMaxValue(v);
            }
        }
        #endregion
        #region {private method}
        /// <summary>
        /// Updates the cache, then writes KeyMin to the model through the parent. The cast throws
        /// unless Parent is a ComponentSampleMapAdapter.
        /// </summary>
        private void SetMinValue(int value)
        {
            this.min = value;

            if (this.Parent != null)
            {
                ComponentSampleMapAdapter parent =
                    (ComponentSampleMapAdapter)this.Parent;

                parent.SetValue(this.Target, "KeyMin", value);
            }
        }
        private void SetMaxValue(int value)
        {
            this.max = value;

            if (this.Parent != null)
            {
                ComponentSampleMapAdapter parent =
                    (ComponentSampleMapAdapter)this.Parent;

                parent.SetValue(this.Target, "KeyMax", value);
            }
        }
        /// <summary>
        /// Pushes edits of the adapter list into the model. Only the first item of a multi-item
        /// change is handled, and actions other than Add and Remove are ignored.
        /// </summary>
        private void Children_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        if (e.NewItems[0] is ComponentVelocityRegion)
                        {
                            ComponentVelocityRegion added = (ComponentVelocityRegion)
                                e.NewItems[0];

                            // Links the new adapter back to this region, then inserts its Target
                            // into the model under this region's Target at the same index.
                            added.Parent = this;

                            ((ComponentSampleMapAdapter)this.Parent).InsertComponent(
                                this.Target, e.NewStartingIndex, added.Target);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        if (e.OldItems[0] is ComponentVelocityRegion)
                        {
                            ComponentVelocityRegion removed = (ComponentVelocityRegion)
                                e.OldItems[0];

                            ((ComponentSampleMapAdapter)this.Parent).RemoveComponent(
                                removed.Target);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Pulls model child-list changes into the adapter list. On Add, an adapter is made only if
        /// none already wraps that VelocityRegion, so an item first added on the adapter side (and
        /// pushed to the model by Children_CollectionChanged) is not doubled. After every action,
        /// including unhandled ones, the parent is asked to Update, so Parent must be set.
        /// </summary>
        private void children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ((ComponentVelocityRegionCollection)this.Children).SuspendVelocityRegionCollectionEvent();

            // Suspend and Resume bracket the edits of Children. The finally block makes Resume run
            // even if making or inserting an adapter throws.
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        if (e.NewItems.Count > 0)
                        {
                            if (e.NewItems[0] is VelocityRegion)
                            {
                                VelocityRegion child = (VelocityRegion)e.NewItems[0];

                                ComponentVelocityRegion childAdapter =
                                    this.CreateAdapter(child);

                                if (childAdapter == null)
                                {
                                    childAdapter = ((ComponentSampleMapAdapter)this.Parent)
                                        .CreateVelocityRegion(child, this);

                                    this.Children.Insert(e.NewStartingIndex, childAdapter);
                                }
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        if (e.OldItems.Count > 0)
                        {
                            if (e.OldItems[0] is VelocityRegion)
                            {
                                VelocityRegion child = (VelocityRegion)e.OldItems[0];

                                ComponentVelocityRegion childAdapter =
                                    this.CreateAdapter(child);

                                // A removal is mirrored only when an adapter for that model region
                                // exists.
                                if (childAdapter != null)
                                {
                                    this.Children.Remove(childAdapter);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            finally
            {
                ((ComponentVelocityRegionCollection)this.Children).ResumeVelocityRegionCollectionEvent();
            }

            ((ComponentSampleMapAdapter)this.Parent).Update();
        }
        /// <summary>
        /// Reads the range straight into the fields instead of through SetMinValue and SetMaxValue,
        /// so the model's values are not written back to the model.
        /// </summary>
        private void target_ParameterValueChanged(object sender, EventArgs e)
        {
            this.min = this.target.KeyMin;
            this.max = this.target.KeyMax;

            if (this.Parent != null)
            {
                ((ComponentSampleMapAdapter)this.Parent).Update();
            }
        }
        /// <summary>
        /// Linear search of Children, comparing Target by reference. Returns the matching adapter
        /// or null; it creates nothing.
        /// </summary>
        private ComponentVelocityRegion CreateAdapter(VelocityRegion target)
        {
            ComponentVelocityRegion element = null;

            foreach(ComponentVelocityRegion e in this.Children)
            {
                if(e.Target == target)
                {
                    element = e;
                    break;
                }
            }

            return element;
        }

        #endregion
    }
}
