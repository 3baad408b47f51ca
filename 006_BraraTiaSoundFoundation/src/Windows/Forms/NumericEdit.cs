/*
 * Builds a numeric editor from an up-down box plus either a docked track bar or a button that
 * opens a pop-up FloatingTrackBar. The up-down control is the source of truth for Value, Minimum,
 * Maximum, Increment and DecimalPlaces. SmallChange, LargeChange, TickFrequency and TickStyle live
 * in fields because only the bars use them. Every setter pushes its value to each child that
 * exists, and to the pop-up only while one is open. The children are tied together through their
 * ValueSynchronized objects, and ValueChanged events surface through this control's own
 * ValueSynchronizable. Layout is deferred until OnLoad sets the initialized flag; after that,
 * mode, width, tick style and size changes re-run LayoutControl.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class NumericEdit : NUserControl, IValueSynchronizable
    {
        public NumericEdit()
        {
            // Created before InitializeComponent, which wires _upDown.ValueChanged to
            // _upDown_ValueChanged, so that handler always has an object to dispatch through.
            _value_synchronized = new ValueSynchronizable(this);

            InitializeComponent();

            // Registers the up-down and the track bar with each other's synchronizer in both
            // directions; the pop-up bar joins the same links later in ShowFloatingBar.
            _upDown.ValueSynchronized += _trackBar;
            _trackBar.ValueSynchronized += _upDown;
        }

        [DefaultValue(true)]
        [Category("Appearance")]
        public NumericEditMode EditMode
        {
            get
            {
                return _edit_mode;
            }
            set
            {
                // Assigning the current mode does nothing, which avoids a needless re-layout.
                if (value == _edit_mode) return;

                _edit_mode = value;

                LayoutControl();
            }
        }

        [Category("Appearance")]
        [DefaultValue(typeof(HorizontalAlignment), "Center")]
        public HorizontalAlignment FloatingBarAlign
        {
            get
            {
                // Read only when the pop-up opens in ShowFloatingBar, so changing it does not move
                // a bar that is already showing.
                return _floating_bar_align;
            }
            set
            {
                _floating_bar_align = value;
            }
        }

        [DefaultValue(100)]
        public int UpDownEditWidth
        {
            get
            {
                return _updown_width;
            }
            set
            {
                // Only the up-down width is fixed; LayoutControl gives the track bar whatever
                // width remains to its right.
                if (value == _updown_width) return;

                _updown_width = value;

                LayoutControl();
            }
        }

        [Category("Behavior")]
        public virtual decimal Value
        {
            get
            {
                // The up-down holds the value; the track bar and pop-up receive copies.
                return _upDown.Value;
            }
            set
            {
                _upDown.Value = value;
                _trackBar.Value = value;

                // _floating_bar is null whenever no pop-up is open, so values set meanwhile reach
                // it through ShowFloatingBar, which copies them in when it next opens.
                if (null != _floating_bar)
                {
                    _floating_bar.Value = value;
                }
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("Behavior")]
        public virtual decimal Maximum
        {
            get
            {
                // Each range setter hands the new value to every child in turn, with no check here
                // that Minimum stays at or below Maximum.
                return _upDown.Maximum;
            }
            set
            {
                _upDown.Maximum = value;
                _trackBar.Maximum = value;

                if (null != _floating_bar)
                {
                    _floating_bar.Maximum = value;
                }
            }
        }

        [Category("Behavior")]
        [RefreshProperties(RefreshProperties.All)]
        public virtual decimal Minimum
        {
            get
            {
                return _upDown.Minimum;
            }
            set
            {
                _upDown.Minimum = value;
                _trackBar.Minimum = value;

                if (null != _floating_bar)
                {
                    _floating_bar.Minimum = value;
                }
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [Category("Behavior")]
        public virtual decimal Increment
        {
            get
            {
                return _upDown.Increment;
            }
            set
            {
                _upDown.Increment = value;
                _trackBar.Increment = value;

                if (null != _floating_bar)
                {
                    _floating_bar.Increment = value;
                }
            }
        }

        [Category("Behavior")]
        [DefaultValue(1)]
        [RefreshProperties(RefreshProperties.All)]
        public virtual decimal SmallChange
        {
            get
            {
                // Kept in a field rather than read from a child, so ShowFloatingBar can seed a new
                // pop-up with it.
                return _small_change;
            }
            set
            {
                if (value == _small_change) return;

                _small_change = value;
                _trackBar.SmallChange = value;

                if (null != _floating_bar)
                {
                    _floating_bar.SmallChange = value;
                }
           }
        }

        [DefaultValue(5)]
        [Category("Behavior")]
        [RefreshProperties(RefreshProperties.All)]
        public virtual decimal LargeChange
        {
            get
            {
                return _large_change;
            }
            set
            {
                if (value == _large_change) return;

                _large_change = value;
                _trackBar.LargeChange = value;

                if (null != _floating_bar)
                {
                    _floating_bar.LargeChange = value;
                }
            }
        }

        [DefaultValue(0)]
        [Category("Behavior")]
        [RefreshProperties(RefreshProperties.All)]
        public virtual int DecimalPlaces
        {
            get
            {
                return _upDown.DecimalPlaces;
            }
            set
            {
                _upDown.DecimalPlaces = value;
                _trackBar.DecimalPlaces = value;

                if (null != _floating_bar)
                {
                    _floating_bar.DecimalPlaces = value;
                }
            }
        }

        [DefaultValue(false)]
        [Category("Behavior")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool ThousandsSeparator
        {
            get
            {
                return _upDown.ThousandsSeparator;
            }
            set
            {
                // Only the up-down and the pop-up get this setting; the docked track bar does not.
                _upDown.ThousandsSeparator = value;

                if (null != _floating_bar)
                {
                    _floating_bar.ThousandsSeparator = value;
                }
            }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Appearance")]
        [DefaultValue(5)]
        public virtual decimal TickFrequency
        {
            get
            {
                return _tick_frequency;
            }
            set
            {
                if (value == _tick_frequency) return;

                _tick_frequency = value;
                _trackBar.TickFrequency = value;

                if (null != _floating_bar)
                {
                    _floating_bar.TickFrequency = value;
                }
            }
        }

        [Category("Appearance")]
        public TickStyle TickStyle
        {
            get
            {
                return _tick_style;
            }
            set
            {
                // Re-layout is needed because a new tick style can change the track bar's
                // VisibleHeight, which LayoutControl uses to size it.
                if (value == _tick_style) return;

                _tick_style = value;
                _trackBar.TickStyle = value;

                if (null != _floating_bar)
                {
                    _floating_bar.TickStyle = value;
                }

                LayoutControl();
            }
        }

        [Browsable(false)]
        public ValueSynchronizable ValueSynchronized
        {
            // Subscriptions made through ValueChanged go to whichever object this holds at that
            // moment, so replacing it leaves earlier handlers on the old object.
            get { return _value_synchronized; }
            set { _value_synchronized = value; }
        }

        TextBox TextBox
        {
            get
            {
                // The up-down's first child control, or null if that child is not a TextBox.
                return _upDown.Controls[0] as TextBox;
            }
        }


        bool Initialized
        {
            get { return _initialized; }
        }

        public override Size MinimumSize
        {
            get
            {
                Size min_size = base.MinimumSize;

                // The minimum width reaches the right edge of the last visible-width child. For
                // example, with a 100-pixel up-down in UpDownOnly mode the width is _upDown.Right,
                // which is 100. In the bar modes it is the floating button's right edge, and
                // LayoutControl places that button at the same left as the track bar.
                switch (_edit_mode)
                {
                    case NumericEditMode.UpDownOnly: min_size.Width = _upDown.Right; break;
                    case NumericEditMode.TrackBar: min_size.Width = _floatingButton.Right; break;
                    case NumericEditMode.FloatingBar: min_size.Width = _floatingButton.Right; break;
                    default: min_size.Width = _upDown.Right; break;
                }

                return min_size;
            }
        }

        public override Color ForeColor
        {
            get
            {
                // Text colour is taken from, and applied to, the up-down only.
                return _upDown.ForeColor;
            }
            set
            {
                _upDown.ForeColor = value;
            }
        }

        public event ValueChangedEventHandler ValueChanged
        {
            add
            {
                _value_synchronized.ValueChanged += value;
            }
            remove
            {
                _value_synchronized.ValueChanged -= value;
            }
        }

        #region UI Events

        void _floatingBar_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Fires when the pop-up closes; dropping the reference here lets the next button click
            // open a fresh bar.
            HideFloatingBar();
        }

        void _floatingButton_MouseDown(object sender, MouseEventArgs e)
        {
            // Records whether a pop-up was open when the button was pressed, so the Click that
            // follows this press does not open a new one straight away.
            _mouse_dwon_on_down_arrow = null != _floating_bar;
        }

        void _floatingButton_Click(object sender, EventArgs e)
        {
            if (_mouse_dwon_on_down_arrow) return;

            ShowFloatingBar();
        }

        void _upDown_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Up-down changes are re-raised to subscribers of this control's ValueChanged.
            _value_synchronized.DispatchValueChangedEvent();
        }

        #endregion

        #region OverrideMethods

        protected override void OnLoad(EventArgs e)
        {
            // The flag must be set before LayoutControl, because LayoutControl returns at once
            // while it is false.
            this._initialized = true;

            this.LayoutControl();

            base.OnLoad(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            this.LayoutControl();
        }

        #endregion

        void LayoutControl()
        {
            // Before OnLoad, property setters only store their values; the first real layout
            // happens in OnLoad.
            if (!this.Initialized)
            {
                return;
            }

            this.SuspendLayout();

            NumericEditMode mode = _edit_mode;

            // The up-down is never hidden. A mode value outside these cases leaves the button's
            // and track bar's visibility as they are.
            switch (mode)
            {
                case NumericEditMode.UpDownOnly:

                    _floatingButton.Hide();
                    _trackBar.Hide();

                    break;

                case NumericEditMode.TrackBar:

                    _floatingButton.Hide();
                    _trackBar.Show();

                    break;

                case NumericEditMode.FloatingBar:

                    _floatingButton.Show();
                    _trackBar.Hide();

                    break;
            }

            _upDown.Size = new Size(_updown_width, _upDown.Height); ;
            
            // Vertically centres each child: with Height 30 and a 20-pixel up-down, y = (30 - 20)
            // / 2 = 5.
            _upDown.Location = new Point(0, (this.Height - _upDown.Height) / 2);
            // Both the button and the track bar start 3 pixels to the right of the up-down, since
            // only one of them is shown at a time.
            _floatingButton.Location = new Point(_upDown.Right + 3, (this.Height - _floatingButton.Height) / 2);
            _trackBar.Location = new Point(_upDown.Right + 3, (this.Height - _trackBar.Height) / 2);

            // The track bar stretches to the right edge, and its height is capped by both the
            // control and the bar's own VisibleHeight. For example, Height 23 with VisibleHeight
            // 30 gives 23.
            _trackBar.Size = new Size(this.Width - _trackBar.Left, Math.Min(this.Height, _trackBar.VisibleHeight));

            this.ResumeLayout();
        }

        void ShowFloatingBar()
        {
            // Only one pop-up exists at a time.
            if (null != _floating_bar) return;

            _floating_bar = new FloatingTrackBar();

            // A new bar is seeded from the up-down and the stored fields, because the setters
            // above skip the pop-up while it is null.
            _floating_bar.DecimalPlaces = _upDown.DecimalPlaces;
            _floating_bar.Increment = _upDown.Increment;
            _floating_bar.Maximum = _upDown.Maximum;
            _floating_bar.Minimum = _upDown.Minimum;
            _floating_bar.Value = _upDown.Value;
            _floating_bar.SmallChange = _small_change;
            _floating_bar.LargeChange = _large_change;
            _floating_bar.TickFrequency = _tick_frequency;
            _floating_bar.TickStyle = _tick_style;

            _floating_bar.FormClosed += new FormClosedEventHandler(_floatingBar_FormClosed);
            // Joins the pop-up to both children's synchronizers; HideFloatingBar removes exactly
            // these two links.
            _upDown.ValueSynchronized += _floating_bar;
            _trackBar.ValueSynchronized += _floating_bar;

            // The button bounds are converted to screen coordinates because the pop-up is a
            // top-level form.
            Rectangle bar_rect = _floatingButton.Parent.RectangleToScreen(_floatingButton.Bounds);

            switch (_floating_bar_align)
            {
                case HorizontalAlignment.Left:

                    _floating_bar.Location = new Point(
                        bar_rect.Left,
                        bar_rect.Bottom + 2);

                    break;

                case HorizontalAlignment.Center:

                    // Centres the bar under the button. For a button spanning screen x 100–120 and
                    // a 200-pixel bar, x = 120 - (20 + 200) / 2 = 10, so both centres sit at 110.
                    // Every alignment places the bar 2 pixels below the button.
                    _floating_bar.Location = new Point(
                        bar_rect.Right - (bar_rect.Width + _floating_bar.Width) / 2,
                        bar_rect.Bottom + 2);

                    break;

                case HorizontalAlignment.Right:

                    _floating_bar.Location = new Point(
                        bar_rect.Right - _floating_bar.Width,
                        bar_rect.Bottom + 2);

                    break;
            }

            // Shown owned by this control's form, and without a modal wait; the method returns
            // while the bar stays open.
            _floating_bar.Show(this.FindForm());
        }

        void HideFloatingBar()
        {
            // Safe to call when nothing is open; it only unlinks and forgets the bar and does not
            // close it, since it runs in response to FormClosed.
            if (null == _floating_bar) return;

            _upDown.ValueSynchronized -= _floating_bar;
            _trackBar.ValueSynchronized -= _floating_bar;
            _floating_bar = null;
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumericEdit));
            this._floatingButton = new System.Windows.Forms.Button();
            this._trackBar = new NTrackBar();
            this._upDown = new NNumericUpDown();
            System.Windows.Forms.ImageList buttonImages;
            buttonImages = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._trackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._upDown)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonImages
            // 
            buttonImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("buttonImages.ImageStream")));
            buttonImages.TransparentColor = System.Drawing.Color.Magenta;
            buttonImages.Images.SetKeyName(0, "BitmapIconTrackBar.bmp");
            // 
            // _floatingButton
            // 
            resources.ApplyResources(this._floatingButton, "_floatingButton");
            this._floatingButton.ImageList = buttonImages;
            this._floatingButton.Name = "_floatingButton";
            this._floatingButton.UseVisualStyleBackColor = true;
            this._floatingButton.Click += new System.EventHandler(this._floatingButton_Click);
            this._floatingButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this._floatingButton_MouseDown);
            // 
            // _trackBar
            // 
            this._trackBar.Increment = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._trackBar.LargeChange = new decimal(new int[] {
            5,
            0,
            0,
            0});
            resources.ApplyResources(this._trackBar, "_trackBar");
            this._trackBar.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._trackBar.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._trackBar.Name = "_trackBar";
            this._trackBar.ShowToolTip = false;
            this._trackBar.SmallChange = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._trackBar.TickFrequency = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this._trackBar.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // _upDown
            // 
            resources.ApplyResources(this._upDown, "_upDown");
            this._upDown.Name = "_upDown";
            this._upDown.ValueChanged += new ValueChangedEventHandler(this._upDown_ValueChanged);
            // 
            // _numericEdit
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._trackBar);
            this.Controls.Add(this._upDown);
            this.Controls.Add(this._floatingButton);
            this.MinimumSize = new System.Drawing.Size(0, 23);
            this.Name = "NumericEdit";
            ((System.ComponentModel.ISupportInitialize)(this._trackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._upDown)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button _floatingButton;
        private NNumericUpDown _upDown;
        private NTrackBar _trackBar;
        #endregion

        /// <summary>
        /// Non-null exactly while a pop-up is open; setters and ShowFloatingBar test it.
        /// </summary>
        FloatingTrackBar _floating_bar = null;
        ValueSynchronizable _value_synchronized = null;
        bool _mouse_dwon_on_down_arrow = false;
        bool _initialized = false;

        /// <summary>
        /// The numeric defaults below match the values InitializeComponent assigns to the track bar
        /// (SmallChange 1, LargeChange 5, TickFrequency 5).
        /// </summary>
        NumericEditMode _edit_mode = NumericEditMode.FloatingBar;
        HorizontalAlignment _floating_bar_align = HorizontalAlignment.Center;
        int _updown_width = 100;
        decimal _small_change = 1;
        decimal _large_change = 5;
        decimal _tick_frequency = 5;
        TickStyle _tick_style = TickStyle.BottomRight;
    }
}
