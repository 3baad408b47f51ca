using System;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// <see cref="ITrackBarMarker" />のイベントのデータを提供します。
    /// </summary>
    public class TrackBarMarkerEventArgs : EventArgs
    {
        private ITrackBarMarker marker;

        /// <summary>
        /// <see cref="TrackBarMarkerEventArgs" />クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TrackBarMarkerEventArgs(ITrackBarMarker marker)
        {
            // The marker is stored as given. Null is not rejected, and Marker then returns null.
            this.marker = marker;
        }

        /// <summary>
        /// マーカー
        /// </summary>
        public ITrackBarMarker Marker
        {
            get
            {
                return marker;
            }
        }
    }
}
