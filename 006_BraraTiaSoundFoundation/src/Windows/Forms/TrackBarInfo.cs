/*
 * Plain data holders that TrackBarDrawer reads to paint a track bar; -1 marks a coordinate not yet
 * set.
 */
using System.Drawing;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// <see cref="TrackBarDrawer" />の描画情報
    /// </summary>
    internal class TrackBarInfo
    {
        /// <summary>
        /// When true, the drawer adds a pushed thumb at DragMarkerPosition.
        /// </summary>
        public bool EnableDragMarker;

        public int Position = -1;
        public int DragMarkerPosition = -1;

        public int TrackBarY;

        public int ThumbY = -1;
        public int ThumbHeight = -1;

        public int GraduationY = -1;
        public int GraduationHeight = -1;

        /// <summary>
        /// Null skips the tick layer; the same holds for Markers.
        /// </summary>
        public GraduationInfo[] Graduations;

        public int MarkerY = -1;
        public int MarkerHeight = -1;
        public TrackBarMarker[] Markers;
        /// <summary>
        /// Matched by reference against each marker to flag the focused one.
        /// </summary>
        public ITrackBarMarker FocusedMarker;

        /// <summary>
        /// If this is null, or RangeMarkerVisible is false on the control, no range band is drawn.
        /// </summary>
        public TrackBarRangeMarker RangeMarker;
    }

    /// <summary>
    /// 目盛りの情報
    /// </summary>
    internal class GraduationInfo
    {
        public int Position;
    }

    /// <summary>
    /// マーカーの情報
    /// </summary>
    internal class TrackBarMarker
    {
        public Rectangle Rectangle;
        public ITrackBarMarker Marker;
    }

    /// <summary>
    /// RangeMarkerの情報
    /// </summary>
    internal class TrackBarRangeMarker
    {
        public Rectangle BeginRectangle;
        public Rectangle EndRectangle;
    }
}
