namespace BraraTia.ToolDevelopmentKit.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// 1 つのキーに複数の値を持つことができるディクショナリ。
    /// </summary>
    /// <typeparam name="TKey">キーの型</typeparam>
    /// <typeparam name="TValue">値の型</typeparam>
    public class MultiValueDictionary<TKey, TValue> : Dictionary<TKey, HashSet<TValue>>
    {
        /// <summary>
        /// このクラスの新しいインスタンスを初期化します。
        /// </summary>
        public MultiValueDictionary()
        {
        }

        /// <summary>
        /// ディクショナリに指定のキーを持つ要素が存在している
        /// ときは値を追加し、値が既に存在していたときは重複なく値をセットし
        /// 存在していないときはキーと値のペアを追加します。
        /// </summary>
        /// <remarks>
        /// Add で追加される値は、一意のものである必要があります。
        /// </remarks>
        /// <param name="key">要素のキー</param>
        /// <param name="value">要素の値</param>
        public void Add(TKey key, TValue value)
        {
            // Values live in a HashSet, so adding the same value twice to one key keeps a single
            // copy.
            Ensure.Argument.NotNull(key);

            HashSet<TValue> set;
            // The set for a key is created on first use, so no key ever holds a newly made empty
            // set.
            if (!this.TryGetValue(key, out set))
            {
                set = new HashSet<TValue>();
                base.Add(key, set);
            }

            set.Add(value);
        }

        /// <summary>
        /// キーに指定の値が関連付けられていないならば、ディクショナリに値を追加します。
        /// </summary>
        /// <param name="key">
        /// 取得する値に関連付けられているキー
        /// </param>
        /// <param name="value">
        /// 追加する値
        /// </param>
        /// <returns>
        /// 指定した値が追加されたならば true。
        /// それ以外の場合は false。
        /// </returns>
        public bool TryAddValue(TKey key, TValue value)
        {
            Ensure.Argument.NotNull(key);

            // Checked first because HashSet.Add would silently ignore a duplicate and this must
            // report false instead.
            if (this.ContainsValue(key, value))
            {
                return false;
            }

            this.Add(key, value);
            return true;
        }

        /// <summary>
        /// 指定したキーのリストに、 指定した値が含まれているか判定します。
        /// </summary>
        /// <remarks>
        /// Add で追加される値は、一意のものである必要があります。
        /// </remarks>
        /// <param name="key">マップするキー</param>
        /// <param name="value">リストに含まれているか確認する値</param>
        /// <returns>
        /// キーに関連付けられた値を含んでいて、指定した値がキーに関連付けられた値のリストに含まれているならば true。
        /// それ以外の場合は false。
        /// </returns>
        public bool ContainsValue(TKey key, TValue value)
        {
            Ensure.Argument.NotNull(key);

            HashSet<TValue> set;
            if (this.TryGetValue(key, out set))
            {
                return set.Contains(value);
            }

            return false;
        }

        /// <summary>
        /// 指定の値を削除します。
        /// </summary>
        /// <remarks>
        /// Add で追加される値は、一意のものである必要があります。
        /// キーに関連付けられた値を全て削除した場合、 そのキーは削除されます。
        /// </remarks>
        /// <param name="key">キー</param>
        /// <param name="value">削除する値</param>
        public void Remove(TKey key, TValue value)
        {
            Ensure.Argument.NotNull(key);

            HashSet<TValue> set;
            if (!this.TryGetValue(key, out set))
            {
                return;
            }

            // Removing a missing value leaves the set as is; once the set empties, its key goes
            // too, so no key keeps an empty set.
            set.Remove(value);
            if (set.Count <= 0)
            {
                // this.Remove(key) resolves to the inherited single-key Remove, not this
                // two-argument method.
                this.Remove(key);
            }
        }

        /// <summary>
        /// 指定した MultiValueDictionary のデータを結合します。
        /// </summary>
        /// <param name="mergeSource">結合するデータ</param>
        public void Merge(MultiValueDictionary<TKey, TValue> mergeSource)
        {
            if (mergeSource == null)
            {
                return;
            }

            // Values are copied one by one into this dictionary's own sets, so the two
            // dictionaries share no HashSet after merging.
            foreach (var merging in mergeSource)
            {
                foreach (var value in merging.Value)
                {
                    this.Add(merging.Key, value);
                }
            }
        }

        /// <summary>
        /// 指定したキーに関連つけられた値の HashSet を取得します。
        /// </summary>
        /// <param name="key">取得する値に関連付けられているキー</param>
        /// <param name="returnEmptySet">
        /// ディクショナリ内にキー
        /// <paramref name="key"/>
        /// が存在しない場合に
        /// <c>true</c> : 空の
        /// <c>HashSet</c>
        /// を返す
        /// <c>false</c> :
        /// <c>null</c>
        /// を返す
        /// </param>
        /// <returns>
        /// 指定したキーに関連づけられた値の
        /// <c>HashSet</c>
        /// キーが存在しなかった場合は
        /// <paramref name="returnEmptySet"/>
        /// の動作をします。
        /// </returns>
        public HashSet<TValue> GetValues(TKey key, bool returnEmptySet)
        {
            HashSet<TValue> values;
            // The returned set is the live stored one, so changing it changes the dictionary; the
            // empty set given for a missing key is new and not stored.
            if (this.TryGetValue(key, out values))
            {
                return values;
            }

            if (returnEmptySet)
            {
                return new HashSet<TValue>();
            }

            return null;
        }
    }
}
