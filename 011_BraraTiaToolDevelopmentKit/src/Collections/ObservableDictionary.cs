namespace BraraTia.ToolDevelopmentKit.Collections
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// コレクションへの変更に通知するディクショナリを表します。
    /// </summary>
    /// <typeparam name="TKey">キーの型</typeparam>
    /// <typeparam name="TValue">ディクショナリ内の値の型</typeparam>
    public class ObservableDictionary<TKey, TValue> : DictionaryDecorator<TKey, TValue>
    {
        /// <summary>
        /// このクラスの新しいインスタンスを初期化します。
        /// </summary>
        public ObservableDictionary()
            : base(new ObservableDictionaryBase<TKey, TValue>())
        {
        }

        /// <summary>
        /// このクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="dictionaryBase">
        /// このクラスの派生クラスなどの
        /// <see cref="ObservableDictionaryBase{TKey, TValue}"/>
        /// のインスタンス
        /// </param>
        public ObservableDictionary(ObservableDictionaryBase<TKey, TValue> dictionaryBase)
            : base(dictionaryBase)
        {
        }

        /// <summary>
        /// <see cref="IEnumerable"/>
        /// から要素をコピーした新しいインスタンスを作成します。
        /// </summary>
        /// <param name="source">
        /// 要素のコピー元
        /// </param>
        public ObservableDictionary(IEnumerable<KeyValuePair<TKey, TValue>> source)
            : this()
        {
            // Each pair goes through Add, so duplicate keys in the source are handled as that Add
            // handles them.
            foreach (var sourceElement in source)
            {
                this.Add(sourceElement.Key, sourceElement.Value);
            }
        }
    }
}
