/*
 * Per-marker flags that TrackBarDrawer builds for each marker and passes to the marker's Draw,
 * fixed at construction.
 */
namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// <see cref="ITrackBarMarker" />の描画情報
    /// </summary>
    public class TrackBarMakerDrawInfo
    {
        /// <summary>
        /// The drawer sets this when the marker is the info's FocusedMarker.
        /// </summary>
        private bool focused;
        /// <summary>
        /// False only when the range is shown and the marker's value lies outside it.
        /// </summary>
        private bool playable;

        /// <summary>
        /// <see cref="TrackBarMakerDrawInfo" />クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TrackBarMakerDrawInfo(bool focused, bool playable)
        {
            this.focused = focused;
            this.playable = playable;
        }

        /// <summary>
        /// コントローラにフォーカスがあるか
        /// </summary>
        public bool Focused
        {
            get
            {
                return focused;
            }
        }

        /// <summary>
        /// RangePlayが可能か
        /// </summary>
        public bool Playable
        {
            get
            {
                return playable;
            }
        }
    }
}
