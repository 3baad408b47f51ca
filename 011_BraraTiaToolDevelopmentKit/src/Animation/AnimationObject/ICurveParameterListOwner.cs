using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// ICurveParameter を保持する ICurveParameterListOwner インターフェースです
    /// </summary>
    public interface ICurveParameterListOwner
    {
        /// <summary>
        /// CurveParameter 参照リストを取得します。
        /// </summary>
        IEnumerable<ICurveParameter> CurveParameters { get; }
    }
}
