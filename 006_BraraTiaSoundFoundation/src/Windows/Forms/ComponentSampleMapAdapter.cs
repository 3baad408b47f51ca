/*
 * Keeps a sample-map view, a collection of ComponentKeyRegion wrappers each holding
 * ComponentVelocityRegion wrappers, in step with a project's ComponentList of KeyRegion
 * components, and applies edits to the project as operations. SetupSampleMap builds the wrappers
 * and subscribes to change events on both the wrapper collection and the project list. A wrapper
 * added or removed is pushed into the project through InsertComponent or RemoveComponent, and a
 * project change is mirrored back into the wrappers while wrapper events are suspended, so neither
 * side echoes the other. Compound edits such as copy, swap, resize and move run their operations
 * between BeginTransaction and EndTransaction, which raises Updated. Every SetValue,
 * InsertComponent and RemoveComponent call goes through OnOperationExecuted, which records the
 * operation in the optional OperationHistory and then raises OperationExecuted.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;

using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Parameters;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ComponentSampleMapAdapter : ISampleMapItemsSource
    {
        #region "Fields"
        /// <summary>
        /// Wrapper collection shown by the sample map; null until SetupSampleMap receives a
        /// non-null list, and its add/remove events are forwarded into the project.
        /// </summary>
        private ComponentKeyRegionCollection keyRegionCollection;
        /// <summary>
        /// Backing delegates for the custom event accessors below, invoked directly by OnUpdated
        /// and OnOperationExecuted.
        /// </summary>
        private EventHandler updatedHandler;
        private OperationExecutedEventHandler operationExecutedHandler;
        /// <summary>
        /// Project list mirrored by the wrappers; its Owner is the parent that receives key regions
        /// added through Items.
        /// </summary>
        private ComponentList sourceComponentList;
        /// <summary>
        /// Optional; when null, operations still execute but are not recorded and transactions do
        /// nothing.
        /// </summary>
        private OperationHistory operationHistory;
        #endregion

        #region "Event"
        public event EventHandler Updated
        {
            add { updatedHandler += value; }
            remove { updatedHandler -= value; }
        }
        public event OperationExecutedEventHandler OperationExecuted
        {
            add { operationExecutedHandler += value; }
            remove { operationExecutedHandler -= value; }
        }
        #endregion

        #region "Property"
        /// <summary>
        /// Assigning this alone neither subscribes to the list nor rebuilds Items; SetupSampleMap
        /// does both.
        /// </summary>
        public ComponentList Children
        {
            get { return sourceComponentList; }
            set { sourceComponentList = value; }
        }
        public IKeyRegionCollection Items
        {
            get { return keyRegionCollection; }
        }

        public OperationHistory OperationHistory
        {
            get { return operationHistory; }
            set { operationHistory = value; }
        }

        /// <summary>
        /// True when the key regions, read in collection order, leave any gap in keys 0 to 127;
        /// each region must start exactly one past the previous maximum. Example: 0-59 then 60-127
        /// moves keyMinimum to 60, then 128, giving false; 0-59 then 61-127 fails at 61 != 60,
        /// giving true. A null or empty collection gives true.
        /// </summary>
        public bool ExistBlankKeyRegion
        {
            get
            {
                if (keyRegionCollection == null) return true;
                int keyMinimum = 0;
                foreach (IKeyRegion keyRegion in keyRegionCollection)
                {
                    if (keyRegion.Minimum != keyMinimum)
                    {
                        return true;
                    }
                    keyMinimum = keyRegion.Maximum + 1;
                }
                if (keyMinimum == 128)
                {
                    return false;
                }
                return true;
            }
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// Rebinds the adapter to a new project list; the previous list's change handler is
        /// detached first so it no longer drives this adapter. Passing null clears Items, and
        /// Updated is raised in both cases.
        /// </summary>
        public void SetupSampleMap(ComponentList keyResionCollection)
        {
            if (Children != null)
            {
                Children.CollectionChanged -= Children_CollectionChanged;
            }
            Children = keyResionCollection;
            if (keyResionCollection != null)
            {
                keyRegionCollection = new ComponentKeyRegionCollection();
                keyRegionCollection.CollectionChanged += KeyRegionCollection_CollectionChanged;
                Children.CollectionChanged += Children_CollectionChanged;
                // Suspended so the Items.Add calls below do not reach
                // KeyRegionCollection_CollectionChanged and insert the project's own key regions
                // into the project again; the finally block resumes events even if wrapping fails.
                keyRegionCollection.SuspendKeyRegionCollectionEvent();
                try
                {
                    Items.Clear();

                    foreach (KeyRegion keyRegion in keyResionCollection)
                    {
                        ComponentKeyRegion componentKeyRegion = ToComponentKeyRegion(keyRegion);
                        Items.Add(componentKeyRegion);
                    }
                }
                finally
                {
                    keyRegionCollection.ResumeKeyRegionCollectionEvent();
                }
            }
            else
            {
                keyRegionCollection = null;
            }
            OnUpdated();
        }

        /// <summary>
        /// Builds a project key region with one velocity region spanning 0-127 for the given file,
        /// wraps both, and inserts the wrapper at index; the insert into Items is forwarded to the
        /// project at the same index by KeyRegionCollection_CollectionChanged.
        /// </summary>
        public IKeyRegion CreateKeyRegion(int index, int minimum, int maximum, string filePath)
        {
            IKeyRegion keyRegion = CreateKeyRegion(minimum, maximum);
            IVelocityRegion velocityRegion = CreateVelocityRegion(filePath);
            keyRegion.Children.Add(velocityRegion);
            Items.Insert(index, keyRegion);
            return keyRegion;
        }
        /// <summary>
        /// Wraps an existing project velocity region, copying its range, file, original key and
        /// encoding into the wrapper and linking it to the given key-region wrapper.
        /// </summary>
        public ComponentVelocityRegion CreateVelocityRegion(VelocityRegion velRegion, ComponentKeyRegion comKeyRegion)
        {
            return new ComponentVelocityRegion(velRegion)
            {
                MinimumIntact = velRegion.VelocityMin,
                MaximumIntact = velRegion.VelocityMax,
                FilePath = velRegion.FilePath,
                OriginalKey = velRegion.OriginalKey,
                WaveEncoding = velRegion.Encoding,
                Parent = comKeyRegion
            };
        }

        /// <summary>
        /// Splits only regions spanning more than one key, and only when the target is one of the
        /// wrappers in Items by reference; a single-key region is left unchanged.
        /// </summary>
        public void DivideKeyRegion(IKeyRegion target)
        {
            if (target.Maximum - target.Minimum > 0)
            {
                foreach (IKeyRegion each in Items)
                {
                    if (each == target)
                    {
                        DivideKeyRegionCore(each);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Splits only ranges wider than one value; the owning key region is taken from the
        /// target's Parent rather than searched for in Items.
        /// </summary>
        public void DivideVelocityRegion(IVelocityRegion target)
        {
            if (target.Maximum - target.Minimum > 0)
            {
                DivideVelocityRegionCore(target.Parent, target);
            }
        }
        /// <summary>
        /// Returns the velocity region before the given one within the key region that contains it,
        /// or null when it is first or no key region contains it.
        /// </summary>
        public IVelocityRegion GetPrevVelocityRegion(IVelocityRegion velRegion)
        {
            int index = 0;
            IVelocityRegion prevVelRegion = null;
            foreach (IKeyRegion keyRegion in Items)
            {
                if (keyRegion.Children.Contains(velRegion))
                {
                    index = keyRegion.Children.IndexOf(velRegion);
                    index--;
                    if (0 > index) break;
                    prevVelRegion = keyRegion.Children[index];
                    break;
                }
            }
            return prevVelRegion;
        }
        /// <summary>
        /// Mirror of GetPrevVelocityRegion: null when the region is last in its key region or not
        /// found.
        /// </summary>
        public IVelocityRegion GetNextVelocityRegion(IVelocityRegion velRegion)
        {
            int index = 0;
            IVelocityRegion nextVelRegion = null;
            foreach (IKeyRegion keyRegion in Items)
            {
                if (keyRegion.Children.Contains(velRegion))
                {
                    index = keyRegion.Children.IndexOf(velRegion);
                    index++;
                    if (index >= keyRegion.Children.Count) break;
                    nextVelRegion = keyRegion.Children[index];
                    break;
                }
            }
            return nextVelRegion;
        }
        /// <summary>
        /// Replaces the second key region with a deep copy of the first that takes over the
        /// second's key range, as one transaction. The insertion index is looked up in the first
        /// region's instrument.
        /// </summary>
        public void CopyKeyRegion(IKeyRegion iKeyRegion0, IKeyRegion iKeyRegion1)
        {
            KeyRegion projKeyReg0 = iKeyRegion0.Target as KeyRegion;
            KeyRegion projKeyReg1 = iKeyRegion1.Target as KeyRegion;

            KeyRegion projKeyReg = CopyKeyRegion(projKeyReg0);
            projKeyReg.KeyMin = projKeyReg1.KeyMin;
            projKeyReg.KeyMax = projKeyReg1.KeyMax;

            Instrument instrument = projKeyReg0.Parent as Instrument;
            // Index is read before removal, so inserting the copy at it puts the copy exactly
            // where the replaced region was.
            int targetIndex = instrument.Children.IndexOf(projKeyReg1);
            BeginTransaction();
            try
            {
                RemoveComponent(projKeyReg1);
                InsertComponent(instrument, targetIndex, projKeyReg);
            }
            finally
            {
                EndTransaction();
            }
        }
        /// <summary>
        /// Inserts a deep copy of the key region with a new key range, at the position
        /// GetChildPosition picks for keyMax; nothing is removed.
        /// </summary>
        public void CopyKeyRegion(IKeyRegion iKeyRegion0, int keyMin, int keyMax)
        {
            KeyRegion projKeyReg0 = iKeyRegion0.Target as KeyRegion;

            KeyRegion projKeyReg = CopyKeyRegion(projKeyReg0);
            projKeyReg.KeyMin = keyMin;
            projKeyReg.KeyMax = keyMax;

            Instrument instrument = projKeyReg0.Parent as Instrument;
            int targetIndex = GetChildPosition(instrument, keyMax);
            BeginTransaction();
            try
            {
                InsertComponent(instrument, targetIndex, projKeyReg);
            }
            finally
            {
                EndTransaction();
            }
        }
        /// <summary>
        /// Replaces the second velocity region with a copy of the first that keeps the second's
        /// velocity range, at the same position in the second's key region.
        /// </summary>
        public void CopyVelocityRegion(IVelocityRegion iVelRegion0, IVelocityRegion iVelRegion1)
        {
            VelocityRegion projVelReg0 = iVelRegion0.Target as VelocityRegion;
            VelocityRegion projVelReg1 = iVelRegion1.Target as VelocityRegion;

            VelocityRegion projVelReg = CopyVelocityRegion(projVelReg0);
            projVelReg.VelocityMin = projVelReg1.VelocityMin;
            projVelReg.VelocityMax = projVelReg1.VelocityMax;

            KeyRegion keyRegion = projVelReg1.Parent as KeyRegion;
            int targetIndex = keyRegion.Children.IndexOf(projVelReg1);
            BeginTransaction();
            try
            {
                RemoveComponent(projVelReg1);
                InsertComponent(keyRegion, targetIndex, projVelReg);
            }
            finally
            {
                EndTransaction();
            }
        }

        /// <summary>
        /// Puts a copy of the velocity region, widened to 0-127, into a new key region for
        /// keyMin..keyMax; the instrument is the source's grandparent, and only the key region's
        /// insertion is recorded as an operation.
        /// </summary>
        public void CopyVelocityRegion(IVelocityRegion iVelRegion0, int keyMin, int keyMax)
        {
            VelocityRegion projVelReg0 = iVelRegion0.Target as VelocityRegion;

            VelocityRegion projVelReg = CopyVelocityRegion(projVelReg0);
            KeyRegion keyRegion = new KeyRegion();
            keyRegion.KeyMin = keyMin;
            keyRegion.KeyMax = keyMax;
            projVelReg.VelocityMin = 0;
            projVelReg.VelocityMax = 127;
            keyRegion.Children.Add(projVelReg);

            Instrument instrument = projVelReg0.Parent.Parent as Instrument;
            int targetIndex = GetChildPosition(instrument, keyMax);
            BeginTransaction();
            try
            {
                InsertComponent(instrument, targetIndex, keyRegion);
            }
            finally
            {
                EndTransaction();
            }
        }
        /// <summary>
        /// Exchanges both key ranges and list positions of two key regions in one transaction.
        /// Ranges and indices are captured before anything is removed.
        /// </summary>
        public void SwapKeyRegion(IKeyRegion iKeyRegion0, IKeyRegion iKeyRegion1)
        {
            KeyRegion projKeyReg0 = iKeyRegion0.Target as KeyRegion;
            KeyRegion projKeyReg1 = iKeyRegion1.Target as KeyRegion;
            Instrument instrument = projKeyReg0.Parent as Instrument;
            ComponentList componentList = instrument.Children;

            int keyMin0 = projKeyReg0.KeyMin;
            int keyMax0 = projKeyReg0.KeyMax;
            int keyMin1 = projKeyReg1.KeyMin;
            int keyMax1 = projKeyReg1.KeyMax;

            int index0 = componentList.IndexOf(projKeyReg0);
            int index1 = componentList.IndexOf(projKeyReg1);
            BeginTransaction();
            try
            {
                RemoveComponent(projKeyReg0);
                RemoveComponent(projKeyReg1);
                SetValue(projKeyReg0, "KeyMin", keyMin1);
                SetValue(projKeyReg0, "KeyMax", keyMax1);
                SetValue(projKeyReg1, "KeyMin", keyMin0);
                SetValue(projKeyReg1, "KeyMax", keyMax0);
                // Reinserting at the lower index first restores the list one element at a time so
                // the higher index is valid again. Example: index0 = 1, index1 = 3 in five items;
                // after both removals three remain, region1 goes in at 1 (four items), then
                // region0 at 3 (five items).
                if (index0 < index1)
                {
                    InsertComponent(instrument, index0, projKeyReg1);
                    InsertComponent(instrument, index1, projKeyReg0);
                }
                else
                {
                    InsertComponent(instrument, index1, projKeyReg0);
                    InsertComponent(instrument, index0, projKeyReg1);
                }
            }
            finally
            {
                EndTransaction();
            }
        }
        /// <summary>
        /// Re-keys a key region and moves it to the position matching its new maximum, recording
        /// removal, both parameter changes and reinsertion as one transaction.
        /// </summary>
        public void ChangeKeyRegionValue(IKeyRegion iKeyRegion, int min, int max)
        {
            KeyRegion keyRegion = iKeyRegion.Target as KeyRegion;
            Instrument instrument = keyRegion.Parent as Instrument;
            int index = instrument.Children.IndexOf(keyRegion);
            int newIndex = GetChildPosition(instrument, max);
            // GetChildPosition counts the region itself while it is still in the list, so a region
            // moving later must step back one. Example: A(0-9), B(10-19), C(20-29), A changed to
            // 30-39: position 3, index 0 < 3 gives 2, and after A is removed, inserting at 2
            // yields B, C, A.
            if (index < newIndex) newIndex--;
            BeginTransaction();
            try
            {
                RemoveComponent(keyRegion);
                SetValue(keyRegion, "KeyMin", min);
                SetValue(keyRegion, "KeyMax", max);
                InsertComponent(instrument, newIndex, keyRegion);
            }
            finally
            {
                EndTransaction();
            }
        }
        /// <summary>
        /// Exchanges velocity ranges and positions of two velocity regions, which may sit in
        /// different key regions; each index is taken from its own parent before removal.
        /// </summary>
        public void SwapVelocityRegion(IVelocityRegion iVelRegion0, IVelocityRegion iVelRegion1)
        {
            VelocityRegion projVelReg0 = iVelRegion0.Target as VelocityRegion;
            VelocityRegion projVelReg1 = iVelRegion1.Target as VelocityRegion;

            KeyRegion keyRegion0 = projVelReg0.Parent as KeyRegion;
            KeyRegion keyRegion1 = projVelReg1.Parent as KeyRegion;
            int index0 = keyRegion0.Children.IndexOf(projVelReg0);
            int index1 = keyRegion1.Children.IndexOf(projVelReg1);

            int velocityMin0 = projVelReg0.VelocityMin;
            int velocityMax0 = projVelReg0.VelocityMax;
            int velocityMin1 = projVelReg1.VelocityMin;
            int velocityMax1 = projVelReg1.VelocityMax;

            BeginTransaction();
            try
            {
                RemoveComponent(projVelReg0);
                RemoveComponent(projVelReg1);
                SetValue(projVelReg0, "VelocityMin", velocityMin1);
                SetValue(projVelReg0, "VelocityMax", velocityMax1);
                SetValue(projVelReg1, "VelocityMin", velocityMin0);
                SetValue(projVelReg1, "VelocityMax", velocityMax0);
                // Lower index first, for the same reason as in SwapKeyRegion when both regions
                // share one key region.
                if (index0 < index1)
                {
                    InsertComponent(keyRegion0, index0, projVelReg1);
                    InsertComponent(keyRegion1, index1, projVelReg0);
                }
                else
                {
                    InsertComponent(keyRegion1, index1, projVelReg0);
                    InsertComponent(keyRegion0, index0, projVelReg1);
                }
            }
            finally
            {
                EndTransaction();
            }
        }
        /// <summary>
        /// Moves a velocity region out into a key region of its own covering keyMin..keyMax,
        /// inserted at the position GetChildPosition gives for keyMax, all in one transaction.
        /// </summary>
        public void RemoveAndCreateVelocityRegion(IVelocityRegion iVelRegion, int keyMin, int keyMax)
        {
            VelocityRegion projVelReg = iVelRegion.Target as VelocityRegion;
            Instrument instrument = projVelReg.Parent.Parent as Instrument;
            KeyRegion keyRegion = null;
            BeginTransaction();
            try
            {
                ComponentList componentList = projVelReg.Parent.Children;
                // A lone velocity region keeps its key region: that key region is removed,
                // re-keyed, and reinserted below.
                if (componentList.Count == 1)
                {
                    keyRegion = projVelReg.Parent as KeyRegion;
                    RemoveComponent(keyRegion);
                    SetValue(keyRegion, "KeyMin", keyMin);
                    SetValue(keyRegion, "KeyMax", keyMax);
                }
                else
                {
                    // Set directly, not through SetValue, because this key region is not yet in
                    // the project; only its insertion is recorded.
                    keyRegion = new KeyRegion();
                    keyRegion.KeyMin = keyMin;
                    keyRegion.KeyMax = keyMax;
                    int currentIndex = componentList.IndexOf(projVelReg);
                    // A neighbour absorbs the vacated velocity range: a region starting at 0 gives
                    // its range to the next one, otherwise the previous one extends its maximum.
                    // Example: 0-63 and 64-127, moving 64-127, sets the first region's maximum to
                    // 127.
                    if (projVelReg.VelocityMin == 0)
                    {
                        VelocityRegion updateVelReg = componentList[currentIndex + 1] as VelocityRegion;
                        SetValue(updateVelReg, "VelocityMin", projVelReg.VelocityMin);
                    }
                    else
                    {
                        VelocityRegion updateVelReg = componentList[currentIndex - 1] as VelocityRegion;
                        SetValue(updateVelReg, "VelocityMax", projVelReg.VelocityMax);
                    }
                    RemoveComponent(projVelReg);
                    // The moved region becomes the only child of its new key region, so it covers
                    // the full velocity range 0 to 127.
                    SetValue(projVelReg, "VelocityMin", 0);
                    SetValue(projVelReg, "VelocityMax", 127);
                    InsertComponent(keyRegion, 0, projVelReg);
                }
                int targetIndex = GetChildPosition(instrument, keyMax);
                InsertComponent(instrument, targetIndex, keyRegion);
            }
            finally
            {
                EndTransaction();
            }
        }
        /// <summary>
        /// Opens a grouping in the operation history; does nothing when no history is attached.
        /// </summary>
        public void BeginTransaction()
        {
            if (OperationHistory != null)
            {
                OperationHistory.BeginTransaction();
            }
        }
        /// <summary>
        /// Closes the history grouping and always raises Updated, even when no history is attached.
        /// </summary>
        public void EndTransaction()
        {
            if (OperationHistory != null)
            {
                OperationHistory.EndTransaction();
            }
            OnUpdated();
        }
        /// <summary>
        /// Names missing from the component's parameters are ignored silently; otherwise the change
        /// runs as a recorded operation.
        /// </summary>
        public void SetValue(Component component, string name, object value)
        {
            if (!component.Parameters.ContainsKey(name)) return;
            SetParameterOperation operation = new SetParameterOperation(component.Parameters, name, value);
            operation.Execute();
            OnOperationExecuted(operation);
        }

        public void Update()
        {
            OnUpdated();
        }


        /// <summary>
        /// Executes the insert immediately, then records and announces it through
        /// OnOperationExecuted.
        /// </summary>
        public void InsertComponent(Component parent, int index, Component item)
        {
            InsertComponentOperation operation = null;
            operation = new InsertComponentOperation(parent, index, item);
            operation.Execute();
            OnOperationExecuted(operation);
        }

        /// <summary>
        /// Removes a single component through a one-element RemoveComponentOperation, then records
        /// and announces it.
        /// </summary>
        public void RemoveComponent(Component item)
        {
            RemoveComponentOperation operation = null;
            operation = new RemoveComponentOperation(new Component[] { item });
            operation.Execute();
            OnOperationExecuted(operation);
        }

        protected void OnOperationExecuted(Operation operation)
        {
            OnOperationExecuted(new OperationExecutedEventArgs(operation));
        }
        #endregion

        #region "Events"
        /// <summary>
        /// The operation is added to the history before listeners see OperationExecuted.
        /// </summary>
        protected virtual void OnOperationExecuted(OperationExecutedEventArgs e)
        {
            if (OperationHistory != null)
            {
                OperationHistory.AddOperation(e.Operation);
            }
            if (operationExecutedHandler != null) operationExecutedHandler(this, e);
        }

        protected void OnUpdated()
        {
            OnUpdated(EventArgs.Empty);
        }
        #endregion

        #region private
        /// <summary>
        /// Counts leading children whose KeyMin is at most keyMax, stopping at the first child that
        /// starts above it; this places the region correctly when children are ordered by KeyMin.
        /// Every child is cast to KeyRegion by the loop. Example: KeyMin 0, 40, 80 with keyMax 50
        /// gives 2.
        /// </summary>
        private int GetChildPosition(Instrument parent, int keyMax)
        {
            int index = 0;
            foreach (KeyRegion child in parent.Children)
            {
                if (keyMax < child.KeyMin) break;
                index++;
            }
            return index;
        }
        /// <summary>
        /// Builds a new key region with the same range and a copy of each velocity region made by
        /// CopyVelocityRegion.
        /// </summary>
        private KeyRegion CopyKeyRegion(KeyRegion source)
        {
            KeyRegion projKeyReg = new KeyRegion();
            projKeyReg.KeyMin = source.KeyMin;
            projKeyReg.KeyMax = source.KeyMax;
            foreach (VelocityRegion velRegion in source.Children)
            {
                projKeyReg.Children.Add(CopyVelocityRegion(velRegion));
            }
            return projKeyReg;
        }
        /// <summary>
        /// Builds a new velocity region from the source's sample, encoding, key, envelope, range,
        /// level, pitch, mode, group, interpolation and size values.
        /// </summary>
        private VelocityRegion CopyVelocityRegion(VelocityRegion source)
        {
            return new VelocityRegion()
            {
                FilePath = source.FilePath,
                Encoding = source.Encoding,
                OriginalKey = source.OriginalKey,
                Envelope = source.Envelope,
                VelocityMin = source.VelocityMin,
                VelocityMax = source.VelocityMax,
                Volume = source.Volume,
                Pan = source.Pan,
                PitchSemitones = source.PitchSemitones,
                PitchCents = source.PitchCents,
                PercussionMode = source.PercussionMode,
                KeyGroup = source.KeyGroup,
                InterpolationType = source.InterpolationType,
                DataSize = source.DataSize
            };
        }

        /// <summary>
        /// Creates a project key region and its wrapper, with the wrapper's values equal to the
        /// keys and its parent set to this adapter.
        /// </summary>
        private IKeyRegion CreateKeyRegion(int minimum, int maximum)
        {
            KeyRegion projKeyReg = new KeyRegion();
            projKeyReg.KeyMin = minimum;
            projKeyReg.KeyMax = maximum;
            return new ComponentKeyRegion(projKeyReg) { MinimumIntact = minimum, MaximumIntact = maximum, Parent = this } as IKeyRegion;
        }

        /// <summary>
        /// Wraps an existing project key region and wraps each of its velocity regions as children.
        /// </summary>
        private ComponentKeyRegion ToComponentKeyRegion(KeyRegion keyRegion)
        {
            ComponentKeyRegion retValue = new ComponentKeyRegion(keyRegion);
            retValue.MinimumIntact = keyRegion.KeyMin;
            retValue.MaximumIntact = keyRegion.KeyMax;
            retValue.Parent = this;
            AddSampleMapVelocityRegion(retValue, keyRegion);
            return retValue;
        }

        /// <summary>
        /// Velocity collection events are suspended while the children are added and resumed in
        /// finally, even if an add fails.
        /// </summary>
        private void AddSampleMapVelocityRegion(ComponentKeyRegion componentKeyRegion, KeyRegion keyRegion)
        {
            (componentKeyRegion.Children as ComponentVelocityRegionCollection).SuspendVelocityRegionCollectionEvent();
            try
            {
                foreach (VelocityRegion velocityRegion in keyRegion.Children)
                {
                    ComponentVelocityRegion componentVelocityRegion = CreateVelocityRegion(velocityRegion, componentKeyRegion);
                    componentKeyRegion.Children.Add(componentVelocityRegion);
                }
            }
            finally
            {
                (componentKeyRegion.Children as ComponentVelocityRegionCollection).ResumeVelocityRegionCollectionEvent();
            }
        }
        /// <summary>
        /// Splits a key region in place: a new region takes the lower keys and the target keeps the
        /// upper ceil-half, as one transaction. Example: 60-67 gives velCount 7 and half 4, so the
        /// new region is 60-63 and the target 64-67; 60-62 gives half 1, so 60-61 and 62-62.
        /// </summary>
        private void DivideKeyRegionCore(IKeyRegion target)
        {
            BeginTransaction();
            try
            {
                int index = Items.IndexOf(target);
                int velCount = target.Maximum - target.Minimum;
                int velCeilOfHalfCount = (velCount + 1) / 2;
                IKeyRegion newKeyRegion = CreateKeyRegion(target.Minimum, target.Maximum - velCeilOfHalfCount);
                // Each velocity region is reproduced with the same range, file, original key and
                // encoding so both halves play the same samples.
                foreach (IVelocityRegion velRegion in target.Children)
                {
                    IVelocityRegion newVelRegion = CreateVelocityRegion(velRegion.FilePath);
                    newKeyRegion.Children.Add(newVelRegion);
                    newVelRegion.MinimumIntact = velRegion.Minimum;
                    newVelRegion.MaximumIntact = velRegion.Maximum;
                    newVelRegion.OriginalKey = velRegion.OriginalKey;
                    newVelRegion.WaveEncoding = velRegion.WaveEncoding;
                }
                // Holds whenever half is at least 1, which DivideKeyRegion guarantees by requiring
                // a span above zero.
                if (target.Maximum - velCeilOfHalfCount + 1 <= target.Maximum)
                {
                    target.MinimumIntact = target.Maximum - velCeilOfHalfCount + 1;
                }
                else
                {
                    target.MinimumIntact = target.Maximum;
                }
                target.MaximumIntact = target.Maximum;
                // Inserting before the target keeps the lower half first; the handler on Items
                // forwards the insert to the project at the same index.
                Items.Insert(index, newKeyRegion);
            }
            finally
            {
                EndTransaction();
            }

        }
        /// <summary>
        /// Splits a velocity range the same way: a new region inserted just before takes the lower
        /// part and the existing region keeps the upper ceil-half. Example: 0-127 gives half 64, so
        /// the new region is 0-63 and the existing one 64-127.
        /// </summary>
        private void DivideVelocityRegionCore(IKeyRegion target, IVelocityRegion velRegion)
        {
            BeginTransaction();
            try
            {
                int index = target.Children.IndexOf(velRegion);
                int velCount = velRegion.Maximum - velRegion.Minimum;
                int velCeilOfHalfCount = (velCount + 1) / 2;
                IVelocityRegion newVelRegion = CreateVelocityRegion(velRegion.FilePath);
                target.Children.Insert(index, newVelRegion);
                newVelRegion.MinimumIntact = velRegion.Minimum;
                newVelRegion.MaximumIntact = velRegion.Maximum - velCeilOfHalfCount;
                newVelRegion.OriginalKey = velRegion.OriginalKey;
                newVelRegion.WaveEncoding = velRegion.WaveEncoding;
                if (velRegion.Maximum - velCeilOfHalfCount + 1 <= velRegion.Maximum)
                {
                    velRegion.MinimumIntact = velRegion.Maximum - velCeilOfHalfCount + 1;
                }
                else
                {
                    velRegion.MinimumIntact = velRegion.Maximum;
                }
                velRegion.MaximumIntact = velRegion.Maximum;
                return;
            }
            finally
            {
                EndTransaction();
            }
        }

        /// <summary>
        /// New velocity region covering the full range 0 to 127 for the file, wrapped with matching
        /// values.
        /// </summary>
        private IVelocityRegion CreateVelocityRegion(string filePath)
        {
            VelocityRegion projVelReg = new VelocityRegion();
            projVelReg.VelocityMin = 0;
            projVelReg.VelocityMax = 127;
            projVelReg.FilePath = filePath;
            IVelocityRegion velocityRegion = new ComponentVelocityRegion(projVelReg);
            velocityRegion.MinimumIntact = projVelReg.VelocityMin;
            velocityRegion.MaximumIntact = projVelReg.VelocityMax;
            velocityRegion.FilePath = projVelReg.FilePath;
            return velocityRegion;
        }

        /// <summary>
        /// Linear search by reference on each wrapper's Target; null when no wrapper holds the key
        /// region.
        /// </summary>
        private ComponentKeyRegion GetComponentKeyRegion(KeyRegion keyRegion)
        {
            ComponentKeyRegion retValue = null;
            foreach (IKeyRegion koRegion in Items)
            {
                ComponentKeyRegion ckRegion = koRegion as ComponentKeyRegion;
                if (ckRegion.Target == keyRegion)
                {
                    retValue = ckRegion;
                    break;
                }
            }
            return retValue;
        }

        private void OnUpdated(EventArgs e)
        {
            if (updatedHandler != null)
            {
                updatedHandler(this, e);
            }
        }

        #region event handler
        /// <summary>
        /// Forwards only the first added or removed wrapper into the project at the same index;
        /// other actions only raise Updated. Wrapper and project indices must therefore correspond.
        /// </summary>
        private void KeyRegionCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        ComponentKeyRegion componetKeyRegion = e.NewItems[0] as ComponentKeyRegion;
                        if (componetKeyRegion == null) break;
                        componetKeyRegion.Parent = this;
                        InsertComponent(Children.Owner, e.NewStartingIndex, componetKeyRegion.Target);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        ComponentKeyRegion compNoteRegion = e.OldItems[0] as ComponentKeyRegion;
                        if (compNoteRegion == null) break;
                        RemoveComponent(compNoteRegion.Target);
                    }
                    break;
            }
            OnUpdated();
        }


        /// <summary>
        /// Mirrors project list changes into Items with wrapper events suspended, so the mirrored
        /// change is not sent back to the project as a new operation.
        /// </summary>
        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (keyRegionCollection == null) return;
            keyRegionCollection.SuspendKeyRegionCollectionEvent();
            try
            {
                ComponentKeyRegion componentKeyRegion = null;
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        if (e.NewItems.Count > 0)
                        {
                            KeyRegion items = e.NewItems[0] as KeyRegion;
                            if (items == null) break;
                            componentKeyRegion = GetComponentKeyRegion(items);
                            // An existing wrapper means the change came from Items through
                            // KeyRegionCollection_CollectionChanged, so nothing is added twice.
                            if (componentKeyRegion != null) break;
                            componentKeyRegion = ToComponentKeyRegion(items);
                            Items.Insert(e.NewStartingIndex, componentKeyRegion);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        if (e.OldItems.Count > 0)
                        {
                            KeyRegion items = e.OldItems[0] as KeyRegion;
                            if (items == null) break;
                            componentKeyRegion = GetComponentKeyRegion(items);
                            // A missing wrapper means it was already removed from Items, which
                            // started this project removal.
                            if (componentKeyRegion == null) break;
                            Items.Remove(componentKeyRegion);
                        }
                        break;
                }
            }
            finally
            {
                keyRegionCollection.ResumeKeyRegionCollectionEvent();
            }
            OnUpdated();
        }
        #endregion
        #endregion

    }
}
