/*
 * Undoable exchange of two list items, located by reference at construction: Redo writes each item
 * into the other's slot and Undo writes them back.
 */
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    public sealed class ListItemSwapOperation<TObject> : ListItemEditOperation<TObject>
    {
        private readonly TObject _item2;

        /// <summary>
        /// Both positions are fixed at construction and never looked up again, so the list must
        /// still hold the two items at those positions when Execute runs.
        /// </summary>
        private readonly int _index1 = -1;

        private readonly int _index2 = -1;

        public ListItemSwapOperation(IList<TObject> target, TObject item1, TObject item2)
            : base(target: target, item: item1)
        {
            Ensure.Argument.NotNull(item2);
            _item2 = item2;
            _index1 = ListUtility.FindObjectReferenceIndex(target, item1);
            _index2 = ListUtility.FindObjectReferenceIndex(target, item2);
            Ensure.Operation.True((_index1 >= 0));
            Ensure.Operation.True((_index2 >= 0));
        }

        /* ------------------------------------------------------------ */
        /* Protected methods                                            */
        /* ------------------------------------------------------------ */
        protected override void Undo(IList<TObject> target, TObject data)
        {
            // Puts item1, which was passed to the base as the single item, back at its first index
            // and item2 back at its second.
            target[_index1] = data;
            target[_index2] = _item2;
        }

        protected override void Redo(IList<TObject> target, TObject data)
        {
            target[_index1] = _item2;
            target[_index2] = data;
        }
    }
}
