namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// フレーム更新時の動作を表すデリゲートです。
    /// </summary>
    /// <param name="startFrame">開始フレームです。</param>
    /// <param name="endFrame">終端フレームです。</param>
    /// <param name="inputTime">入力された時間です。</param>
    /// <param name="userData">ユーザーデータです。</param>
    /// <returns>更新後のフレームです。</returns>
    public delegate float AnimationPlayPolicy(float startFrame, float endFrame, float inputTime, object userData);
}
