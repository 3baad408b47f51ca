namespace BraraTia.ToolDevelopmentKit.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// 非 <see langword="null"/> を保証するコレクションラッパー。
    /// </summary>
    /// <typeparam name="TItem">値の型。</typeparam>
    public class InstanceListDecorator<TItem> : ListDecorator<TItem>
        where TItem : class
    {
        #region コンストラクタ

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="list">ラップするコレクションのインスタンス。</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="list"/> が <c>null</c> です。
        /// </exception>
        public InstanceListDecorator(IList<TItem> list)
            : base(list)
        {
        }

        #endregion

        #region IList<TItem> メンバ

        /// <summary>
        /// 指定したインデックス番号に関連付けられた要素を取得・設定します。
        /// </summary>
        /// <param name="index">取得・設定する要素のインデックス。</param>
        /// <value>指定したインデックス番号に関連付けられた要素。</value>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="value"/> が <c>null</c>。
        /// </exception>
        public override TItem this[int index]
        {
            set
            {
                // Null is refused before delegating, so the list slot keeps its current item when
                // the argument is rejected.
                Ensure.Argument.NotNull(value);
                base[index] = value;
            }
        }

        /// <summary>
        /// 指定したインデックス番号の位置に要素を挿入します。
        /// </summary>
        /// <param name="index">要素を挿入する位置のインデックス番号。</param>
        /// <param name="item">挿入する値。</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="item"/> が <c>null</c>。
        /// </exception>
        public override void Insert(int index, TItem item)
        {
            // The null check runs before the index is validated, so a null item is reported even
            // when the index is also out of range.
            Ensure.Argument.NotNull(item);
            base.Insert(index, item);
        }

        #endregion
    }
}
