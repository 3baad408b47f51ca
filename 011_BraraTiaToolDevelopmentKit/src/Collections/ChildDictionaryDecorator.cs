namespace BraraTia.ToolDevelopmentKit.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// 子オブジェクトを管理するコレクションラッパー。
    /// </summary>
    /// <typeparam name="TParent"><see cref="IChildObject{TParent}.Parent"/> の型。</typeparam>
    /// <typeparam name="TKey">キーの型。</typeparam>
    /// <typeparam name="TValue">値の型。</typeparam>
    public class ChildDictionaryDecorator<TParent, TKey, TValue> :
        DictionaryDecorator<TKey, TValue>
        where TParent : class
        where TValue : class, IChildObject<TParent>
    {
        #region フィールド

        private readonly TParent _parent = null;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="dictionary">ラップするコレクションのインスタンス</param>
        /// <param name="parent">親要素のインスタンス</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="dictionary"/> が <c>null</c>。
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="parent"/> が <c>null</c>。
        /// </exception>
        public ChildDictionaryDecorator(
            IDictionary<TKey, TValue> dictionary, TParent parent)
            : base(dictionary)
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

        #region IDictionary<TKey, TValue> メンバ

        /// <summary>
        /// 指定したキーに関連付けられた要素を取得・設定します。
        /// </summary>
        /// <param name="key">
        /// 取得・設定する要素のキー。
        /// </param>
        /// <returns>
        /// 指定したキーに関連付けられた要素。
        /// </returns>
        /// <exception cref="System.InvalidOperationException">
        /// <see cref="IChildObject{TParent}.Parent"/> プロパティが
        /// <see cref="Parent"/> プロパティと異なる値。
        /// </exception>
        /// <remarks>
        /// <para>
        /// 設定の場合、内部コレクションに委譲してから <paramref name="value"/>
        /// の <see cref="IChildObject{TParent}.Parent"/>
        /// プロパティを <see cref="Parent"/> プロパティの値に設定し、
        /// 置き換えられた要素の <see cref="IChildObject{TParent}.Parent"/>
        /// プロパティを <c>null</c> に設定します。
        /// </para>
        /// </remarks>
        public override TValue this[TKey key]
        {
            set
            {
                // The argument check runs before anything is read or written, so a value owned by
                // another parent leaves both the collection and every Parent link untouched.
                Ensure.Argument.True(value == null || value.Parent == null || value.Parent == Parent);

                // Reading base[key] for a missing key defers to the wrapped dictionary's indexer,
                // so setting a new key can fail here before anything is stored.
                TValue oldValue = base[key];

                Ensure.Operation.True(oldValue == null || oldValue.Parent == Parent);
                // Store first and relink after, so a failure in the wrapped dictionary leaves both
                // the new and the old value's Parent unchanged.
                base[key] = value;

                if (value != null)
                {
                    value.Parent = Parent;
                }

                // Assigning the same instance to its own key keeps it attached; without the
                // identity check it would be stored but left with a null Parent.
                if (oldValue != null && oldValue != value)
                {
                    oldValue.Parent = null;
                }
            }
        }

        /// <summary>
        /// ディクショナリにキーと値のペアを追加します。
        /// </summary>
        /// <param name="key">追加する要素のキー。</param>
        /// <param name="value">追加する要素の値。</param>
        /// <exception cref="System.ArgumentException">
        /// <see cref="IChildObject{TParent}.Parent"/> プロパティが
        /// <see cref="Parent"/> プロパティと異なる値。
        /// </exception>
        /// <remarks>
        /// <para>
        /// 内部コレクションに委譲してから
        /// <paramref name="value"/> の <see cref="IChildObject{TParent}.Parent"/> プロパティを
        /// <see cref="Parent"/> プロパティの値に設定します。
        /// </para>
        /// </remarks>
        public override void Add(TKey key, TValue value)
        {
            // A value that already has this parent passes the check, and its Parent is simply
            // reassigned to the same object after base.Add.
            Ensure.Argument.True(value == null || value.Parent == null || value.Parent == Parent);
            base.Add(key, value);
            if (value != null)
                value.Parent = Parent;
        }

        /// <summary>
        /// 指定したキーを持つ要素を削除します。
        /// </summary>
        /// <param name="key">
        /// 削除する要素のキー。
        /// </param>
        /// <returns>
        /// 内部コレクションの削除結果。
        /// </returns>
        /// <exception cref="System.InvalidOperationException">
        /// <see cref="IChildObject{TParent}.Parent"/> プロパティが
        /// <see cref="Parent"/> と異なる値。
        /// </exception>
        /// <remarks>
        /// <para>
        /// 内部コレクションから指定したキーを持つ要素を削除し、
        /// 削除対象の要素の
        /// <see cref="IChildObject{TParent}.Parent"/> プロパティを
        /// <see langword="null"/> に設定します。
        /// </para>
        /// </remarks>
        public override bool Remove(TKey key)
        {
            // Reads through this class's indexer, so a missing key is handled by whatever the
            // wrapped dictionary's getter does, before anything is removed.
            TValue value = this[key];

            Ensure.Operation.True(value == null || value.Parent == Parent);

            // The Parent link is cleared only after the wrapped dictionary removes the entry.
            bool result = base.Remove(key);

            if (value != null)
            {
                value.Parent = null;
            }

            return result;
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
        /// <see cref="IChildObject{TParent}.Parent"/> プロパティを
        /// <see langword="null"/> に設定します。
        /// </para>
        /// </remarks>
        public override void Clear()
        {
            foreach (TValue value in Values)
            {
                // The check and the detach share one pass, so a mismatch partway through throws
                // after earlier values were already set to null and before base.Clear runs.
                Ensure.Operation.True(value == null || value.Parent == Parent);
                if (value != null)
                    value.Parent = null;
            }

            // Clearing comes last so the values are still reachable while their links are cleared.
            base.Clear();
        }

        #endregion
    }
}
