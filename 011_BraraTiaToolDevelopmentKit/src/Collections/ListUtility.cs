/*
 * Static helpers that fill, search, reorder and compare lists through IList<T> and IEnumerable<T>.
 * The bulk writers Add, AddIf, Copy and RemoveAll wrap their changes in a scope from
 * SuspendNotifyCollectionChanged. That scope is real only when the list is an ObservableList<T>
 * and is null otherwise, so plain lists run the same code. Copy and CloneCopy clear the
 * destination and then hand off to Add and CloneAdd, and Exist reuses Find. Every search walks the
 * list in enumeration order and stops at the first hit.
 */
namespace BraraTia.ToolDevelopmentKit.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public static class ListUtility
    {
        public static void Add<TItem>(IEnumerable<TItem> source, IList<TItem> destination)
        {
            // C# allows a using statement with a null resource, so when destination is not an
            // ObservableList the loop runs with no scope and nothing is disposed.
            using (var scope = destination.SuspendNotifyCollectionChanged())
            {
                foreach (var item in source)
                {
                    destination.Add(item);
                }
            }
        }

        public static void AddIf<TItem>(
            IEnumerable<TItem> source,
            IList<TItem>       destination,
            Predicate<TItem>   predicate)
        {
            using (var scope = destination.SuspendNotifyCollectionChanged())
            {
                foreach (var item in source)
                {
                    // Items that fail the predicate are skipped, and the items that pass keep
                    // their source order.
                    if (!predicate(item))
                    {
                        continue;
                    }

                    destination.Add(item);
                }
            }
        }

        public static void Copy<TItem>(this IEnumerable<TItem> source, IList<TItem> destination)
        {
            using (destination.SuspendNotifyCollectionChanged())
            {
                // The Clear and the re-adds share this outer suspension scope, and Add opens its
                // own nested one inside it.
                destination.Clear();
                Add(source, destination);
            }
        }

        /// <summary>
        /// コピー元のシーケンスの各要素の複製をコピー先に追加します。
        /// </summary>
        /// <typeparam name="TItem">複製する要素の型</typeparam>
        /// <param name="source">
        /// コピー元のオブジェクトのシーケンス
        /// </param>
        /// <param name="destination">
        /// コピー先のオブジェクトシーケンス
        /// </param>
        public static void CloneAdd<TItem>(IEnumerable<TItem> source, IList<TItem> destination)
            where TItem : class, ICloneable
        {
            // Null elements are added as null instead of being cloned, so the destination gains
            // exactly as many items as the source yields. The cast throws InvalidCastException if
            // an element's Clone returns an object of another type.
            foreach (var item in source)
            {
                if (item == null)
                {
                    destination.Add(default(TItem));
                }
                else
                {
                    // これは通常、参照するオブジェクトが ICloneable で実装されているのを見つけた場合に
                    // 参照するオブジェクトのコピーを作成します。
                    // そのオブジェクトも別のオブジェクトに対して参照しており、それら全ての直参照が
                    // コピーされていれば Deep コピーとして完全なコピーを行う事が出来ます。
                    destination.Add((TItem)item.Clone());
                }
            }
        }

        /// <summary>
        /// コピー先をクリアし、コピー元のシーケンスの各要素の複製を追加します。
        /// </summary>
        /// <typeparam name="TItem">複製する要素の型</typeparam>
        /// <param name="source">
        /// コピー元のオブジェクトのシーケンス
        /// </param>
        /// <param name="destination">
        /// コピー先のオブジェクトシーケンス
        /// </param>
        public static void CloneCopy<TItem>(this IEnumerable<TItem> source, IList<TItem> destination)
            where TItem : class, ICloneable
        {
            // Clearing first leaves destination holding only the clones of source afterwards.
            destination.Clear();
            CloneAdd(source, destination);
        }

        public static void SetAll<TItem>(IList<TItem> source, IList<TItem> destination)
            where TItem : class, ISettable
        {
            // The counts must match because each destination element at index i takes its state
            // from source[i]. The destination objects themselves stay in place and are changed
            // through Set.
            Ensure.Argument.True(source.Count == destination.Count);

            for (var index = 0; index < destination.Count; ++index)
            {
                var element = destination[index];
                element.Set(source[index]);
            }
        }

        public static int RemoveAll<T>(this IList<T> list, Predicate<T> condition)
        {
            Ensure.Argument.NotNull(list);

            // Matches are gathered in a first pass and removed in a second, because removing from
            // a List<T> while enumerating it makes the enumerator throw.
            var removalTargets = new List<T>();
            var removedCount = 0;
            IDisposable removalTargetsSerieScope = null;
            try
            {
                {
                    T item;
                    foreach (var it in list)
                    {
                        item = it; 
                        if (condition(item))
                        {
                            removalTargets.Add(item);
                            // The returned count is the number of matching items found, with each
                            // duplicate counted separately.
                            ++removedCount;
                        }
                    }
                }

                // The scope covers only the removal pass, and the finally block disposes it even
                // if a Remove throws.
                removalTargetsSerieScope = list.SuspendNotifyCollectionChanged();

                T removalTarget;
                foreach (var it in removalTargets)
                {
                    removalTarget = it;
                    // Remove deletes the first element equal to the target, so two equal matched
                    // items are removed one per step.
                    list.Remove(removalTarget);
                }
            }
            finally
            {
                if (removalTargetsSerieScope != null)
                {
                    removalTargetsSerieScope.Dispose();
                }
            }

            return removedCount;
        }

        public static TItem Find<TItem>(IList<TItem> list, Predicate<TItem> match)
            where TItem : class
        {
            // Stays null when nothing matches, and Exist reads that null as "not found".
            TItem target = null;
            foreach (var item in list)
            {
                if (!match(item))
                {
                    continue;
                }

                target = item;
                break;
            }

            return target;
        }

        public static int FindIndex<TItem>(IList<TItem> list, Predicate<TItem> match)
            where TItem : class
        {
            int index = 0;
            // -1 means no match was found, and index counts enumeration steps from the front.
            int targetIndex = -1;

            foreach (var item in list)
            {
                if (match(item))
                {
                    targetIndex = index;
                    break;
                }
                ++index;
            }

            return targetIndex;
        }

        public static IList<TItem> FindAll<TItem>(IList<TItem> list, Predicate<TItem> match)
            where TItem : class
        {
            IList<TItem> candidates = new List<TItem>();
            foreach (var item in list)
            {
                if (!match(item))
                {
                    continue;
                }

                candidates.Add(item);
            }

            return candidates;
        }

        public static bool Exist<TItem>(IList<TItem> list, Predicate<TItem> match)
            where TItem : class
        {
            return (Find(list, match) != null);
        }

        public static int FindObjectReferenceIndex<TItem>(this IList<TItem> list, TItem item)
        {
            var index = 0;
            var targetIndex = -1;
            foreach (var element in list)
            {
                // This compares identity rather than Equals, so a separate object that is equal in
                // value is not found.
                if (ReferenceEquals(element, item))
                {
                    targetIndex = index;
                    break;
                }
                ++index;
            }

            return targetIndex;
        }

        public static void StableSort<TItem>(this IList<TItem> list, Comparison<TItem> comparer)
        {
            Ensure.Argument.NotNull(list);
            Ensure.Argument.NotNull(comparer);

            // ii holds the indices 0..Count-1. Sorting indices instead of elements lets ties fall
            // back to each element's original position.
            var ii = new int[list.Count];
            for (var i = 0; i < ii.Length; ++i)
            {
                ii[i] = i;
            }

            // Array.Sort is not stable, so equal elements are ordered by index. For example, [B1,
            // A, B2] compared by letter: B1 and B2 compare 0, and 0 - 2 = -2 keeps B1 first, so ii
            // becomes [1, 0, 2] and the list becomes [A, B1, B2]. Indices lie between 0 and Count,
            // so x - y cannot overflow.
            Array.Sort(
                ii,
                (x, y) =>
                {
                    var nn = comparer(list[x], list[y]);
                    if (nn != 0)
                    {
                        // x, y の比較で大小関係が判明した場合はその比較結果を返す
                        return nn;
                    }

                    // 大小関係が不明な場合、引数の並びのインデックスの大小を返す
                    // == 引数の順序に合わせて並び替えを行った結果、大小関係に差異があらわれない場合は
                    // 引数の順を保証するように振る舞う。
                    return x - y;
                });

            // The results go into a temporary array first, because writing into list while still
            // reading list[ii[i]] would overwrite elements not yet copied.
            var destination = new TItem[list.Count];
            for (var i = 0; i < destination.Length; ++i)
            {
                destination[i] = list[ii[i]];
            }

            // Set
            for (var i = 0; i < destination.Length; ++i)
            {
                list[i] = destination[i];
            }
        }

        /// <summary>
        /// A call written as lhs.Equals(rhs) binds to the instance Equals(object), so this method
        /// runs only when called as ListUtility.Equals. Two null lists count as equal, while one
        /// null list does not.
        /// </summary>
        public static bool Equals<TItem>(this IList<TItem> lhs, IList<TItem> rhs)
        {
            if (lhs == null)
            {
                return (rhs == null);
            }

            if (rhs == null)
            {
                return false;
            }

            var count = lhs.Count;
            if (rhs.Count != count)
            {
                return false;
            }

            for (var index = 0; index < count; ++index)
            {
                TItem left = lhs[index];
                TItem right = rhs[index];

                // A null element equals only null. Otherwise the left element's own Equals
                // decides, position by position.
                if (left == null)
                {
                    if (right == null)
                    {
                        continue;
                    }

                    return false;
                }

                if (!left.Equals(right))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// As with Equals, the instance GetHashCode() wins over this extension, so it runs only
        /// when called through the class name. A null list hashes to 0.
        /// </summary>
        public static int GetHashCode<TItem>(this IList<TItem> array)
        {
            if (array == null)
            {
                return 0;
            }

            // The hash starts from the element type's hash and XORs in each element, so order does
            // not matter: [a, b] and [b, a] hash alike. A pair of equal elements cancels out, so
            // [x, x] yields just the type hash.
            var hashCode = typeof(TItem).GetHashCode();
            foreach (var element in array)
            {
                hashCode = hashCode ^ (element == null ? 0 : element.GetHashCode());
            }

            return hashCode;
        }

        public static void PushFront<TItem>(IList<TItem> list, TItem item)
        {
            Ensure.Argument.NotNull(list);

            list.Insert(0, item);
        }

        public static void PushBack<TItem>(IList<TItem> list, TItem item)
        {
            Ensure.Argument.NotNull(list);

            // Inserting at index Count appends the item to the end.
            list.Insert(list.Count, item);
        }

        public static TItem PopFront<TItem>(IList<TItem> list)
        {
            Ensure.Argument.NotNull(list);

            // Nothing checks for an empty list, so the caller sees whatever the indexer throws.
            var item = list[0];
            list.RemoveAt(0);

            return item;
        }

        public static TItem PopBack<TItem>(IList<TItem> list)
        {
            Ensure.Argument.NotNull(list);

            // On an empty list this index is -1, which the indexer rejects.
            var item = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);

            return item;
        }

        public static TItem PeekFront<TItem>(IList<TItem> list)
        {
            Ensure.Argument.NotNull(list);

            return list[0];
        }

        public static TItem PeekBack<TItem>(IList<TItem> list)
        {
            Ensure.Argument.NotNull(list);

            return list[list.Count - 1];
        }

        /// <summary>
        /// TItem cannot be inferred from a non-generic IList, so callers must supply it. A list
        /// that is an ObservableList of a different item type gets null.
        /// </summary>
        public static IDisposable SuspendNotifyCollectionChanged<TItem>(this IList list)
        {
            var observableList = list as ObservableList<TItem>;
            if (observableList != null)
            {
                return observableList.SuspendNotifyCollectionChanged();
            }

            return null;
        }

        public static IDisposable SuspendNotifyCollectionChanged<TItem>(this IList<TItem> list)
        {
            // Any other list type gets null, which callers pass straight to using, and using skips
            // Dispose on null.
            var observableList = list as ObservableList<TItem>;
            if (observableList != null)
            {
                return observableList.SuspendNotifyCollectionChanged();
            }

            return null;
        }
    }
}
