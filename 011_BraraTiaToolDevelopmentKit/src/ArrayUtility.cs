/*
 * Static helpers for one-dimensional arrays: null-or-empty and uniformity tests, shallow copies
 * into existing or new arrays, element-wise Clone or Set copies, filling, concatenation,
 * sub-ranges, element-type conversion, and content-based equality and hashing. Each method with
 * Ensure.Argument checks runs them first, so bad input throws ArgumentNullException or
 * ArgumentException before any element is written. The IfExist variants turn a null source into a
 * null result instead of throwing. CreateAndCopy builds on Copy, and CloneCopyIfExsist on
 * CloneCopy. GetHashCode combines the same per-element values that Equals compares.
 */
using System;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// <see cref="Array"/> に対するユーティリティです。
    /// </summary>
    public static class ArrayUtility
    {
        /// <summary>
        /// 指定した配列が Null かまたは空なら true を返します。
        /// 中身に Null を含む場合は考慮しません。
        /// </summary>
        public static bool IsNullOrEmpty<TItem>(TItem[] source)
        {
            // Null elements are not looked at: new string[] { null } is neither null nor empty, so
            // this returns false.
            return source == null || source.Length == 0;
        }


        /// <summary>
        /// 指定した配列内の要素がすべて同一なら true を返します。
        /// </summary>
        public static bool Unified<TItem>(TItem[] source)
        {
            Ensure.Argument.ArrayNotEmpty(source);

            // The first element is the reference value, so emptiness is checked before source[0]
            // is read.
            TItem target = source[0];

            foreach (var item in source)
            {
                // Element 0 is also compared with itself. {3, 3, 4} returns false when the third
                // element is reached, and a one-element array returns true.
                if (!item.Equals(target))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// 配列をコピーします。
        /// </summary>
        public static void Copy<TItem>(TItem[] source, TItem[] destination)
        {
            Ensure.Argument.NotNull(source);
            Ensure.Argument.NotNull(destination);
            // Lengths must match exactly, so a destination one slot longer throws
            // ArgumentException rather than being partly filled.
            Ensure.Argument.True(source.Length == destination.Length);

            // This is a shallow copy: for reference types both arrays end up holding the same
            // instances.
            for (int i = 0; i < source.Length; ++i)
            {
                destination[i] = source[i];
            }
        }


        /// <summary>
        /// 指定した配列の要素数で新たな配列を作成し、配列をコピーし、作成した配列を返します。
        /// また、引数 <paramref name="source"/> に null を指定すると 例外をスローします。
        /// </summary>
        /// <typeparam name="TItem">配列の元となる型の指定</typeparam>
        /// <param name="source">コピー元の配列</param>
        /// <returns>新しく作成した配列</returns>
        public static TItem[] CreateAndCopy<TItem>(TItem[] source)
        {
            Ensure.Argument.NotNull(source);

            // Sizing the new array from source.Length satisfies Copy's equal-length check, so only
            // the null check can fail here.
            var ret = new TItem[source.Length];
            Copy(source, ret);

            return ret;
        }


        /// <summary>
        /// 指定した配列の要素数で新たな配列を作成し、配列をコピーし、作成した配列を返します。
        /// 配列が null の場合、null が返ります。
        /// </summary>
        /// <typeparam name="TItem">配列の元となる型の指定</typeparam>
        /// <param name="source">コピー元の配列</param>
        /// <returns>新しく作成した配列</returns>
        public static TItem[] CreateAndCopyIfExist<TItem>(this TItem[] source)
        {
            // CreateAndCopy throws ArgumentNullException for null, but here null gives null. As an
            // extension method it can be called as array.CreateAndCopyIfExist().
            if (source == null)
            {
                return null;
            }

            return CreateAndCopy(source);
        }


        /// <summary>
        /// 配列をディープコピー（要素ごとに <see cref="ICloneable.Clone"/> を実施してコピー）します。
        /// </summary>
        public static void CloneCopy<TItem>(TItem[] source, TItem[] destination)
            where TItem : class, ICloneable
        {
            Ensure.Argument.NotNull(source);
            Ensure.Argument.NotNull(destination);
            Ensure.Argument.True(source.Length == destination.Length);

            for (int i = 0; i < source.Length; ++i)
            {
                // Null slots stay null instead of being cloned.
                if (source[i] == null)
                {
                    destination[i] = null;
                }
                else
                {
                    // The as cast yields null when Clone returns an object that is not a TItem, so
                    // such a slot ends up null without an exception.
                    destination[i] = source[i].Clone() as TItem;
                }
            }
        }


        /// <summary>
        /// 指定した配列の要素数で新たな配列を作成し、配列をディープコピー
        /// （要素ごとに <see cref="ICloneable.Clone"/> を実施してコピー）し、作成した配列を返します。
        /// 配列が null の場合、null が返ります。
        /// </summary>
        /// <typeparam name="TItem">配列の元となる型の指定</typeparam>
        /// <param name="source">コピー元の配列</param>
        /// <returns>新しく作成した配列</returns>
        public static TItem[] CloneCopyIfExsist<TItem>(TItem[] source)
            where TItem : class, ICloneable
        {
            if (source == null)
            {
                return null;
            }

            // A fresh array of equal length passes CloneCopy's length check, and every slot is
            // then overwritten with a clone or null.
            var ret = new TItem[source.Length];
            CloneCopy(source, ret);

            return ret;
        }


        /// <summary>
        /// 配列の各要素に対し <see cref="ISettable.Set"/> を実施します。
        /// </summary>
        public static void SetAll<TItem>(TItem[] source, TItem[] destination)
            where TItem : class, ISettable
        {
            Ensure.Argument.NotNull(source);
            Ensure.Argument.NotNull(destination);
            Ensure.Argument.True(source.Length == destination.Length);

            // Unlike CloneCopy, existing destination objects are updated in place through Set and
            // keep their identity. destination[i] must already hold an instance wherever source[i]
            // is non-null. A null source slot replaces the destination slot with null.
            for (int i = 0; i < source.Length; ++i)
            {
                if (source[i] == null)
                {
                    destination[i] = null;
                }
                else
                {
                    destination[i].Set(source[i]);
                }
            }
        }


        /// <summary>
        /// 配列の要素すべてに同じ値を代入します。
        /// </summary>
        public static void FillAll<TItem>(TItem value, TItem[] destination)
        {
            Ensure.Argument.NotNull(destination);

            for (int i = 0; i < destination.Length; ++i)
            {
                // Every slot receives the same value, so for a reference type all slots share one
                // instance.
                destination[i] = value;
            }
        }


        /// <summary>
        /// 要素数が1以上かつ同じ型同士の配列を結合します。
        /// </summary>
        /// <typeparam name="TItem">配列の型</typeparam>
        /// <param name="value1">結合する配列</param>
        /// <param name="value2">結合する配列</param>
        /// <returns>結合した配列。</returns>
        public static TItem[] Concatenate<TItem>(TItem[] value1, TItem[] value2)
        {
            Ensure.Argument.NotNull(value1);
            Ensure.Argument.NotNull(value2);

            // Example: {1, 2} and {3} give a length-3 array. value1 fills indexes 0–1 and value2
            // starts at index 2, its offset being value1.Length.
            var result = new TItem[value1.Length + value2.Length];
            value1.CopyTo(result, 0);
            value2.CopyTo(result, value1.Length);

            return result;
        }


        /// <summary>
        /// 元となる配列から「開始位置」以降の指定された「要素数」の部分配列を取り出します。
        /// </summary>
        /// <param name="src">元となる配列。</param>
        /// <param name="startIndex">開始位置。</param>
        /// <param name="count">要素数。</param>
        /// <returns>作成した部分配列。 </returns>
        public static TItem[] SubArray<TItem>(TItem[] src, int startIndex, int count)
        {
            Ensure.Argument.NotNull(src);
            // Example: with src of length 5, startIndex 1 and count 3 pass (1 + 3 <= 5) and return
            // src[1..3], while count 4 fails because 1 + 4 > 5. An empty src is rejected for any
            // non-negative startIndex.
            Ensure.Argument.True(startIndex < src.Length);
            Ensure.Argument.True(startIndex + count <= src.Length);

            var result = new TItem[count];
            Array.Copy(src, startIndex, result, 0, count);

            return result;
        }


        /// <summary>
        /// 元となる配列から「開始位置」以降の部分配列を取り出します。
        /// </summary>
        /// <param name="src">元となる配列。</param>
        /// <param name="startIndex">開始位置。</param>
        /// <returns>作成した部分配列。 </returns>
        public static TItem[] SubArray<TItem>(TItem[] src, int startIndex)
        {
            Ensure.Argument.NotNull(src);
            Ensure.Argument.True(startIndex < src.Length);

            // The remainder runs to the end: length 5 and startIndex 2 give count 3, copying
            // indexes 2 to 4. A valid startIndex never gives an empty result.
            var count = src.Length - startIndex;

            var result = new TItem[count];
            Array.Copy(src, startIndex, result, 0, count);

            return result;
        }


        /// <summary>
        /// 配列<paramref name="src" />に指定した型<typeparamref name="TDst" />を持つ新しい配列を作成して返します。
        /// </summary>
        /// <typeparam name="TSrc">型変換前の型</typeparam>
        /// <typeparam name="TDst">型変換後の型</typeparam>
        /// <param name="src">型変換前の配列</param>
        /// <returns>型変換後の配列</returns>
        public static TDst[] Copy<TSrc, TDst>(TSrc[] src)
        {
            Ensure.Argument.NotNull(src);

            var result = new TDst[src.Length];
            // Array.CopyTo converts each element by the Array.Copy rules. int[] to long[] widens
            // each value, and object[] to string[] casts each element. Incompatible element types
            // throw instead of copying.
            src.CopyTo(result, 0);

            return result;
        }


        /// <summary>
        /// 配列の中身が等価か比較し、比較結果を返します。
        /// </summary>
        public static bool Equals<TItem>(TItem[] lhs, TItem[] rhs)
        {
            // Two null arrays count as equal; one null and one non-null do not.
            if (lhs == null)
            {
                if (rhs == null)
                {
                    return true;
                }

                return false;
            }

            if (rhs == null)
            {
                return false;
            }

            // Different lengths are unequal before any element is compared.
            if (rhs.Length != lhs.Length)
            {
                return false;
            }

            for (int i = 0; i < lhs.Length; ++i)
            {
                var l = lhs[i];
                var r = rhs[i];

                // A null pair matches and a null on the left only is unequal. A null on the right
                // only goes on to l.Equals(r) below.
                if (l == null)
                {
                    if (r == null)
                    {
                        continue;
                    }
                    return false;
                }

                // Elements are compared with their own Equals, so reference types without an
                // override are compared by identity.
                if (!l.Equals(r))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// 配列のHashCodeを返します。
        /// </summary>
        public static int GetHashCode<TItem>(TItem[] array)
        {
            if (array == null)
            {
                return 0;
            }

            // Seeding with the element type's hash makes empty arrays of different TItem hash
            // differently. A null array always hashes to 0.
            var result = typeof(TItem).GetHashCode();

            foreach (var item in array)
            {
                // XOR ignores order: for int[] {1, 2} and {2, 1} the result is seed ^ 1 ^ 2 in
                // both cases, since an int hashes to its own value. Null elements contribute 0.
                result ^= item != null ? item.GetHashCode() : 0;
            }

            return result;
        }
    }
}
