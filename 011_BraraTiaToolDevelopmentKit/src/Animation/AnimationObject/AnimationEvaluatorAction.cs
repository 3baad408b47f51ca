namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// アニメーション評価時に行う処理の種類です。
    /// </summary>
    public enum AnimationEvaluatorAction
    {
        /// <summary>
        /// Result that MarkEvaluation gives for each parameter during blending.
        /// </summary>
        Overwrite, //!< 上書きします。
        Accumulate, //!< 累積して加算します。
        Discard //!< 破棄します。
    }
}
