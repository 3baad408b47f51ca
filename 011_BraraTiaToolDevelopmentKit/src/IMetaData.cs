using System;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Key になる文字列で識別し、BraraTia で使用する情報を格納した <see cref="IMetaData"/> インターフェースです。
    /// </summary>
    public interface IMetaData : ICloneable, ISettable, INotifyPropertyChanged
    {
        /// <summary>
        /// Key <see cref="String"/> を取得または設定します。
        /// </summary>
        string Key { get; set; }
    }
}
