/*
 * Stores three points of a mouse drag: where it started, the previous sample and the current
 * sample. From them it derives overall and per-step offsets and normalized rectangles. Start seeds
 * all three with one point, Drag shifts current into relay before taking the new point, and Clear
 * resets all to the origin. For example, Start (10,20), then Drag (15,30), then Drag (12,40)
 * leaves start (10,20), relay (15,30) and current (12,40).
 */
using System;
using System.Windows;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// グラフのマウスドラッグの状況を保持するクラスです。
    /// </summary>
    internal class GraphMouseDrag
    {
        #region Public Member

        /// <summary>
        /// 開始位置座標を設定 or 取得します。
        /// </summary>
        public Point StartPoint
        {
            get
            {
                return this.startPoint;
            }

            set
            {
                this.startPoint = value;
            }
        }

        /// <summary>
        /// 途中位置座標を設定 or 取得します。
        /// </summary>
        public Point RelayPoint
        {
            get
            {
                return this.relayPoint;
            }

            set
            {
                this.relayPoint = value;
            }
        }

        /// <summary>
        /// 現在位置座標を設定 or 取得します。
        /// </summary>
        public Point CurrentPoint
        {
            get
            {
                return this.currentPoint;
            }

            set
            {
                this.currentPoint = value;
            }
        }

        /// <summary>
        /// 矩形取得
        /// </summary>
        public GraphRectangle Rectangle
        {
            get
            {
                // Normalizes the box so the corner is the smaller coordinate and the extents are
                // non-negative whatever the drag direction. With start (10,20) and current (12,40)
                // the arguments are 10, 20, 2, 20.
                return new GraphRectangle(
                    (float)Math.Min(this.startPoint.X, this.currentPoint.X), (float)Math.Min(this.startPoint.Y, this.currentPoint.Y),
                    (float)Math.Abs(this.currentPoint.X - this.startPoint.X), (float)Math.Abs(this.currentPoint.Y - this.startPoint.Y));
            }
        }

        /// <summary>
        /// ドラッグ単位の矩形取得
        /// </summary>
        public GraphRectangle DeltaRectangle
        {
            get
            {
                // The same normalization between the previous and current samples. With relay
                // (15,30) and current (12,40) the arguments are 12, 30, 3, 10.
                return new GraphRectangle(
                    (float)Math.Min(this.relayPoint.X, this.currentPoint.X), (float)Math.Min(this.relayPoint.Y, this.currentPoint.Y),
                    (float)Math.Abs(this.currentPoint.X - this.relayPoint.X), (float)Math.Abs(this.currentPoint.Y - this.relayPoint.Y));
            }
        }

        /// <summary>
        /// サイズ取得
        /// </summary>
        public GraphVector2 Size
        {
            get
            {
                // Signed, unlike Rectangle, so it keeps direction. With start (10,20) and current
                // (12,40) it gives (2,20), and a leftward drag gives a negative X.
                return new GraphVector2((float)(this.currentPoint.X - this.startPoint.X), (float)(this.currentPoint.Y - this.startPoint.Y));
            }
        }

        /// <summary>
        /// サイズ取得
        /// </summary>
        public GraphVector2 DeltaSize
        {
            get
            {
                // The signed movement of the last step only. With relay (15,30) and current
                // (12,40) it gives (-3,10).
                return new GraphVector2((float)(this.currentPoint.X - this.relayPoint.X), (float)(this.currentPoint.Y - this.relayPoint.Y));
            }
        }

        /// <summary>
        /// ドラッグを開始する。
        /// ドラッグ開始座標を設定します。
        /// </summary>
        /// <param name="point">ドラッグ開始座標</param>
        public void Start(Point point)
        {
            this.startPoint = point;
            this.relayPoint = point;
            this.currentPoint = point;
        }

        /// <summary>
        /// ドラッグしている座標を設定します。
        /// </summary>
        /// <param name="point">現在座標</param>
        public void Drag(Point point)
        {
            // The order matters. Copying current into relay before overwriting it is what makes
            // relay the previous sample; reversing the two lines would make DeltaSize always zero.
            this.relayPoint = this.currentPoint;
            this.currentPoint = point;
        }

        /// <summary>
        /// ドラッグ情報をすべてクリアします。
        /// </summary>
        public void Clear()
        {
            // After Clear, every derived size and rectangle is zero at the origin, the same as a
            // fresh instance.
            this.startPoint = new Point(0, 0);
            this.relayPoint = new Point(0, 0);
            this.currentPoint = new Point(0, 0);
        }

        #endregion

        #region Private

        /// <summary>
        /// ドラッグ開始座標
        /// </summary>
        private Point startPoint = new Point(0, 0);

        /// <summary>
        /// 途中座標
        /// </summary>
        private Point relayPoint = new Point(0, 0);

        /// <summary>
        /// 現在座標
        /// </summary>
        private Point currentPoint = new Point(0, 0);

        #endregion
    }
}
