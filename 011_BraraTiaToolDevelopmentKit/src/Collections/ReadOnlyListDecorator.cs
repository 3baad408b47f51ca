/*
 * Wraps a list through ListDecorator and reports it as read-only. The overrides here make the
 * indexer setter, Insert, RemoveAt and Clear throw InvalidOperationException, whatever their
 * arguments, so those calls leave the wrapped list unchanged. Reads are not overridden here.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// リストを読み取り専用化するためのデコレータです。
    /// </summary>
    /// <typeparam name="TItem">リスト要素の型</typeparam>
    /// <remarks>
    /// 要素の書き換えは可能です。<br />
    /// 書き換えた場合には、元のリストの要素も書き換わります。
    /// </remarks>
    public class ReadOnlyListDecorator<TItem> : ListDecorator<TItem>, IReadOnlyList<TItem>
    {
        /// <summary>
        /// リストを読み取り専用化するデコレータの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="list">装飾する対象のリスト</param>
        public ReadOnlyListDecorator(IList<TItem> list)
            : base(list)
        {
        }


        /// <summary>
        /// 読み取り専用であるかどうかを示す値を取得します。
        /// </summary>
        public override bool IsReadOnly
        {
            // Always true, whatever the wrapped list itself reports.
            get { return true; }
        }


        /// <summary>
        /// 指定したインデックスの要素を取得または設定します。
        /// </summary>
        public override TItem this[int index]
        {
            // Throws for any index, so no value reaches the wrapped list; the getter is inherited
            // from ListDecorator.
            set { throw new InvalidOperationException("ReadOnlyListDecorator.Indexer[]"); }
        }


        /// <summary>
        /// 指定した位置にリスト要素を挿入します。
        /// </summary>
        /// <param name="index">要素を挿入する位置を表す 0 から始まるインデックス。</param>
        /// <param name="item">挿入する要素。</param>
        public override void Insert(int index, TItem item)
        {
            // Throws before using index or item, so an out-of-range index also gets
            // InvalidOperationException.
            throw new InvalidOperationException("ReadOnlyListDecorator.Insert()");
        }

        /// <summary>
        /// 指定した位置のリスト要素を削除します。
        /// </summary>
        public override void RemoveAt(int index)
        {
            // Throws for any index without touching the wrapped list.
            throw new InvalidOperationException("ReadOnlyListDecorator.RemoveAt()");
        }

        /// <summary>
        /// リストを読み取り専用にするために、すべてのリスト要素を削除します。
        /// </summary>
        public override void Clear()
        {
            // Throws even when the wrapped list is already empty.
            throw new InvalidOperationException("ReadOnlyListDecorator.Clear()");
        }
    }
}
