/*
 * Undoable insertion of items into a list at a fixed index: Redo inserts at that position and Undo
 * removes from that same position.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    public sealed class ListItemInsertOperation<TObject>
        : ListItemEditOperation<TObject>, IListItemInsertOperation
    {
        private readonly int _insertIndex;

        public ListItemInsertOperation(IList<TObject> target, TObject item, int insertIndex)
            : base(target: target, item: item)
        {
            _insertIndex = insertIndex;
        }

        /// <summary>
        /// Leaves the index at its default of 0, so items go to the front. With [x, y], Redo leaves
        /// y and then x at the front, and Undo, running y then x, removes index 0 twice.
        /// </summary>
        public ListItemInsertOperation(IList<TObject> target, IEnumerable<TObject> items)
            : base(target: target, items: items)
        {
        }

        /* ------------------------------------------------------------ */
        /* Protected methods                                            */
        /* ------------------------------------------------------------ */
        protected override void Undo(IList<TObject> target, TObject data)
        {
            target.RemoveAt(_insertIndex);
        }

        protected override void Redo(IList<TObject> target, TObject data)
        {
            target.Insert(_insertIndex, data);
        }
    }
}
