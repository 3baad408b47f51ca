using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// アニメーションフレームの制御を行うインターフェースです。
    /// </summary>
    public interface IAnimationFrameController : ISettable, INotifyPropertyChanged
    {
        /// <summary>
        /// アニメーション更新時に使用される時間を取得または設定します。
        /// </summary>
        IAnimationFrame Time { get; set; }

        /// <summary>
        /// アニメーションフレームの開始フレームを取得または設定します。
        /// </summary>
        float StartFrame { get; set; }

        /// <summary>
        /// アニメーションフレームの終端フレームを取得または設定します。
        /// </summary>
        float EndFrame { get; set; }

        /// <summary>
        /// アニメーションフレームを設定するステップを取得または設定します。
        /// </summary>
        float StepFrame { get; set; }

        /// <summary>
        /// フレーム更新時の動作を取得または設定します。
        /// </summary>
        AnimationPlayPolicy PlayPolicy { get; set; }

        /// <summary>
        /// アニメーションフレームを更新します。
        /// </summary>
        void UpdateFrame();

        /// <summary>
        /// アニメーションフレームを指定したステップ更新します。
        /// </summary>
        /// <param name="step">
        /// 更新するステップです。
        /// この値が負になる場合は、StartFrame へのシフトとして処理します。
        /// </param>
        void UpdateFrame(float step);
    }
}
