/*
 * Draws the title bar of a docked pane: a caption, a minimize button whose arrow follows the dock
 * alignment, and an optional close button, both made from the nested NonFocusButton. Clicks on
 * either button are raised again from the title through CloseButtonMouseClick and
 * MinimizeButtonMouseClick, with the title as sender. The title hooks Enter and Leave on
 * TargetControl to track an activated flag. While that flag is set and a target is present, it
 * paints a vertical gradient background instead of the system control color. The caption rectangle
 * is recomputed on resize, when the title is shown, and whenever close-button visibility changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using BraraTia.SoundFoundation.Windows.Forms.Windowless;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class DockingFormContainerTitle : UserControl
    {
        /// <summary>
        /// Indices into _icons that match the key names set in InitializeComponent: 1 collapseUp, 2
        /// collapseDown, 3 collapseLeft, 4 collapseRight; index 0 is the close icon.
        /// </summary>
        private const int COLLAPSE_UP_IMAGE = 1;
        private const int COLLAPSE_DOWN_IMAGE = 2;
        private const int COLLAPSE_LEFT_IMAGE = 3;
        private const int COLLAPSE_RIGHT_IMAGE = 4;
        private string mCaption = string.Empty;
        private Control mTargetControl;
        private Pen mControlBorderTopPen;
        private Brush mActivatedBackBrush;
        /// <summary>
        /// Area the caption is drawn into, from x = 3 up to the minimize button's left edge; kept
        /// current by UpdateLayout.
        /// </summary>
        private Rectangle mCaptionRect = Rectangle.Empty;
        /// <summary>
        /// Requested close-button visibility, kept apart from the child's own Visible so it can be
        /// applied again each time the title is shown.
        /// </summary>
        private bool mCloseButtonVisible;
        /// <summary>
        /// Set by the target's Enter and cleared by its Leave; selects the gradient background in
        /// OnPaint.
        /// </summary>
        private bool mActivated;
        private DockingFormContainer.DockAlignment mAlignment = DockingFormContainer.DockAlignment.Left;
        private MouseEventHandler CloseButtonMouseClickEvent;
        private MouseEventHandler MinimizeButtonMouseClickEvent;
        private System.ComponentModel.IContainer components;
        private NonFocusButton _minimizeButton;
        private ImageList _icons;
        private NonFocusButton _closeButton;

        public DockingFormContainerTitle()
        {
            // InitializeComponent must run first: the next two calls use _minimizeButton and
            // MinimumSize, which it creates and sets.
            this.InitializeComponent();
            this.UpdateMinimizeButtonImage();
            this.OnSystemColorsChanged();

            // Keeps the title bar itself from taking focus when clicked.
            this.SetStyle(ControlStyles.Selectable, false);
        }

        public DockingFormContainer.DockAlignment Alignment
        {
            get { return this.mAlignment; }
            set
            {
                if (value == this.mAlignment)
                    return;
                this.mAlignment = value;

                // Only the arrow image changes; an alignment outside the four handled cases leaves
                // the previous image in place.
                this.UpdateMinimizeButtonImage();
            }
        }

        public string Text
        {
            get { return this.mCaption; }
            set
            {
                if (value == this.mCaption)
                    return;
                // A null caption is stored as an empty string, so OnPaint always has a string to
                // draw.
                this.mCaption = value ?? string.Empty;
                this.Invalidate();
            }
        }

        public Control TargetControl
        {
            get { return this.mTargetControl; }
            set
            {
                if (value == this.mTargetControl)
                    return;

                // The handlers are removed from the old target before the new one is hooked, so
                // only the current target drives mActivated; assigning null just unhooks.
                if (this.mTargetControl != null)
                {
                    this.mTargetControl.Enter -= new EventHandler(this.OnEnter);
                    this.mTargetControl.Leave -= new EventHandler(this.OnLeave);
                }
                this.mTargetControl = value;
                if (this.mTargetControl != null)
                {
                    this.mTargetControl.Enter += new EventHandler(OnEnter);
                    this.mTargetControl.Leave += new EventHandler(OnLeave);
                }
            }
        }

        public bool CloseButtonVisible
        {
            get { return this._closeButton.Visible; }
            set
            {
                if (value == this.mCloseButtonVisible)
                    return;

                this.mCloseButtonVisible = value;
                this.OnCloseButtonVisibleChanged();
            }
        }

        public event MouseEventHandler CloseButtonMouseClick
        {
            add { this.CloseButtonMouseClickEvent += value; }
            remove { this.CloseButtonMouseClickEvent -= value; }
        }

        public event MouseEventHandler MinimizeButtonMouseClick
        {
            add { this.MinimizeButtonMouseClickEvent += value; }
            remove { this.MinimizeButtonMouseClickEvent -= value; }
        }

        /// <summary>
        /// Chooses the background, then draws a one-pixel separator line and the caption on top of
        /// it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Brush backBrush;
            // The gradient is used only when a target exists and it holds focus; both other cases
            // use the plain system control color.
            if (this.TargetControl == null)
            {
                backBrush = SystemBrushes.Control;
            }
            else if (this.mActivated)
            {
                backBrush = this.mActivatedBackBrush;
            }
            else
            {
                backBrush = SystemBrushes.Control;
            }

            e.Graphics.FillRectangle(backBrush, this.ClientRectangle);
            // Bottom is exclusive, so Bottom - 1 is the last visible row of the client area.
            e.Graphics.DrawLine(this.mControlBorderTopPen, this.ClientRectangle.Left, this.ClientRectangle.Bottom - 1, this.ClientRectangle.Right, this.ClientRectangle.Bottom - 1);
            // The caption stays on one line, is centered vertically, is aligned to the left, and
            // is laid out within mCaptionRect so it ends at the minimize button.
            e.Graphics.DrawString(this.mCaption, this.Font, new SolidBrush(this.ForeColor), this.mCaptionRect, new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Near });
        }

        /// <summary>
        /// OnPaint fills the whole client rectangle itself, so the base background painting is
        /// skipped.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnSystemColorsChanged(EventArgs e)
        {
            base.OnSystemColorsChanged(e);
            // Rebuilds the border pen and the gradient brush from the current theme colors.
            this.OnSystemColorsChanged();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The buttons are anchored to the top right, so a resize moves them; the caption width
            // is recomputed from the minimize button's new Left.
            this.UpdateLayout();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Applies the stored close-button flag and recomputes the layout again every time the
            // title becomes visible.
            if (this.Visible == true)
            {
                this.OnCloseButtonVisibleChanged();
            }
        }

        private void OnEnter(object sender, EventArgs e)
        {
            this.mActivated = true;
            this.Invalidate();
        }

        private void OnLeave(object sender, EventArgs e)
        {
            this.mActivated = false;
            this.Invalidate();
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }

        private void OnDoubleClick(object sender, EventArgs e)
        {
            this.OnDoubleClick(new EventArgs());
        }

        /// <summary>
        /// Maps the click location from the sender's client coordinates through screen coordinates
        /// into this control's client coordinates before raising MouseClick here.
        /// </summary>
        private void OnMouseClick(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            Point abs = control.PointToScreen(e.Location);
            Point l = this.PointToClient(abs);
            this.OnMouseClick(new MouseEventArgs(e.Button, e.Clicks, l.X, l.Y, e.Delta));
        }

        private void OnMinimizeButtonMouseClick(object sender, MouseEventArgs e)
        {
            if (this.MinimizeButtonMouseClickEvent != null)
            {
                this.MinimizeButtonMouseClickEvent(this, e);
            }
        }

        private void OnCloseButtonMouseClick(object sender, MouseEventArgs e)
        {
            if (this.CloseButtonMouseClickEvent != null)
            {
                this.CloseButtonMouseClickEvent(this, e);
            }
        }

        private void OnSystemColorsChanged()
        {
            // Both colors are derived from NWColor.ThemeBorder and white; frontColor is derived
            // from backColor, so the two stay in the same hue.
            Color backColor = NWColor.Blend(NWColor.ThemeBorder, Color.White, 160);
            Color frontColor = NWColor.Blend(backColor, Color.White, 128);
            this.mControlBorderTopPen = new Pen(NWColor.ThemeBorder);

            // The gradient is defined over the MinimumSize area (20 x 20 after
            // InitializeComponent) and runs vertically from frontColor to backColor.
            this.mActivatedBackBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                new Rectangle(0, 0, this.MinimumSize.Width, this.MinimumSize.Height),
                frontColor, backColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
        }

        private void OnCloseButtonVisibleChanged()
        {
            this._closeButton.Visible = this.mCloseButtonVisible;
            if (mCloseButtonVisible == true)
            {
                // Puts the minimize button just left of the close button: with the designer
                // values, 41 - 3 - 16 = 22.
                this._minimizeButton.Left = this._closeButton.Left - this._minimizeButton.Margin.Right - this._minimizeButton.Width;
            }
            else
            {
                // With the close button hidden, the minimize button takes its slot, for example
                // Left = 41.
                this._minimizeButton.Left = this._closeButton.Left;
            }

            this.UpdateLayout();
        }

        private void UpdateLayout()
        {
            // The caption starts 3 pixels in and stops at the minimize button; with the minimize
            // button at 22, the width is 22 - 3 = 19.
            this.mCaptionRect = new Rectangle(3, 0, this._minimizeButton.Left - 3, this.Height);
        }

        private void UpdateMinimizeButtonImage()
        {
            switch (this.mAlignment)
            {
                case DockingFormContainer.DockAlignment.Bottom:
                    this._minimizeButton.ImageIndex = COLLAPSE_DOWN_IMAGE;
                    break;
                case DockingFormContainer.DockAlignment.Top:
                    this._minimizeButton.ImageIndex = COLLAPSE_UP_IMAGE;
                    break;
                case DockingFormContainer.DockAlignment.Left:
                    this._minimizeButton.ImageIndex = COLLAPSE_LEFT_IMAGE;
                    break;
                case DockingFormContainer.DockAlignment.Right:
                    this._minimizeButton.ImageIndex = COLLAPSE_RIGHT_IMAGE;
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockingFormContainerTitle));
            this._icons = new System.Windows.Forms.ImageList(this.components);
            this._closeButton = new DockingFormContainerTitle.NonFocusButton();
            this._minimizeButton = new DockingFormContainerTitle.NonFocusButton();
            this.SuspendLayout();
            // 
            // _icons
            // 
            this._icons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_icons.ImageStream")));
            this._icons.TransparentColor = System.Drawing.Color.Magenta;
            this._icons.Images.SetKeyName(0, "close.bmp");
            this._icons.Images.SetKeyName(1, "collapseUp.bmp");
            this._icons.Images.SetKeyName(2, "collapseDown.bmp");
            this._icons.Images.SetKeyName(3, "collapseLeft.bmp");
            this._icons.Images.SetKeyName(4, "collapseRight.bmp");
            // 
            // _closeButton
            // 
            this._closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._closeButton.BackColor = System.Drawing.Color.Transparent;
            this._closeButton.ImageIndex = 0;
            this._closeButton.ImageList = this._icons;
            this._closeButton.Location = new System.Drawing.Point(41, 2);
            this._closeButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._closeButton.Name = "_closeButton";
            this._closeButton.Size = new System.Drawing.Size(16, 16);
            this._closeButton.TabIndex = 1;
            this._closeButton.TabStop = false;
            this._closeButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnCloseButtonMouseClick);
            // 
            // _minimizeButton
            // 
            this._minimizeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._minimizeButton.BackColor = System.Drawing.Color.Transparent;
            this._minimizeButton.ImageIndex = 1;
            this._minimizeButton.ImageList = this._icons;
            this._minimizeButton.Location = new System.Drawing.Point(22, 2);
            this._minimizeButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._minimizeButton.Name = "_minimizeButton";
            this._minimizeButton.Size = new System.Drawing.Size(16, 16);
            this._minimizeButton.TabIndex = 1;
            this._minimizeButton.TabStop = false;
            this._minimizeButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnMinimizeButtonMouseClick);
            // 
            // DockingFormContainerTitle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._minimizeButton);
            this.MinimumSize = new System.Drawing.Size(20, 20);
            this.Name = "DockingFormContainerTitle";
            this.Size = new System.Drawing.Size(60, 20);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Small image button that never takes focus; it tracks a Normal, Hot or Selected state
        /// from mouse events and paints a highlight for the latter two.
        /// </summary>
        public class NonFocusButton : Control
        {
            private enum State : int
            {
                Normal,
                Hot,
                Selected,
                Disabled
            }

            private State mState = State.Normal;
            private Brush mBrush;
            private int mImageIndex = -1;
            private ImageList mImageList;

            public NonFocusButton()
            {
                this.SetStyle(ControlStyles.Selectable, false);
                this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
                this.SetStyle(ControlStyles.UserPaint, true);
            }

            public ImageList ImageList
            {
                get
                {
                    return this.mImageList;
                }
                set
                {
                    this.mImageList = value;
                }
            }

            [RefreshProperties(RefreshProperties.Repaint)]
            [TypeConverter(typeof(ImageIndexConverter))]
            [Editor("Design.ImageIndexEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
            public int ImageIndex
            {
                get
                {
                    return this.mImageIndex;
                }
                set
                {
                    this.mImageIndex = value;
                }
            }

            /// <summary>
            /// Returns null when there is no list, the index is negative, or the index is past the
            /// end, so OnPaint can simply skip drawing.
            /// </summary>
            protected Image Image
            {
                get
                {
                    if (this.mImageList == null)
                    {
                        return null;
                    }

                    if (this.mImageIndex < 0)
                    {
                        return null;
                    }

                    if (this.mImageList.Images.Count <= this.mImageIndex)
                    {
                        return null;
                    }

                    return this.mImageList.Images[this.mImageIndex];
                }
            }

            protected override void OnMouseEnter(EventArgs e)
            {
                base.OnMouseEnter(e);
                this.SetState(State.Hot);
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                this.SetState(State.Normal);
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);

                // State changes on move only while a press has captured the mouse; plain hovering
                // is handled by enter and leave.
                if (this.Capture == false)
                {
                    return;
                }
                // While the button is held down, dragging out shows Hot and dragging back in shows
                // Selected again.
                this.SetState(this.ClientRectangle.Contains(e.Location)
                    ? State.Selected : State.Hot);
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                // The mouse is captured for any button, but only a left press shows the pressed
                // look.
                this.Capture = true;

                if (MouseButtons.Left != e.Button)
                {
                    return;
                }
                this.SetState(State.Selected);
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                this.Capture = false;

                // On release the button shows Hot if the pointer is still over it, otherwise
                // Normal.
                this.SetState(this.ClientRectangle.Contains(e.Location)
                    ? State.Hot : State.Normal);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                if (this.mBrush == null)
                {
                    this.OnBackColorChanged();
                }

                Rectangle r = this.ClientRectangle;
                // Shrunk by one pixel so the DrawRectangle outline, which covers width + 1 pixels,
                // stays inside the control.
                r.Width -= 1;
                r.Height -= 1;

                State state = this.mState;

                // Normal and Disabled draw no fill, which leaves the transparent background
                // showing through.
                switch (state)
                {
                    case State.Hot:
                        e.Graphics.FillRectangle(new SolidBrush(ControlPaint.LightLight(ControlPaint.Light(SystemColors.Highlight))), r);
                        e.Graphics.DrawRectangle(SystemPens.Highlight, r);
                        break;
                    case State.Selected:
                        e.Graphics.FillRectangle(new SolidBrush(ControlPaint.LightLight(SystemColors.Highlight)), r);
                        e.Graphics.DrawRectangle(SystemPens.Highlight, r);
                        break;
                }

                if (this.Image != null)
                {
                    Rectangle imgRect = this.ClientRectangle;
                    // Centers the image; a 12-pixel image in a 16-pixel client gets an offset of
                    // (16 - 12) / 2 = 2.
                    imgRect.X += (imgRect.Width - this.Image.Size.Width) / 2;
                    imgRect.Y += (imgRect.Height - this.Image.Size.Height) / 2;
                    imgRect.Width = this.Image.Size.Width;
                    imgRect.Height = this.Image.Size.Height;
                    e.Graphics.DrawImage(this.Image, imgRect);
                }
            }

            protected override void OnBackColorChanged(EventArgs e)
            {
                base.OnBackColorChanged(e);
                this.OnBackColorChanged();
            }

            private void SetState(State state)
            {
                // Repaints only when the state actually changes, so repeated mouse moves cause no
                // redraws.
                if (this.mState == state)
                {
                    return;
                }

                this.mState = state;
                this.Invalidate();
            }

            private void OnBackColorChanged()
            {
                this.mBrush = new SolidBrush(this.BackColor);
            }
        }
    }

}
