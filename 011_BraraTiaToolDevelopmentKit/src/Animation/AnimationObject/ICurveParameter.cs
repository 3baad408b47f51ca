using System;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// アニメーションカーブパラメータを提供するインターフェースです。
    /// </summary>
    public interface ICurveParameter : ICurveParameterElement, INotifyPropertyChanged
    {
        /// <summary>
        /// ターゲットに設定されている値を取得または設定します。
        /// </summary>
        object TargetValue { get; set; }

        /// <summary>
        /// オリジナルの値を取得します。
        /// </summary>
        object OriginalValue { get; }

        /// <summary>
        /// ターゲットプロパティの型を取得します。
        /// </summary>
        Type TargetType { get; }

        /// <summary>
        /// アニメーションデータを取得または設定します。
        /// </summary>
        Primitive.IPrimitiveAnimation Animation { get; set; }
    }
}
