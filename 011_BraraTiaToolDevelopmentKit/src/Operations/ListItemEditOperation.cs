using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    /// <summary>
    /// Base for list edits over one or more items. Execute alternates Redo and Undo, starting with
    /// Redo; Redo visits the items in order and Undo in reverse order.
    /// </summary>
    public abstract class ListItemEditOperation<TObject> : IOperation
    {
        /// <summary>
        /// This initializer is always replaced by the constructor, so a null items argument is
        /// stored as null.
        /// </summary>
        private readonly IEnumerable<TObject> _items = new TObject[0];

        private readonly IList<TObject> _target;

        private bool _isUndo;

        protected ListItemEditOperation(IList<TObject> target, TObject item)
            : this(target: target, items: new[] {item})
        {
        }

        protected ListItemEditOperation(IList<TObject> target, IEnumerable<TObject> items)
        {
            _target = target;
            _items = items;
        }

        protected abstract void Undo(IList<TObject> target, TObject item);

        protected abstract void Redo(IList<TObject> target, TObject item);

        /* ------------------------------------------------------------ */
        /* Public methods - [IOperation] Members                        */
        /* ------------------------------------------------------------ */
        public virtual IOperation Execute()
        {
            // Collection-change notifications are suspended for the whole batch, so several items
            // are applied inside one suspension rather than item by item.
            using (ListUtility.SuspendNotifyCollectionChanged(_target))
            {
                if (_isUndo)
                {
                    // Undo walks the items in reverse, so each one is undone on the list as Redo
                    // left it right after that item.
                    foreach (var item in _items.Reverse())
                    {
                        Undo(_target, item);
                    }
                }
                else
                {
                    foreach (var item in _items)
                    {
                        Redo(_target, item);
                    }
                }
            }

            _isUndo = !_isUndo;

            return this;
        }

        public bool CanIntegrate(IOperation other)
        {
            return false;
        }

        public IOperation Integrate(IOperation other)
        {
            throw new NotImplementedException();
        }
    }
}
