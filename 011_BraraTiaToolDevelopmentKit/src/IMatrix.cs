using System;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// 行列を表すインターフェースです。
    /// </summary>
    public interface IMatrix : ICloneable, INotifyPropertyChanged, ISettable
    {
        /// <summary>
        /// 行列の行数を取得します。
        /// </summary>
        int RowCount { get; }

        /// <summary>
        /// 行列の列数を取得します。
        /// </summary>
        int ColumnCount { get; }

        /// <summary>
        /// 行列の行を取得します。
        /// </summary>
        IVector[] Rows { get; }

        /// <summary>
        /// 行列の列を取得します。
        /// </summary>
        IVector[] Columns { get; }

        /// <summary>
        /// 指定した行、列に該当する値を取得または設定します。
        /// </summary>
        /// <param name="row"> 値を取得または設定する要素の 0 から始まる行番号 </param>
        /// <param name="column"> 値を取得または設定する要素の 0 から始まる列番号 </param>
        /// <returns> 指定した位置の値 </returns>
        float this[int row, int column] { get; set; }

        /// <summary>
        /// ゼロ行列を設定します。
        /// </summary>
        void SetZero();

        /// <summary>
        /// 単位行列を設定します。
        /// </summary>
        void SetIdentity();

        /// <summary>
        /// 行列の値を配列に変換します。
        /// </summary>
        /// <returns> 行列の要素を持つ配列 </returns>
        float[] ToArray();
    }
}
