/*
 * List-based collection contracts: a list that can also be looked up by key, and a collection that
 * takes several items in one call.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    public interface IKeyedList<TKey, TValue> : IList<TValue>
    {
        bool ContainsKey(TKey key);
        TValue GetValue(TKey key);
        bool TryGetValue(TKey key, out TValue value);
    }

    public interface IMultipleItemChangeableCollection<TItem>
    {
        void AddRange(IEnumerable<TItem> collection);
    }
}
