/*
 * Undoable removal of one dictionary entry: the first Execute removes the key, the next puts the
 * captured value back, and they alternate after that.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    public sealed class DictionaryItemRemoveOperation<TKey, TValue>
        : DictionaryItemEditOperation<TKey, TValue>,
            IDictionaryItemRemoveOperation
    {
        /// <summary>
        /// Reads the key's current value at construction so Undo can re-add it. The key must be
        /// present then, and later changes to that entry are not picked up.
        /// </summary>
        public DictionaryItemRemoveOperation(IDictionary<TKey, TValue> target, TKey key)
            : base(target: target, key: key, data: target[key])
        {
        }

        /* ------------------------------------------------------------ */
        /* Protected methods                                            */
        /* ------------------------------------------------------------ */
        protected override void Undo(IDictionary<TKey, TValue> target, TKey key, TValue data)
        {
            target.Add(key, data);
        }

        protected override void Redo(IDictionary<TKey, TValue> target, TKey key, TValue data)
        {
            target.Remove(key);
        }
    }
}
