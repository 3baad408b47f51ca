/*
 * Read-only views: a sequence with a count and a membership test, and a key-value sequence with a
 * count, lookup by key, a key test and its values as an array.
 */
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Core.Collections
{
    /// <summary>
    /// 読み取り専用のコレクションです。
    /// </summary>
    public interface IReadOnlyCollection<T> : IEnumerable<T>
    {
        int Count { get; }

        bool Contains(T item);
    }

    /// <summary>
    /// 読み取り専用のディクショナリです。
    /// </summary>
    public interface IReadOnlyDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        int Count { get; }

        TValue[] Values { get; }

        TValue this[TKey key] { get; }

        bool ContainsKey(TKey key);
    }
}
