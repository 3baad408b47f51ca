using System.Collections.Generic;
using System.Linq;
using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Parameters
{
    // Operations on parameters, used by ParameterListAdapter; SetParameterOperation is in SetParameterOperation.cs.

    /// <summary>
    /// Inserts references in front of a reference of the list (at the end when it is null).
    /// </summary>
    public class InsertParameterOperation : OperationImpl
    {
        private IList<ComponentReference> list;
        private ComponentReference nextItem;
        private ComponentReference[] items;

        public InsertParameterOperation(IList<ComponentReference> list, ComponentReference nextItem, ComponentReference[] items)
        {
            this.list = list;
            this.nextItem = nextItem;
            this.items = items;
        }

        protected override bool ExecuteInternal()
        {
            int index = this.nextItem == null ? this.list.Count : this.list.IndexOf(this.nextItem);
            foreach (ComponentReference item in this.items)
            {
                this.list.Insert(index++, item);
            }
            return true;
        }

        protected override bool RollbackInternal()
        {
            foreach (ComponentReference item in this.items)
            {
                this.list.Remove(item);
            }
            return true;
        }
    }

    /// <summary>
    /// Removes references from the list; Rollback puts them back at their old indexes.
    /// </summary>
    public class RemoveParameterOperation : OperationImpl
    {
        private IList<ComponentReference> list;
        private ComponentReference[] items;
        private List<KeyValuePair<ComponentReference, int>> indexes = new List<KeyValuePair<ComponentReference, int>>();

        public RemoveParameterOperation(IList<ComponentReference> list, ComponentReference[] items)
        {
            this.list = list;
            this.items = items;
        }

        protected override bool ExecuteInternal()
        {
            this.indexes.Clear();
            foreach (ComponentReference item in this.items)
            {
                this.indexes.Add(new KeyValuePair<ComponentReference, int>(item, this.list.IndexOf(item)));
                this.list.Remove(item);
            }
            return true;
        }

        protected override bool RollbackInternal()
        {
            // In reverse order of removal, so each index is the one the list had at that point.
            foreach (KeyValuePair<ComponentReference, int> pair in Enumerable.Reverse(this.indexes))
            {
                this.list.Insert(pair.Value, pair.Key);
            }
            return true;
        }
    }
}
