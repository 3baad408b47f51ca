using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// <see cref="IMetaData"/> を格納するプロパティである、
    /// EditData を保持することを表すインターフェースです。
    /// </summary>
    public interface IEditDataOwner
    {
        /// <summary>
        /// EditData を設定または取得します。
        /// </summary>
        IList<IMetaData> EditData { get; set; }
    }
}
