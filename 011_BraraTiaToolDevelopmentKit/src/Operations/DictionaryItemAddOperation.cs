/*
 * Undoable insertion of one key and value into a dictionary. The base class calls Redo on the
 * first Execute and then alternates, so successive executions add, remove, add, and so on.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    public sealed class DictionaryItemAddOperation<TKey, TValue>
        : DictionaryItemEditOperation<TKey, TValue>,
            IDictionaryItemAddOperation
    {
        public DictionaryItemAddOperation(IDictionary<TKey, TValue> target, TKey key, TValue data)
            : base(target: target, key: key, data: data)
        {
        }

        /* ------------------------------------------------------------ */
        /* Protected methods                                            */
        /* ------------------------------------------------------------ */
        protected override void Undo(IDictionary<TKey, TValue> target, TKey key, TValue data)
        {
            // Removes by key only and ignores data, so Undo takes out whatever value the key holds
            // at that moment.
            target.Remove(key);
        }

        protected override void Redo(IDictionary<TKey, TValue> target, TKey key, TValue data)
        {
            target.Add(key, data);
        }
    }
}
