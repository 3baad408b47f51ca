/*
 * Undoable removal of items from a list by object reference, recording where each one was so Undo
 * can put it back in the same place.
 */
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    public sealed class ListItemRemoveOperation<TObject>
        : ListItemEditOperation<TObject>, IListItemRemoveOperation
    {
        /// <summary>
        /// Last position used, reused as a guess for the next item; -1 forces a search.
        /// </summary>
        private int _removeIndex = -1;

        /// <summary>
        /// The position each Redo removed an item from, the last one on top, for Undo to reinsert at.
        /// </summary>
        private readonly Stack<int> _removeIndices = new Stack<int>();

        public ListItemRemoveOperation(IList<TObject> target, TObject item)
            : base(target: target, item: item)
        {
            _removeIndex = ListUtility.FindObjectReferenceIndex(target, item);
        }

        public ListItemRemoveOperation(IList<TObject> target, IEnumerable<TObject> items)
            : base(target: target, items: items)
        {
        }

        /* ------------------------------------------------------------ */
        /* Protected methods                                            */
        /* ------------------------------------------------------------ */
        protected override void Undo(IList<TObject> target, TObject data)
        {
            _removeIndex = _removeIndices.Pop();

            if (_removeIndex >= 0)
            {
                target.Insert(_removeIndex, data);
            }
            else
            {
                target.Add(data);
            }
        }

        protected override void Redo(IList<TObject> target, TObject data)
        {
            // Trusts the cached index only if it still holds this exact object. Removing [a, b]
            // from [a, b, c]: a is found at 0 and removed, b now sits at 0 and reuses it, so 0 is
            // pushed twice. Undo pops 0 for b and then 0 for a, giving back [a, b, c].
            if (_removeIndex < 0 || target.Count <= _removeIndex ||
                !ReferenceEquals(data, target[_removeIndex]))
            {
                _removeIndex = ListUtility.FindObjectReferenceIndex(target, data);
            }
            Ensure.Operation.True((_removeIndex >= 0));

            target.RemoveAt(_removeIndex);
            _removeIndices.Push(_removeIndex);
        }
    }
}
