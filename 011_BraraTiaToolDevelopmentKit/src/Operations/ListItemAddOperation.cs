/*
 * Undoable append of one or more items to the end of a list, on the list edit base that runs Redo
 * over the items in order and Undo in reverse.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    public sealed class ListItemAddOperation<TObject>
        : ListItemEditOperation<TObject>, IListItemAddOperation
    {
        public ListItemAddOperation(IList<TObject> target, TObject item)
            : base(target: target, item: item)
        {
        }

        public ListItemAddOperation(IList<TObject> target, IEnumerable<TObject> items)
            : base(target: target, items: items)
        {
        }

        /* ------------------------------------------------------------ */
        /* Protected methods                                            */
        /* ------------------------------------------------------------ */
        protected override void Undo(IList<TObject> target, TObject data)
        {
            // Drops the last element rather than searching for data. Undo runs in reverse, so for
            // items [x, y] it removes y and then x, which matches what Redo appended as long as
            // nothing else was appended since.
            target.RemoveAt(target.Count - 1);
        }

        protected override void Redo(IList<TObject> target, TObject data)
        {
            target.Add(data);
        }
    }
}
