using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// ディクショナリを読み取り専用化するためのデコレータです。
    /// </summary>
    /// <typeparam name="TKey">ディクショナリ要素のキー</typeparam>
    /// <typeparam name="TValue">ディクショナリ要素の値</typeparam>
    /// <remarks>
    /// ディクショナリの値の書き換えは可能です。<br />
    /// 書き換えた場合には、元のディクショナリの値も書き換わります。
    /// </remarks>
    public class ReadOnlyDictionaryDecorator<TKey, TValue> : DictionaryDecorator<TKey, TValue>
    {
        /// <summary>
        /// ディクショナリを読み取り専用化するデコレータの<br />
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="dictionary">装飾する対象のディクショナリ</param>
        public ReadOnlyDictionaryDecorator(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }


        /// <summary>
        /// 読み取り専用であるかどうかを示す値を取得します。
        /// </summary>
        public override bool IsReadOnly
        {
            // Writes are blocked only through the overridden members below; the wrapped dictionary
            // can still be changed directly by whoever holds it.
            get { return true; }
        }


        /// <summary>
        /// 指定したインデックスの要素を取得または設定します。
        /// </summary>
        public override TValue this[TKey key]
        {
            // Only the setter is overridden, so reads still go to the base decorator's getter.
            set { throw new InvalidOperationException("ReadOnlyDictionaryDecorator.Indexer[]"); }
        }


        /// <summary>
        /// ディクショナリに、指定したキーおよび値の要素を追加します。
        /// </summary>
        /// <param name="key">追加する要素のキー</param>
        /// <param name="value">追加する要素の値</param>
        public override void Add(TKey key, TValue value)
        {
            // Each mutator throws InvalidOperationException rather than NotSupportedException;
            // callers that catch the latter will not catch these.
            throw new InvalidOperationException("ReadOnlyDictionaryDecorator.Add");
        }

        /// <summary>
        /// ディクショナリから、すべての要素を削除します。
        /// </summary>
        public override void Clear()
        {
            throw new InvalidOperationException("ReadOnlyDictionaryDecorator.Clear");
        }

        /// <summary>
        /// ディクショナリから、指定したキーを持つ要素を削除します。
        /// </summary>
        /// <param name="key">使用するキー</param>
        /// <returns>
        /// キーが見つかりあり、要素が削除された場合は true。<br />
        /// 指定したキーがディクショナリ内に見つからない場合は false。
        /// </returns>
        public override bool Remove(TKey key)
        {
            throw new InvalidOperationException("ReadOnlyDictionaryDecorator.Remove");
        }
    }
}
