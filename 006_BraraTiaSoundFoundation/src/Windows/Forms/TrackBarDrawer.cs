/*
 * Paints a TrackBarCtrl from the layout held in a TrackBarInfo, in layers where each later one
 * covers the earlier. The order is background, a 4 pixel track groove, the shaded range band with
 * its two end triangles, the thumb, graduation ticks, markers, a pushed thumb at the drag position
 * and finally the focus rectangle. Positions come from the info object and from the owner's
 * GetPositionRect and ValidRect, so this class only turns them into drawing calls.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// TackBarコントロールの描画情報
    /// </summary>
    public class TrackBarDrawer : OperatableControllerDrawer
    {
        /// <summary>
        /// オーナーコントローラ
        /// </summary>
        protected TrackBarCtrl OwnerController
        {
            // Casts the base owner to TrackBarCtrl; an owner of another type throws
            // InvalidCastException here.
            get
            {
                return (TrackBarCtrl)(object)base.OwnerController;
            }
        }

        /// <summary>
        /// オーナーコントローラを描画します。
        /// </summary>
        /// <param name="gc">グラフィック情報</param>
        /// <param name="clientRectangle">描画範囲</param>
        /// <param name="information">描画情報</param>
        /// <param name="enabled">有効/無効</param>
        protected internal override void Draw(Graphics gc, Rectangle clientRectangle, object information, bool enabled)
        {
            // Anything that is not a TrackBarInfo, including null, leaves the area unpainted.
            TrackBarInfo info = information as TrackBarInfo;
            if (info == null)
            {
                return;
            }
            Pen linePen;
            SolidBrush lineBrush;

            linePen = new Pen(SystemColors.ControlDarkDark);
            lineBrush = new SolidBrush(SystemColors.ControlDarkDark);

            // The whole client area, used both for the background and for the focus rectangle.
            Rectangle backRect = clientRectangle;

            // 目盛り情報
            Rectangle positionRect = OwnerController.GetPositionRect(info.Position);

            // トラックバー描画
            gc.FillRectangle(new SolidBrush(OwnerController.BackColor), backRect);

            // トラック描画
            Rectangle track = OwnerController.ValidRect;
            // Centres the 4 pixel groove on the thumb's middle. A thumb at Y 10 with height 20 has
            // its middle at 20, so the groove spans 18 to 22; its width comes from ValidRect.
            track.Y = positionRect.Y + positionRect.Height / 2 - 2;
            track.Height = 4;
            ControlPaint.DrawBorder(gc, track, SystemColors.Control, ButtonBorderStyle.Inset);

            // RangeMarkerを優先的に描画
            if (OwnerController.RangeMarkerVisible && info.RangeMarker != null)
            {
                Rectangle rangeMarkerBeginRect = info.RangeMarker.BeginRectangle;
                Rectangle rangeMarkerEndRect = info.RangeMarker.EndRectangle;

                // A translucent ControlDark at alpha 64, so the groove beneath stays visible.
                Color rangeMarkerColor = Color.FromArgb(64, SystemColors.ControlDark.R, SystemColors.ControlDark.G, SystemColors.ControlDark.B);

                // The band reaches from the left edge of the begin marker to the right edge of the
                // end marker, over the full height of the control.
                gc.FillRectangle(new SolidBrush(rangeMarkerColor), rangeMarkerBeginRect.Left, clientRectangle.Top, rangeMarkerEndRect.Right - rangeMarkerBeginRect.Left, clientRectangle.Height);

                SolidBrush rangeMarkerBrush = new SolidBrush(SystemColors.ControlDarkDark);

                Point[] beginRangeMarkerPoints = new Point[3];

                // Begin triangle: a right triangle with its corner at the top left, a vertical
                // side down the left edge and a top side across to the right edge.
                beginRangeMarkerPoints[0].X = rangeMarkerBeginRect.Left;
                beginRangeMarkerPoints[0].Y = rangeMarkerBeginRect.Y;
                beginRangeMarkerPoints[1].X = rangeMarkerBeginRect.Left;
                beginRangeMarkerPoints[1].Y = rangeMarkerBeginRect.Y + rangeMarkerBeginRect.Height;
                beginRangeMarkerPoints[2].X = rangeMarkerBeginRect.Right;
                beginRangeMarkerPoints[2].Y = rangeMarkerBeginRect.Y;

                gc.FillPolygon(rangeMarkerBrush, beginRangeMarkerPoints);

                Point[] endRangeMarkerPoints = new Point[3];

                // The end triangle is the mirror image, with its corner at the top right.
                endRangeMarkerPoints[0].X = rangeMarkerEndRect.Right;
                endRangeMarkerPoints[0].Y = rangeMarkerEndRect.Y;
                endRangeMarkerPoints[1].X = rangeMarkerEndRect.Right;
                endRangeMarkerPoints[1].Y = rangeMarkerEndRect.Y + rangeMarkerBeginRect.Height;
                endRangeMarkerPoints[2].X = rangeMarkerEndRect.Left;
                endRangeMarkerPoints[2].Y = rangeMarkerEndRect.Y;

                gc.FillPolygon(rangeMarkerBrush, endRangeMarkerPoints);
            }

            // つまみ描画
            if (enabled)
            {
                // A disabled control shows no thumb.
                ControlPaint.DrawButton(gc, positionRect, ButtonState.Normal);
            }

            // メモリ描画
            if (info.Graduations != null)
            {
                // Each tick is a vertical line at its x position, running from GraduationY to 3
                // pixels short of GraduationHeight: with Y 30 and height 10 it spans 30 to 37.
                int gy = info.GraduationY;
                int gheight = info.GraduationHeight;

                GraduationInfo[] gInfos = info.Graduations;

                for (int i = 0; i < gInfos.Length; i++)
                {
                    GraduationInfo gInfo = gInfos[i];

                    gc.DrawLine(linePen, gInfo.Position, gy, gInfo.Position, gy + gheight - 3);
                }
            }

            // マーカー描画
            if (info.Markers != null)
            {
                int y = info.MarkerY;
                int height = info.MarkerHeight;

                TrackBarMarker[] markers = info.Markers;

                for (int i = 0; i < markers.Length; i++)
                {
                    TrackBarMarker tMarker = markers[i];

                    // Interface values compared with == are compared by reference, so only the
                    // exact object held in FocusedMarker counts as focused.
                    bool focused = (info.FocusedMarker != null) && (tMarker.Marker == info.FocusedMarker);
                    // Markers are playable unless the range is shown and their value lies outside
                    // it. The bounds count as inside, so with a range of 10 to 20 a value of 20 is
                    // playable and 21 is not.
                    bool playable = true;
                    if (OwnerController.RangeMarkerVisible)
                    {
                        playable = OwnerController.RangeBeginMarkerValue <= tMarker.Marker.Value &&
                                   tMarker.Marker.Value <= OwnerController.RangeEndMarkerValue;
                    }
                    // Each marker draws itself into the rectangle worked out for it.
                    tMarker.Marker.Draw(gc, tMarker.Rectangle, new TrackBarMakerDrawInfo(focused, playable));
                }
            }

            // ドラッグマーカーの場所を描画
            if (info.EnableDragMarker)
            {
                // While dragging, a second thumb drawn pressed marks the drag position, on top of
                // the normal thumb drawn earlier.
                positionRect = OwnerController.GetPositionRect(info.DragMarkerPosition);
                ControlPaint.DrawButton(gc, positionRect, ButtonState.Pushed);
            }

            // フォーカスを表す枠を描画
            if (OwnerController.Focused)
            {
                // Outlines the whole client area when the control has focus.
                ControlPaint.DrawFocusRectangle(gc, backRect);
            }
        }
    }
}
