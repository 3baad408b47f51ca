namespace BraraTia.ToolDevelopmentKit.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// 子オブジェクトを管理するコレクションラッパー。
    /// </summary>
    /// <typeparam name="TParent"><see cref="IChildObject{TParent}.Parent"/> の型。</typeparam>
    /// <typeparam name="TItem">値の型。</typeparam>
    [System.Obsolete]
    public class ChildListDecorator<TParent, TItem> : ListDecorator<TItem>
        where TParent : class
        where TItem : class, IChildObject<TParent>
    {
        #region フィールド

        private readonly TParent _parent = null;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="list">ラップするコレクションのインスタンス</param>
        /// <param name="parent">親要素のインスタンス</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="list"/> が <c>null</c>。
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="parent"/> が <c>null</c>。
        /// </exception>
        public ChildListDecorator(IList<TItem> list, TParent parent)
            : base(list)
        {
            Ensure.Argument.NotNull(parent);
            _parent = parent;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 親要素のインスタンスを取得します。
        /// </summary>
        protected virtual TParent Parent
        {
            get { return _parent; }
        }

        #endregion

        #region IList<TItem> メンバ

        /// <summary>
        /// 指定したインデックス番号に関連付けられた要素を取得・設定します。
        /// </summary>
        /// <param name="index">取得・設定する要素のインデックス。</param>
        /// <returns>指定したインデックス番号に関連付けられた要素。</returns>
        /// <exception cref="System.InvalidOperationException">
        /// <see cref="IChildObject{TParent}.Parent"/> プロパティが
        /// <see cref="Parent"/> プロパティと異なる値。
        /// </exception>
        /// <remarks>
        /// <para>
        /// 設定の場合、内部コレクションに委譲してから <paramref name="value"/>
        /// の <see cref="IChildObject{TParent}.Parent"/>
        /// プロパティを <see cref="Parent"/> プロパティの値に設定し、
        /// コレクションに残らなくなった要素の <see cref="IChildObject{TParent}.Parent"/>
        /// プロパティを <c>null</c> に設定します。
        /// </para>
        /// </remarks>
        public override TItem this[int index]
        {
            set
            {
                // A null item passes the check, and only non-null items get their Parent set.
                Ensure.Argument.True(value == null || value.Parent == null || value.Parent == Parent);

                TItem oldItem = base[index];

                Ensure.Operation.True(oldItem == null || oldItem.Parent == Parent);
                // Items are stored before linking, so a failing base setter leaves both the old
                // and the new item's Parent untouched.
                base[index] = value;

                if (value != null)
                {
                    value.Parent = Parent;
                }

                // A list may hold the same item at several indexes; its Parent is cleared only
                // when no copy remains. For example, with [a, a], replacing index 0 with b leaves
                // a attached.
                if (oldItem != value && oldItem != null && !Contains(oldItem))
                {
                    oldItem.Parent = null;
                }
            }
        }

        /// <summary>
        /// 指定したインデックス番号の位置にある要素を削除します。
        /// </summary>
        /// <param name="index">要素を削除する位置のインデックス番号。</param>
        /// <exception cref="System.InvalidOperationException">
        /// <see cref="IChildObject{TParent}.Parent"/> プロパティが
        /// <see cref="Parent"/> と異なる値。
        /// </exception>
        /// <remarks>
        /// <para>
        /// 削除対象の要素の
        /// <see cref="IChildObject{TParent}.Parent"/> プロパティを <c>null</c> に設定してから、
        /// 内部コレクションから指定したインデックス番号の位置にある要素を削除します。
        /// </para>
        /// </remarks>
        public override void RemoveAt(int index)
        {
            TItem value = this[index];

            Ensure.Operation.True(value == null || value.Parent == Parent);

            // Unlike the dictionary's Remove, the link is cleared before base.RemoveAt runs, so a
            // failing removal leaves an item still in the list with a null Parent. Duplicates are
            // not checked: with [a, a], removing index 0 detaches a while it remains at index 1.
            if (value != null)
                value.Parent = null;
            base.RemoveAt(index);
        }

        /// <summary>
        /// 指定したインデックス番号の位置に要素を挿入します。
        /// </summary>
        /// <param name="index">要素を挿入する位置のインデックス番号。</param>
        /// <param name="item">挿入する値。</param>
        /// <exception cref="System.ArgumentException">
        /// <see cref="IChildObject{TParent}.Parent"/> プロパティが
        /// <see cref="Parent"/> プロパティと異なる値。
        /// </exception>
        /// <remarks>
        /// <para>
        /// <paramref name="item"/> の <see cref="IChildObject{TParent}.Parent"/>
        /// プロパティを <see cref="Parent"/> プロパティの値に設定してから
        /// 内部コレクションに委譲します。
        /// </para>
        /// </remarks>
        public override void Insert(int index, TItem item)
        {
            // item（挿入する対象）が IChildObject.Parent が持つのと同じ階層構造以下にないことを検査
            Ensure.Argument.True(item == null || item.Parent == null || item.Parent == Parent);
            // Here Parent is set before base.Insert, so an invalid index leaves the item linked to
            // this parent even though the list does not hold it.
            if (item != null)
                item.Parent = Parent;
            base.Insert(index, item);
        }

        /// <summary>
        /// すべての要素を削除します。
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// <see cref="IChildObject{TParent}.Parent"/> プロパティが
        /// <see cref="Parent"/> と異なる値。
        /// </exception>
        /// <remarks>
        /// <para>
        /// 内部コレクションから要素を切り離す前に、
        /// 内部コレクションに含まれるすべての要素の
        /// <see cref="IChildObject{TParent}.Parent"/> プロパティを <c>null</c> に設定します。
        /// </para>
        /// </remarks>
        public override void Clear()
        {
            foreach (TItem item in this)
            {
                // A mismatch partway through throws after earlier items were already detached and
                // before base.Clear runs.
                Ensure.Operation.True(item == null || item.Parent == Parent);
                if (item != null)
                    item.Parent = null;
            }

            base.Clear();
        }

        #endregion
    }
}
