using System;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation
{
    /// <summary>
    /// フレーム値に対する変更処理を行うためのインターフェイス。
    /// </summary>
    public interface IFrameChanger : ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// 指定されたフレーム値に対して、変更処理を行う
        /// </summary>
        /// <param name="frame">変換対象のフレーム値</param>
        /// <returns>変換後のフレーム値</returns>
        float Change(float frame);
    }
}
