namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// BlendContext 内の各メンバーに対して行う処理を表すデリゲートです。
    /// </summary>
    /// <param name="menberIndex">メンバーのインデックスです。</param>
    public delegate void BlendContextForeachMemberOperation(int menberIndex);
}
