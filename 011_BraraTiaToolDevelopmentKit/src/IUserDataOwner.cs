using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// <see cref="IMetaData"/> を格納するプロパティである、
    /// UserData を保持することを表すインターフェースです。
    /// </summary>
    public interface IUserDataOwner : INotifyPropertyChanged, ICloneable, ISettable
    {
        /// <summary>
        /// UserData を設定または取得します。
        /// </summary>
        IList<IMetaData> UserData { get; set; }
    }
}
