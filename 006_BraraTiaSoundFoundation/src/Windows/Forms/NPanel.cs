/*
 * Gives a panel an optional self-drawn one-pixel border in place of the native one. With
 * CustomizeFrame on and a border style other than None, UpdateFrame turns the native border off
 * and raises every Padding side to at least 1. OnPaint then draws the border on the client
 * rectangle after the background and Paint handlers, and raises PaintFrame. The requested style is
 * always kept in borderStyle, so it can be given back to the native border when customizing is
 * turned off. The background is painted in OnPaint rather than OnPaintBackground, and resizes
 * invalidate the one-pixel edges of the old and new client areas.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// ウィンドウ フレームをカスタマイズ可能なパネルを表します。
    /// </summary>
    public class NPanel : Panel
    {
        /// <summary>
        /// While false, the panel acts as a plain Panel and BorderStyle passes straight through to
        /// the native border.
        /// </summary>
        private bool customizeFrame = false;
        /// <summary>
        /// The requested border style, stored on every set whether or not the frame is customized;
        /// it defaults to None, so turning CustomizeFrame on without a style changes nothing.
        /// </summary>
        private System.Windows.Forms.BorderStyle borderStyle;
        private Color borderColor = SystemColors.ControlDark;
        private PaintEventHandler paintFrame = null;

        /// <summary>
        /// <see cref="NPanel"/>を初期化します。
        /// </summary>
        public NPanel()
        {
            this.DoubleBuffered = false;
        }

        /// <summary>
        /// ウィンドウフレームをカスタマイズするかを示す値を取得または設定します。
        /// </summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("ウィンドウフレームをカスタマイズします。")]
        public bool CustomizeFrame
        {
            get { return customizeFrame; }
            set
            {
                // Turning customizing off gives the stored style back to the native border;
                // turning it on lets UpdateFrame hide the native border and reserve padding.
                // Padding raised earlier is not lowered again.
                customizeFrame = value;
                if (!value)
                {
                    base.BorderStyle = borderStyle;
                }
                UpdateFrame();
            }
        }
        /// <summary>
        /// 境界線の色を取得または設定します。
        /// </summary>
        [DefaultValue(typeof(Color), "ControlDark")]
        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("境界線の色を取得または設定します。")]
        public Color BorderColor
        {
            get { return borderColor; }
            // Only stored; the new colour shows at the next repaint of the frame.
            set { borderColor = value; }
        }
        /// <summary>
        /// 境界線の種類を取得または設定します。
        /// </summary>
        [DefaultValue(BorderStyle.None)]
        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("境界線の種類を取得または設定します。")]
        public new BorderStyle BorderStyle
        {
            get
            {
                // While customizing, base.BorderStyle is forced to None, so the stored value is
                // reported instead.
                if (!customizeFrame)
                {
                    return base.BorderStyle;
                }
                return borderStyle;
            }
            set
            {
                borderStyle = value;
                if (!customizeFrame)
                {

                    base.BorderStyle = value;
                    return;
                }

                // When customizing, the native border is not set; UpdateFrame adjusts the padding
                // and keeps the native border off.
                UpdateFrame();
            }
        }

        /// <summary>
        /// インスタンスが倍精度でバッファリングされているかを、示す値を取得または設定します。
        /// </summary>
        [DefaultValue(false)]
        protected override bool DoubleBuffered
        {
            get
            {
                return base.DoubleBuffered;
            }
            set
            {
                base.DoubleBuffered = value;
            }
        }

        /// <summary>
        /// ウィンドウフレームを描画するときに発生します。
        /// </summary>
        public event PaintEventHandler PaintFrame
        {
            add { lock (this) paintFrame += value; }
            remove { lock (this) paintFrame -= value; }
        }

        /// <summary>
        /// <see cref="PaintFrame"/>イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="PaintEventArgs"/>。</param>
        protected virtual void OnPaintFrame(PaintEventArgs e)
        {
            // The built-in frame is drawn before handlers run, so PaintFrame handlers draw on top
            // of it.
            DrawFrame(e);
            if (this.paintFrame != null)
            {
                this.paintFrame(this, e);
            }
        }
        /// <summary>
        /// <see cref="Control.Paint"/>イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="PaintEventArgs"/>。</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is filled here because OnPaintBackground is left empty; the frame is
            // drawn last, over anything Paint handlers drew.
            FillBackground(e);
            base.OnPaint(e);
            if (!customizeFrame)
            {
                return;
            }
            OnPaintFrame(e);
        }
        /// <summary>
        /// コントロールの背景を描画します。
        /// </summary>
        /// <param name="e"><see cref="PaintEventArgs"/>。</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        /// <summary>
        /// <see cref="Control.PaddingChanged"/>イベントを発生させます。
        /// </summary>
        /// <param name="e"><see cref="EventArgs"/>。</param>
        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            // Padding changes re-run UpdateFrame, so no side can drop below 1 while the frame is
            // customized; the Padding assignment in UpdateFrame brings control back here once, and
            // that pass computes the same value.
            UpdateFrame();
        }

        /// <summary>
        /// コントロールのサイズと位置を設定します。
        /// </summary>
        /// <param name="x">コントロールの新しい左辺位置。</param>
        /// <param name="y">コントロールの新しい上辺位置。</param>
        /// <param name="width">コントロールの新しい幅。</param>
        /// <param name="height">コントロールの新しい高さ</param>
        /// <param name="specified">
        /// xプロパティ、yプロパティ、widthプロパティ、heightプロパティに対して指定された境界値。
        /// </param>
        protected override void SetBoundsCore(int x, int y, int width,
            int height, BoundsSpecified specified)
        {
            // The client rectangle is captured before the bounds change so that its old edges can
            // be invalidated too.
            Rectangle oldClientRectangle = this.ClientRectangle;
            base.SetBoundsCore(x, y, width, height, specified);
            // Without a window handle nothing has been painted yet, so there is nothing to
            // invalidate.
            if (!this.IsHandleCreated)
            {
                
                return;
            }
            // Invalidating both sets of edges gets the old frame line repainted away and the new
            // one drawn at the new edges.
            InvalidateFrame(oldClientRectangle);
            InvalidateFrame(this.ClientRectangle);
        }

        private void InvalidateFrame(Rectangle bounds)
        {
            // Four one-pixel strips: top, bottom, left and right. Example: bounds (0,0,100,50)
            // invalidate (0,0,100,1), (0,49,100,1), (0,0,1,50) and (99,0,1,50).
            this.Invalidate(new Rectangle(
                bounds.Left, bounds.Top, bounds.Width, 1));
            this.Invalidate(new Rectangle(
                bounds.Left, bounds.Bottom - 1, bounds.Width, 1));

            this.Invalidate(new Rectangle(
                bounds.Left, bounds.Top, 1, bounds.Height));
            this.Invalidate(new Rectangle(
                bounds.Right - 1, bounds.Top, 1, bounds.Height));
        }

        private void UpdateFrame()
        {
            if (!this.customizeFrame)
            {
                
                return;
            }

            // Uses the property, which returns the stored style while customizing; with None,
            // neither the padding nor the native border is changed.
            if (BorderStyle == BorderStyle.None)
            {
                return;
            }

            Padding framePadding = this.Padding;

            // Each side is raised to 1 so child controls leave the one-pixel frame on the client
            // edge free. Example: Padding (0,3,0,0) becomes (1,3,1,1); sides already 1 or more are
            // kept.
            if (1 > framePadding.Left)
            {
                framePadding.Left = 1;
            }
            if (1 > framePadding.Right)
            {
                framePadding.Right = 1;
            }

            if (1 > framePadding.Top)
            {
                framePadding.Top = 1;
            }
            if (1 > framePadding.Bottom)
            {
                framePadding.Bottom = 1;
            }

            // The native border is turned off so only the self-drawn line appears.
            base.BorderStyle = BorderStyle.None;
            this.Padding = framePadding;

        }

        private void DrawFrame(PaintEventArgs e)
        {
            // FixedSingle and Fixed3D both draw the same solid one-pixel line in BorderColor; None
            // draws nothing.
            switch (borderStyle)
            {
                default:
                    break;

                case BorderStyle.FixedSingle:
                case BorderStyle.Fixed3D:
                    // Drawn on the edge pixels of the client rectangle, which the padding from
                    // UpdateFrame keeps clear of child controls.
                    ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle,
                        borderColor, ButtonBorderStyle.Solid);
                    break;
            }
        }

        private void FillBackground(PaintEventArgs e)
        {
            // A fully transparent BackColor fills nothing, and because OnPaintBackground is empty,
            // no background is painted at all.
            if (this.BackColor.A == 0x00)
            {
                
                return;
            }
            // Only the clip rectangle of this paint is filled, so a partial repaint fills just the
            // invalidated area.
            e.Graphics.FillRectangle(new SolidBrush(this.BackColor), e.ClipRectangle);
        }
    }
}
