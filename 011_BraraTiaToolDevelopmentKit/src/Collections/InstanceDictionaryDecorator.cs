namespace BraraTia.ToolDevelopmentKit.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// 非 <see langword="null"/> を保証するコレクションラッパー。
    /// </summary>
    /// <typeparam name="TKey">キーの型。</typeparam>
    /// <typeparam name="TValue">値の型。</typeparam>
    public class InstanceDictionaryDecorator<TKey, TValue> : DictionaryDecorator<TKey, TValue>
    {
        #region コンストラクタ

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="dictionary">ラップするコレクションのインスタンス。</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="dictionary"/> が <c>null</c> です。
        /// </exception>
        public InstanceDictionaryDecorator(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }

        #endregion

        /// <summary>
        /// 指定したキーに関連付けられた要素を取得・設定します。
        /// </summary>
        /// <param name="key">取得・設定する要素のキー。</param>
        /// <value>指定したキーに関連付けられた要素。</value>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="value"/> が <c>null</c>。
        /// </exception>
        public override TValue this[TKey key]
        {
            set
            {
                // Null is refused before delegating, so the wrapped dictionary never receives a
                // null value through this indexer.
                Ensure.Argument.NotNull(value);
                base[key] = value;
            }
        }

        /// <summary>
        /// ディクショナリにキーと値のペアを追加します。
        /// </summary>
        /// <param name="key">追加する要素のキー。</param>
        /// <param name="value">追加する要素の値。</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="value"/> が <c>null</c>。
        /// </exception>
        public override void Add(TKey key, TValue value)
        {
            // Only values are checked here; what happens with a null key is left to the wrapped
            // dictionary.
            Ensure.Argument.NotNull(value);
            base.Add(key, value);
        }
    }
}
