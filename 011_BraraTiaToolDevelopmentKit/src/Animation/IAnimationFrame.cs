using System;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation
{
    /// <summary>
    /// アニメーションの時間を扱うインターフェースです。
    /// </summary>
    public interface IAnimationFrame : ICloneable, INotifyPropertyChanged, ISettable
    {
        /// <summary>
        /// アニメーションフレームを取得または設定します。
        /// </summary>
        float Frame
        {
            // Setting Frame does not shift LastFrame by itself; use Set or ResetFrame to keep
            // Delta and IsOrder meaningful.
            get;
            set;
        }

        /// <summary>
        /// 前回のアニメーションフレームを取得または設定します。
        /// </summary>
        float LastFrame
        {
            // Delta is the difference of Frame and LastFrame, for example 12.5 and 10 give 2.5.
            // IsOrder is true only when Frame is greater, so an unchanged frame gives false.
            get;
            set;
        }

        /// <summary>
        /// Frame と LastFrame の差を取得します。
        /// </summary>
        float Delta { get; }

        /// <summary>
        /// Frame が LastFrame より大きいかを取得します。
        /// </summary>
        bool IsOrder { get; }

        /// <summary>
        /// 指定された <see cref="animationFrame"/> でフレームに設定します。
        /// </summary>
        /// <param name="animationFrame"> アニメーションフレームインスタンスです。 </param>
        void Set(IAnimationFrame animationFrame);

        /// <summary>
        /// 指定された <see cref="frame"/> と <see cref="lastFrame"/> でアニメーションフレームを初期化します。
        /// </summary>
        /// <param name="frame"> フレームです。 </param>
        /// <param name="lastFrame"> 前回フレームです。 </param>
        void Set(float frame, float lastFrame);

        /// <summary>
        /// 指定した <see cref="frame"/> でアニメーションフレームを初期化します。
        /// </summary>
        /// <param name="frame"> アニメーションフレーム </param>
        void SetFrame(float frame);

        /// <summary>
        /// 指定した <see cref="frame"/> と Frame でアニメーションフレームを初期化します。
        /// </summary>
        /// <param name="frame"> 前回アニメーションフレーム </param>
        void ResetFrame(float frame);
    }
}
