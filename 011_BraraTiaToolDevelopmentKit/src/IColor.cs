using System;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// R, G, B, A の情報を持った色のインターフェースです。
    /// </summary>
    public interface IColor : ISettable, ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// R(赤) の色成分を格納します。
        /// </summary>
        float R
        {
            // R, G and B are read-only here; IRgbaColor adds setters, and IHsvaColor does the same
            // for H, S and V.
            get;
        }

        /// <summary>
        /// G(緑) の色成分を格納します。
        /// </summary>
        float G
        {
            get;
        }

        /// <summary>
        /// B(青) の色成分を格納します。
        /// </summary>
        float B
        {
            get;
        }

        /// <summary>
        /// A(アルファ) の色成分を格納します。
        /// </summary>
        float A { get; set; }

        /// <summary>
        /// H(色相) の色成分を格納します。
        /// </summary>
        float H
        {
            // Every color exposes both models; which pair is stored and which is derived is left
            // to the implementation.
            get;
        }

        /// <summary>
        /// S(彩度) の色成分を格納します。
        /// </summary>
        float S
        {
            get;
        }

        /// <summary>
        /// V(明度) の色成分を格納します。
        /// </summary>
        float V
        {
            get;
        }

        /// <summary>
        /// 指定された <see cref="IColor"/> で <see cref="IColor"/> の状態を上書きします。
        /// </summary>
        /// <param name="source"> <see cref="IColor"/> を設定するためのインスタンスです。 </param>
        void Set(IColor source);
    }
}
