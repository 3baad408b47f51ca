/*
 * Implements a slider control on top of OperatableController that keeps a value range, tick,
 * marker and range-marker settings, turns them into a TrackBarInfo layout snapshot for the drawer,
 * and maps between values and pixel x positions. UpdateHeight splits the client height into equal
 * units, and RefreshInnerData builds the snapshot from them, so after any change of size or
 * section layout the two run in that order. Mouse and key handling lives in nested operator
 * classes; the control keeps one of each and switches CurrentOperator between an idle operator, a
 * thumb-drag operator, two range-marker drag operators and a read-only one. Drags raise
 * ValueChanging or RangeValueChanging on each move and ValueChanged or RangeValueChanged on
 * release, while keys, wheel and clicks beside the thumb raise ValueChanged directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// TrackBar コントローラです。
    /// </summary>
    public class TrackBarCtrl :
        OperatableController,
        System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// TrackBar のためのイベントハンドラです。
        /// </summary>
        /// <param name="sender">
        /// イベントのソース。
        /// </param>
        /// <param name="e">
        /// イベント データを格納している TrackBarEventArgs。
        /// </param>
        public delegate void ValueChangingEventHandler(Object sender, TrackBarEventArgs e);

        /// <summary>
        /// TrackBar のためのイベントハンドラです。
        /// </summary>
        /// <param name="sender">
        /// イベントのソース。
        /// </param>
        /// <param name="e">
        /// イベント データを格納している TrackBarEventArgs。
        /// </param>
        public delegate void ValueChangedEventHandler(Object sender, TrackBarEventArgs e);

        /// <summary>
        /// Marker のためのイベントハンドラです。
        /// </summary>
        /// <param name="sender">
        /// イベントのソース。
        /// </param>
        /// <param name="e">
        /// イベント データを格納している TrackBarMarkerEventArgs。
        /// </param>
        public delegate void MarkerEventHandler(Object sender, TrackBarMarkerEventArgs e);

        #region メンバ変数

        /// <summary>
        /// Drawer added in the constructor and returned by DefaultDrawer; it paints from the
        /// TrackBarInfo that GetDrawData returns.
        /// </summary>
        private SoundFoundation.Windows.Forms.TrackBarDrawer mDefaultDrawer = new SoundFoundation.Windows.Forms.TrackBarDrawer();

        private int mMaximum = 100;
        private int mMinimum = 0;
        private int mSmallChange = 1;
        private int mLargeChange = 5;
        /// <summary>
        /// Thumb width in pixels. GetPositionRect uses it as the thumb hit width, and ValidRect is
        /// inset by half of it on each side, so thumb centres stay that far from the control edges.
        /// </summary>
        private int mThumbSize = 32;
        /// <summary>
        /// Three unit heights, recomputed by UpdateHeight; the 0 here lasts only until the
        /// constructor calls UpdateHeight.
        /// </summary>
        private int mThumbHeight = 0;
        private TickStyle mTickStyle = TickStyle.BottomRight;
        private int mTickFrequency = 10;
        /// <summary>
        /// Height of the tick row, one unit from UpdateHeight; GetTrackBarRect also subtracts it
        /// from the rail height when ticks are at the bottom right.
        /// </summary>
        private int mTackHeight = 3;

        /// <summary>
        /// UpdateHeight does not change the marker width, so markers stay 8 pixels wide while their
        /// height follows the unit height.
        /// </summary>
        private int mMarkerWidth = 8;
        private int mMarkerHeight = 8;

        private bool mRangeMarkerVisible = true;
        /// <summary>
        /// The initial range 10..20 has begin below end, the order that SetRangeBeginMarkerValue
        /// and SetRangeEndMarkerValue maintain.
        /// </summary>
        private int mRangeBeginMarkerValue = 10;
        private int mRangeEndMarkerValue = 20;
        private int mRangeMarkerWidth = 8;
        private int mRangeMarkerHeight = 8;
        /// <summary>
        /// Vertical band above the rail reserved for range markers; UpdateHeight sets it to three
        /// units and RefreshInnerData moves the rail down by it.
        /// </summary>
        private int mRangeMarkerTrianglePadding = 8;

        /// <summary>
        /// Current value, returned by Value; SetValue writes it clamped to Minimum..Maximum.
        /// </summary>
        private int mPosition = 0;

        private bool mDefaultEnable = false;
        private int mDefaultValue = 0;

        private bool mEnableDirectPointing = false;

        private bool mDragMarkerEnable = false;
        /// <summary>
        /// Copied into every TrackBarInfo by RefreshInnerData; DragMarker and DragMarkerNone change
        /// them, and -1 means no position has been set yet.
        /// </summary>
        private int mDragMarkerPosition = -1;

        private bool mMarkerEnable = false;

        private bool mRangeMarkerEnable = false;

        /// <summary>
        /// Held by reference. RefreshInnerData wraps each entry with its rectangle for drawing, and
        /// CollisionToMarker reads the array directly for hit tests.
        /// </summary>
        private ITrackBarMarker[] mMarkers = null;

        /// <summary>
        /// One instance of each operator is built in the constructor and reused; switching only
        /// reassigns CurrentOperator and calls Initialize on it.
        /// </summary>
        protected ReadOnlyMouseOperator ReadOnlyOperator;
        protected ExchangeMouseOperator ExchangeOperator;
        protected MoveKeyMouseOperator MovePositionOperator;
        protected MoveRangeBeginMarkerOperator MoveRangeBeginMarkerMover;
        protected MoveRangeEndMarkerOperator MoveRangeEndMarkerMover;

        /// <summary>
        /// Layout snapshot replaced as a whole by RefreshInnerData. GetDrawData hands it to the
        /// drawer, Collision reads the thumb value from it and GetTrackBarRect reads the rail Y, so
        /// it must exist before the first hit test.
        /// </summary>
        private TrackBarInfo ctrlInfo;

        /// <summary>
        /// A single tooltip for the whole control; ShowToolTip and HideToolTip only change its
        /// text.
        /// </summary>
        private ToolTip mToolTip = new ToolTip();

        private bool mReadOnly = false;

        private System.ComponentModel.Container components = null;

        #endregion

        #region イベント定義

        // 値変更中に発生するイベントです。 
        public event ValueChangingEventHandler ValueChanging;

        // 値変更時に発生するイベントです。 
        public event ValueChangedEventHandler ValueChanged;

        // マーカ選択時に発生するイベントです。 
        public event MarkerEventHandler MarkerClicked;

        // 範囲マーカ値変更中に発生するイベントです。 
        public event EventHandler RangeValueChanging;

        // 範囲マーカ値変更時に発生するイベントです。 
        public event EventHandler RangeValueChanged;

        #endregion

        /// <summary>
        /// The order matters: operators exist before CurrentOperator is set, UpdateHeight runs
        /// before RefreshInnerData because the layout reads the heights it computes, and
        /// RefreshInnerData leaves ctrlInfo non-null for Collision.
        /// </summary>
        public TrackBarCtrl()
            : base()
        {
            // Windows フォーム デザイナでのデザインを許可します。 
            InitializeComponent();

            // 背景色はコントロール色です。 
            this.BackColor = SystemColors.Control;

            // 各変更・ドラッグ・マーカのオペレータを生成します。 
            this.ExchangeOperator = new ExchangeMouseOperator(this);
            this.MovePositionOperator = new MoveKeyMouseOperator(this);
            this.MoveRangeBeginMarkerMover = new MoveRangeBeginMarkerOperator(this);
            this.MoveRangeEndMarkerMover = new MoveRangeEndMarkerOperator(this);
            this.ReadOnlyOperator = new ReadOnlyMouseOperator(this);

            // 変更オペレータを現在のオペレータとして設定します。 
            this.CurrentOperator = this.ExchangeOperator;

            // ドラッグ・アンド・ドロップを有効化 
            this.AllowDrop = true;

            // 水平・垂直スクロールバーを非表示。 
            this.HorizontalScrollBar.Visible = false;
            this.VerticalScrollBar.Visible = false;

            // 本クラスの描画担当には、標準の描画クラスを設定します。 
            AddDrawer(DefaultDrawer);

            // ツールチップを有効化 
            mToolTip.Active = true;

            // 内部サイズとマーカ情報を更新します。 
            UpdateHeight();
            RefreshInnerData();
        }

        /// <summary>
        /// 読み取り専用かを取得または設定します。
        /// </summary>
        public bool ReadOnly
        {
            get { return mReadOnly; }
            set
            {
                // Setting false when already false does nothing, but setting true always reassigns
                // ReadOnlyOperator, even when the flag was already true. Turning it off hands
                // control to ExchangeOperator without calling Initialize on it.
                if( mReadOnly != value || value == true )
                {
                    mReadOnly = value;

                    if( value == false )
                    {
                        CurrentOperator = ExchangeOperator;
                    }
                    else
                    {
                        CurrentOperator = ReadOnlyOperator;
                    }
                }
            }
        }

        #region ISupportInitialize メンバ

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        #endregion

        /// <summary>
        /// Splits the height into units: three for the thumb, plus one for ticks, one for markers
        /// and three for range markers. Example: height 62 with ticks and range markers but no
        /// markers gives 3+1+3 = 7 units and (62-2)/7 = 8, so thumb height 24, tick height 8, range
        /// padding 24 and range markers 8 by 8. Callers follow it with RefreshInnerData so the
        /// layout picks up the new sizes.
        /// </summary>
        public void UpdateHeight()
        {
            // 現在保有している設定値から、各部の高さを調整します。 
            int control_height = 3;
            int mark_height = 0;

            // 目盛り、マーカ、範囲マーカの有無から、高さの分割数を算出します。 
            if( this.TickStyle != TickStyle.None )
            {
                control_height++;
            }

            if( this.mMarkerEnable == true )
            {
                control_height++;
            }

            if( this.mRangeMarkerEnable == true )
            {
                control_height += 3;
            }

            Rectangle client = this.ClientRectangleWithoutScrollBar;
            // Integer division drops the remainder, so leftover pixels stay unused; control_height
            // is at least 3, so the divisor is never zero.
            mark_height = ( client.Height - 2 ) / control_height;

            // つまみの高さは、単位高さの 3 倍です。 
            mThumbHeight = mark_height * 3;

            // 目盛の高さを決定します。 
            mTackHeight = mark_height;

            // マーカ高を決定します。 
            mMarkerHeight = mark_height;

            // 範囲マーカの領域高とサイズを決定します。 
            mRangeMarkerTrianglePadding = mark_height * 3;
            mRangeMarkerHeight = mark_height;
            mRangeMarkerWidth = mark_height;
        }

        /// <summary>
        /// TrackBarCtrl を描画するデフォルトの描画担当を取得します。
        /// </summary>
        public virtual OperatableControllerDrawer DefaultDrawer
        {
            get { return this.mDefaultDrawer; }
        }

        #region ToolTip 制御

        /// <summary>
        /// Returns early when the text is already set, so repeated moves over the same marker leave
        /// the tooltip untouched.
        /// </summary>
        protected void ShowToolTip(string text)
        {
            if( mToolTip.GetToolTip( this ) == text )
            {
                return;
            }

            mToolTip.SetToolTip( this, text );
        }

        /// <summary>
        /// Clears the text with null; OnMouseMove calls this on every move that is not over a
        /// marker.
        /// </summary>
        protected void HideToolTip()
        {
            mToolTip.SetToolTip( this, null );
        }

        #endregion

        #region 再描画要求処理

        /// <summary>
        /// Marks the hovered marker on the current snapshot and repaints. RefreshInnerData builds a
        /// new TrackBarInfo without copying FocusedMarker, so the mark lasts until the next rebuild
        /// or the next mouse move sets it again.
        /// </summary>
        private void m_ctrlInfo_HotMarkerChanged( ITrackBarMarker marker )
        {
            ctrlInfo.FocusedMarker = marker;
            this.Invalidate();
        }

        /// <summary>
        /// Rebuilds the whole snapshot from the current fields, swaps it into ctrlInfo and
        /// invalidates. Rows are placed upward from the bottom: marker row, then tick row above it,
        /// with the rail pushed down by the range padding. Example: height 62, marker height 8,
        /// tick height 8, padding 24 gives tmp 61, marker_y 53, graduation_y 45 and rail y 25.
        /// </summary>
        public void RefreshInnerData()
        {
            // トラックバーコントロールの情報。 
            TrackBarInfo info = null;
            Rectangle client = this.ClientRectangleWithoutScrollBar;
            int tmp = client.Height - 1;

            // TrackBar（レール）を描画する Y 座標。 
            int tracky = 1;

            // 目盛線 Y 座標。 
            int graduation_y = -1;

            // マーカの Y 座標。 
            int marker_y = -1;

            // 上端の Y 座標。 
            int top_y = 1;

            // Both branches lower the rail by the same range padding; they differ only in whether
            // a marker row sits below the tick row.
            if( this.mMarkerEnable == true )
            {
                if( this.mRangeMarkerEnable == true )
                {
                    // 範囲マーカの領域分、レールを下げます。 
                    tracky = top_y + this.mRangeMarkerTrianglePadding;
                }

                marker_y = tmp - this.mMarkerHeight;
                graduation_y = marker_y - this.mTackHeight;
            }
            else
            {
                if( this.mRangeMarkerEnable == true )
                {
                    // 範囲マーカの領域分、レールを下げます。 
                    tracky = top_y + this.mRangeMarkerTrianglePadding;
                }

                graduation_y = tmp - this.mTackHeight;
            }

            info = new TrackBarInfo();

            // つまみの位置。 
            info.Position = this.mPosition;
            info.EnableDragMarker = this.mDragMarkerEnable;
            info.DragMarkerPosition = this.mDragMarkerPosition;

            // Track Bar の y 座標。 
            info.TrackBarY = tracky;

            // つまみ Y 座標と高さ。 
            info.ThumbY = 0;
            info.ThumbHeight = this.mThumbHeight;

            // 目盛情報。 
            if( this.TickStyle != TickStyle.None )
            {
                GraduationInfo[] graduation_list = null;
                int graduation_count = 0;

                // One tick per TickFrequency step from Minimum. For 0..100 by 10 this gives 11
                // ticks at 0, 10, ..., 100; for 0..95 by 10 it gives 10, the last at 90, because
                // the division truncates. TickFrequency must be non-zero while ticks are shown.
                graduation_count = ( ( this.Maximum - this.Minimum ) / this.TickFrequency ) + 1;

                graduation_list = new GraduationInfo[graduation_count];

                int index = 0;

                while( index < graduation_count )
                {
                    graduation_list[index] = new GraduationInfo();
                    // Tick x positions come from LogicalToClientPosition, so they line up with
                    // thumb centres for the same values.
                    graduation_list[index].Position = this.LogicalToClientPosition( this.Minimum + ( index * this.TickFrequency ) );
                    index++;
                }

                info.Graduations = graduation_list;

                // 目盛線 Y 座標。 
                info.GraduationY = graduation_y;

                // 目盛線高さ。 
                info.GraduationHeight = this.mTackHeight;
            }

            // マーカ情報。 
            if( this.mMarkerEnable == true && this.Markers != null && this.Markers.Length > 0 )
            {
                int marker_count = this.Markers.Length;
                TrackBarMarker[] marker_list = new TrackBarMarker[marker_count];

                int marker_index = 0;
                while( marker_index < marker_count )
                {
                    marker_list[marker_index] = new TrackBarMarker();
                    marker_list[marker_index].Marker = this.Markers[marker_index];
                    // The same rectangle that CollisionToMarker recomputes for hit tests, so what
                    // is drawn and what is hit agree.
                    marker_list[marker_index].Rectangle = this.GetMarkerRect( this.Markers[marker_index] );
                    marker_index++;
                }

                info.Markers = marker_list;

                // Marker の y 座標と高さ。 
                info.MarkerY = marker_y;
                info.MarkerHeight = this.mMarkerHeight;
            }

            // 範囲マーカ情報。 
            if( this.mRangeMarkerEnable == true )
            {
                TrackBarRangeMarker rangemarker = null;
                rangemarker = new TrackBarRangeMarker();

                // Begin and End rectangles lie on opposite sides of their values; see
                // GetRangeMarkerRect.
                rangemarker.BeginRectangle = GetRangeMarkerRect( this.mRangeBeginMarkerValue, RangeMarkerType.Begin );
                rangemarker.EndRectangle = GetRangeMarkerRect( this.mRangeEndMarkerValue, RangeMarkerType.End );

                info.RangeMarker = rangemarker;
            }

            // ctrlInfo changes only here, after the new info is complete. The
            // LogicalToClientPosition calls above still read the previous snapshot's rail Y
            // through GetTrackBarRect, which affects only Y and not the x positions computed here.
            ctrlInfo = info;

            this.Invalidate();
        }

        /// <summary>
        /// Returns the snapshot last built by RefreshInnerData rather than building one.
        /// </summary>
        protected override object GetDrawData()
        {
            return ctrlInfo;
        }

        #endregion

        /// <summary>
        /// TrackBarCtrl で、目盛線を描画するスタイルを取得または設定します。
        /// </summary>
        public TickStyle TickStyle
        {
            get { return mTickStyle; }
            // Only stores the style; the tick row and unit heights change on the next UpdateHeight
            // and RefreshInnerData, for example on resize.
            set { mTickStyle = value; }
        }

        /// <summary>
        /// 目盛線の表示頻度を取得または設定します。
        /// </summary>
        public int TickFrequency
        {
            get { return mTickFrequency; }
            set
            {
                // Rebuilds at once, since tick count and positions depend on it; RefreshInnerData
                // divides by it whenever TickStyle is not None.
                mTickFrequency = value;
                RefreshInnerData();
            }
        }

        /// <summary>
        /// 制御チックの物理的な下限を取得または設定します。
        /// </summary>
        public int Minimum
        {
            get { return this.mMinimum; }
            set
            {
                // The current value is not re-clamped here and stays as it is until the next
                // SetValue. The pixel mapping divides by Maximum - Minimum, so the two must
                // differ.
                this.mMinimum = value;
                RefreshInnerData();
            }
        }

        /// <summary>
        /// 制御チックの物理的な上限を取得または設定します。
        /// </summary>
        public int Maximum
        {
            get { return this.mMaximum; }
            set
            {
                // Same as Minimum: rebuilds the layout but leaves the current value unclamped.
                this.mMaximum = value;
                RefreshInnerData();
            }
        }

        /// <summary>
        /// 制御チックの現在値を取得または設定します。
        /// </summary>
        public int Value
        {
            get { return this.mPosition; }
            set
            {
                // Clamps through SetValue and rebuilds, but raises neither ValueChanging nor
                // ValueChanged; those come only from the operator paths.
                SetValue( value );
                RefreshInnerData();
            }
        }

        /// <summary>
        /// Clamps to Minimum..Maximum: with 0..100, -5 becomes 0 and 130 becomes 100. If Minimum is
        /// above Maximum the second check wins and the value becomes Maximum. It neither rebuilds
        /// nor repaints, so callers follow with RefreshInnerData or Invalidate.
        /// </summary>
        protected void SetValue(int value)
        {
            if( value < this.Minimum )
            {
                value = this.Minimum;
            }

            if( value > this.Maximum )
            {
                value = this.Maximum;
            }

            this.mPosition = value;
        }

        /// <summary>
        /// つまみの大きさを取得または設定します。
        /// </summary>
        public int ThumbSize
        {
            get { return this.mThumbSize; }
            set
            {
                // Rebuilds only on a real change; a new width moves ValidRect and so every x
                // position.
                if( this.mThumbSize == value )
                {
                    return;
                }

                this.mThumbSize = value;
                RefreshInnerData();
            }
        }

        /// <summary>
        /// 小進め時の値の変化を取得または設定します。
        /// </summary>
        public int SmallChange
        {
            // Step for the arrow keys through SmallChangePosition; the mouse wheel steps by 1
            // instead.
            get { return this.mSmallChange; }
            set { this.mSmallChange = value; }
        }

        /// <summary>
        /// 大進め時の値の変化を取得または設定します。
        /// </summary>
        public int LargeChange
        {
            // Step for Page Up and Page Down and for clicks beside the thumb when FixValue falls
            // through to its last branch.
            get { return this.mLargeChange; }
            set { this.mLargeChange = value; }
        }

        /// <summary>
        /// デフォルト値を使用するかどうかを取得または設定します。
        /// </summary>
        public bool EnableDefaultValue
        {
            // With this on, a Ctrl+click beside the thumb sets DefaultValue instead of stepping;
            // see FixValue.
            get { return this.mDefaultEnable; }
            set { mDefaultEnable = value; }
        }

        /// <summary>
        /// デフォルト値を取得または設定します。
        /// </summary>
        public int DefaultValue
        {
            get { return this.mDefaultValue; }
            set { this.mDefaultValue = value; }
        }

        /// <summary>
        /// クリックで値を変更するかどうかを取得または設定します。
        /// </summary>
        public bool EnableDirectPointing
        {
            // When on, a click beside the thumb starts a drag from the click point instead of
            // stepping; FixValue checks it before any modifier key.
            get { return mEnableDirectPointing; }
            set
            {
                if( mEnableDirectPointing == value )
                {
                    return;
                }

                mEnableDirectPointing = value;
            }
        }

        /// <summary>
        /// マーカ部分を表示するかどうかを取得または設定します。
        /// </summary>
        public bool EnableMarker
        {
            // The marker row adds a unit, so heights are recomputed before the layout is rebuilt.
            get { return mMarkerEnable; }
            set
            {
                if( mMarkerEnable == value )
                {
                    return;
                }

                mMarkerEnable = value;
                UpdateHeight();
                RefreshInnerData();
            }
        }

        /// <summary>
        /// マーカ情報を取得または設定します。
        /// </summary>
        public ITrackBarMarker[] Markers
        {
            // Storing a new array does not rebuild the layout; marker rectangles are computed on
            // the next RefreshInnerData.
            get { return mMarkers; }
            set
            {
                mMarkers = value;
            }
        }

        /// <summary>
        /// 範囲マーカ部分を表示するかどうかを取得または設定します。
        /// </summary>
        public bool EnableRangeMarker
        {
            // Range markers add three units in UpdateHeight, so heights and then layout are
            // redone.
            get { return mRangeMarkerEnable; }
            set
            {
                if( mRangeMarkerEnable == value )
                {
                    return;
                }

                mRangeMarkerEnable = value;
                UpdateHeight();
                RefreshInnerData();
            }
        }

        /// <summary>
        /// 範囲マーカを表示するかどうかを取得または設定します。
        /// </summary>
        public bool RangeMarkerVisible
        {
            // Only repaints; it does not change the layout, but CollisionToRangeMarker ignores
            // range markers while it is false.
            get { return mRangeMarkerVisible; }
            set
            {
                if( mRangeMarkerVisible == value )
                {
                    return;
                }

                mRangeMarkerVisible = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 範囲マーカ（開始）の値を取得または設定します。
        /// </summary>
        public int RangeBeginMarkerValue
        {
            // Stores the value as given, without keeping it below the end value or inside
            // Minimum..Maximum, then rebuilds. SetRangeBeginMarkerValue keeps the order.
            get { return this.mRangeBeginMarkerValue; }
            set
            {
                mRangeBeginMarkerValue = value;

                RefreshInnerData();
            }
        }

        /// <summary>
        /// 範囲マーカ（終了）の値を取得または設定します。
        /// </summary>
        public int RangeEndMarkerValue
        {
            // Like RangeBeginMarkerValue: no ordering or range check, then rebuild.
            get { return this.mRangeEndMarkerValue; }
            set
            {
                this.mRangeEndMarkerValue = value;

                RefreshInnerData();
            }
        }

        /// <summary>
        /// 範囲マーカ（開始）の値を設定します。
        /// </summary>
        /// <param name="value"></param>
        public void SetRangeBeginMarkerValue(int value)
        {
            // Keeps begin strictly below end: with end 20, a request of 20 or 25 becomes 19. It
            // neither clamps to Minimum..Maximum nor rebuilds; the range drag operator rebuilds
            // after calling it.
            if( value >= this.mRangeEndMarkerValue )
            {
                value = this.mRangeEndMarkerValue - 1;
            }

            this.mRangeBeginMarkerValue = value;
        }

        /// <summary>
        /// 範囲マーカ（終了）の値を設定します。
        /// </summary>
        /// <param name="value"></param>
        public void SetRangeEndMarkerValue(int value)
        {
            // Keeps end strictly above begin: with begin 10, a request of 4 becomes 11; no
            // rebuild.
            if( value <= this.mRangeBeginMarkerValue )
            {
                value = this.mRangeBeginMarkerValue + 1;
            }

            this.mRangeEndMarkerValue = value;
        }

        #region 描画補助処理

        protected Rectangle GetTrackBarRect()
        {
            return this.GetTrackBarRect( this.ClientRectangle );
        }

        /// <summary>
        /// The rail's height is what remains after the tick row (BottomRight style only), the
        /// marker row and the range padding, floored at 0. Example: height 62, tick 8, padding 24,
        /// no markers: 60 - 9 - 24 = 27. Only rect's height is used; X and width come from
        /// ClientRectangle, and Y from the last snapshot's rail Y, or 0 before the first one.
        /// </summary>
        protected Rectangle GetTrackBarRect(Rectangle rect)
        {
            // 現在保有している設定値から、指定された Rectangle に制御描画の TrackBar 部分を表示する Rectangle を返却します。
            int height = rect.Height - 2;

            TickStyle style = this.TickStyle;

            if( style == TickStyle.BottomRight )
            {
                height -= this.mTackHeight + 1;
            }

            if( this.mMarkerEnable == true )
            {
                height -= this.mMarkerHeight;
            }

            if( this.mRangeMarkerEnable == true )
            {
                height -= this.mRangeMarkerTrianglePadding;
            }

            int y = 0;

            if( this.ctrlInfo != null )
            {
                y = this.ctrlInfo.TrackBarY;
            }

            if( height < 0 )
            {
                height = 0;
            }

            return new Rectangle( this.ClientRectangle.X, this.ClientRectangle.Y + y, this.ClientRectangle.Width, height );
        }

        /// <summary>
        /// Band where thumb centres can lie: inset half a thumb on each side and one pixel top and
        /// bottom. Example: width 150 and ThumbSize 32 give X 16 and width 118, so values map onto
        /// x 16 to 134.
        /// </summary>
        public Rectangle ValidRect
        {
            get
            {
                Rectangle client = this.GetTrackBarRect();

                int rail_len = this.ThumbSize;

                return new Rectangle( client.X + ( rail_len / 2 ), client.Y + 1, client.Width - rail_len, client.Height - 2 );
            }
        }

        public Rectangle GetPositionRect(int position)
        {
            return GetPositionRect( this.ClientRectangle, position );
        }

        /// <summary>
        /// Thumb-sized rectangle centred on the value's x, used by Collision as the thumb hit area.
        /// Example: value 50 maps to x 75, so a 32-wide thumb spans x 59 to 90.
        /// </summary>
        public Rectangle GetPositionRect(Rectangle rect, int position)
        {
            // 指定された値を表示するために必要な矩形リージョンを返却します。
            int sx = this.LogicalToClientPosition( position );
            int w = this.ThumbSize;

            rect = this.GetTrackBarRect( rect );

            return new Rectangle( sx - ( w / 2 ), rect.Y + 1, w, rect.Height - 1 );
        }

        #endregion

        /// <summary>
        /// Linear map: pixels per unit is ValidRect width divided by Maximum - Minimum, times the
        /// offset from Minimum, truncated, plus ValidRect.X. Example with 0..100, X 16 and width
        /// 118: 1.18 per unit, so 50 gives 59 + 16 = 75. Values outside the range map outside
        /// ValidRect, as the result is not clamped.
        /// </summary>
        public int LogicalToClientPosition(int position)
        {
            // 引数に与えられた値が、実際に描画される clintRectangle に対して、 X 位置を返却します。 
            // 戻り値の X 座標は、正規化された X 座標と同じです。 
            Rectangle rect = this.ValidRect;
            return (int)( ( (double)rect.Width / (double)( this.Maximum - this.Minimum ) ) * ( position - this.Minimum ) ) + rect.X;
        }

        /// <summary>
        /// Inverse of LogicalToClientPosition, rounding to the nearest value and clamping. Example
        /// with the same scale: x 75 gives (75 - 16 + 0.59) / 1.18 = 50.5, truncated to 50; x 0
        /// gives -13, clamped to 0.
        /// </summary>
        public int ClientToLogicalPosition(int x)
        {
            // 引数に与えられた x 座標が、コントロール領域上で、どの値に値するかを返却します。 
            Rectangle rect = this.ValidRect;
            int value = -1;
            double base_width = 0;

            // 整数の丸めを避けるため、double を使用して割り算を行います。 
            base_width = (double)rect.Width / (double)( this.Maximum - this.Minimum );
            // Adding half a unit before truncation rounds to the nearest value instead of always
            // down, so a pixel just left of a value's x still maps to it.
            value = (int)( (double)( x - rect.X + base_width / 2 ) / base_width );

            // 最小値を引いたから、足します。 
            value = value + this.Minimum;

            // Clicks in the inset margins or past the rail map to the nearest end.
            if( value < this.Minimum )
            {
                value = this.Minimum;
            }

            if( value > this.Maximum )
            {
                value = this.Maximum;
            }

            return value;
        }

        /// <summary>
        /// The four ChangeOperatorTo methods share this pattern. Initialize is called through
        /// CurrentOperator, so the assignment must come first or the old operator would be
        /// initialized.
        /// </summary>
        protected internal void ChangeOperatorToExchange(Point beginPoint)
        {
            // 操作オブジェクトを作り直す。 
            this.CurrentOperator = this.ExchangeOperator;
            this.CurrentOperator.Initialize( beginPoint );
        }

        /// <summary>
        /// Entered for thumb drags and, with EnableDirectPointing, for clicks beside the thumb.
        /// </summary>
        protected internal void ChangeOperatorToMovePosition(Point beginPoint)
        {
            // 操作オブジェクトを作り直す。 
            this.CurrentOperator = this.MovePositionOperator;
            this.CurrentOperator.Initialize( beginPoint );
        }

        /// <summary>
        /// Entered from ExchangeMouseOperator once a grabbed begin marker has moved more than one
        /// pixel.
        /// </summary>
        protected internal void ChangeOperatorToMoveRangeBeginMarker(Point beginPoint)
        {
            // 操作オブジェクトを作り直す。 
            this.CurrentOperator = this.MoveRangeBeginMarkerMover;
            this.CurrentOperator.Initialize( beginPoint );
        }

        /// <summary>
        /// Entered from ExchangeMouseOperator once a grabbed end marker has moved more than one
        /// pixel.
        /// </summary>
        protected internal void ChangeOperatorToMoveRangeEndMarker(Point beginPoint)
        {
            // 操作オブジェクトを作り直す。 
            this.CurrentOperator = this.MoveRangeEndMarkerMover;
            this.CurrentOperator.Initialize( beginPoint );
        }

        #region あたり判定

        /// <summary>
        /// Tests in order: thumb rectangle, empty space left or right of it within the thumb's
        /// rows, markers, then range markers; the first match wins, so the thumb takes a point it
        /// shares with a marker. It reads ctrlInfo, so RefreshInnerData must have run. A point that
        /// hits nothing leaves type None with Position -1.
        /// </summary>
        protected virtual CollisionResult Collision(int mx, int my)
        {
            // 現在の TrackBarCtrl.TrackBarInfo 情報と、マウスカーソルの位置から、マウスカーソルがどの部分（つまみ、余白、Marker）にあるか判定します。 
            CollisionResult result = new CollisionResult();

            // つまみ判定。 
            int pos = -1;
            pos = this.ctrlInfo.Position;

            Rectangle rect = this.GetPositionRect( pos );

            if( rect.Contains( mx, my ) == true )
            {
                result.HitToThumb( pos );
                return result;
            }

            // つまみと同じ高さにある余白の判定。 
            if( my >= rect.Top && my < rect.Bottom )
            {
                if( mx < rect.Left )
                {
                    result.HitToNearSpace( pos );
                    return result;
                }

                if( mx > rect.Right )
                {
                    result.HitToFarSpace( pos );
                    return result;
                }
            }

            // Marker 判定。 
            if( this.mMarkerEnable == true && this.Markers != null )
            {
                // A marker hit returns at once; the range-marker test's return value is not needed
                // afterwards because the result object carries the type.
                if( this.CollisionToMarker( result, mx, my ) == true )
                {
                    return result;
                }
            }

            // 範囲マーカ判定。 
            if( this.mRangeMarkerEnable == true )
            {
                this.CollisionToRangeMarker( result, mx, my );
            }

            return result;
        }

        /// <summary>
        /// Rectangle centred on marker.Value, mMarkerWidth wide and one unit high, with its top at
        /// client height - 3 - marker height. Example: height 62 and marker height 8 give a top of
        /// 51, covering y 51 to 58.
        /// </summary>
        protected Rectangle GetMarkerRect(ITrackBarMarker marker)
        {
            // TrackBar の値に、TrackBar に表示されたマーカー位置の矩形リージョンを返却します。 
            Rectangle client = ClientRectangleWithoutScrollBar;
            int y = client.Height - 2 - this.mMarkerHeight;
            int sx = this.LogicalToClientPosition( marker.Value );

            return new Rectangle( sx - ( this.mMarkerWidth / 2 ), y - 1, this.mMarkerWidth, this.mMarkerHeight );
        }

        protected Rectangle GetRangeMarkerRect(int position)
        {
            return this.GetRangeMarkerRect( position, RangeMarkerType.Unknown );
        }

        /// <summary>
        /// Range marker rectangles sit at the top of the control (Y 0). Begin extends right from
        /// the value's x, End extends left and Unknown is centred. Example: x 40 and width 8 give
        /// Begin x 40 to 47, End 32 to 39 and Unknown 36 to 43, so begin and end at the same value
        /// do not overlap.
        /// </summary>
        protected Rectangle GetRangeMarkerRect(int position, RangeMarkerType type)
        {
            // TrackBar の値に、TrackBar に表示された Marker 位置の矩形リージョンを返却します。 
            int sx = this.LogicalToClientPosition( position );

            if( type == RangeMarkerType.Unknown )
            {
                return new Rectangle( sx - ( this.mRangeMarkerWidth / 2 ), 0, this.mRangeMarkerWidth, this.mRangeMarkerHeight );
            }

            if( type == RangeMarkerType.End )
            {
                return new Rectangle( sx - this.mRangeMarkerWidth, 0, this.mRangeMarkerWidth, this.mRangeMarkerHeight );
            }

            return new Rectangle( sx, 0, this.mRangeMarkerWidth, this.mRangeMarkerHeight );
        }

        // あたり判定の下請け。 
        protected bool CollisionToMarker(CollisionResult result, int mx, int my)
        {
            // 現在の TrackBarCtrl.TrackBarInfo 情報と、マウスカーソルの位置から、マウスカーソルがどの部分にあるか判定します。 
            // 右側の Marker を優先的に判定する。 
            ITrackBarMarker[] markers = this.Markers;
            int index = 0;
            Rectangle marker;

            // Markers must be non-null; Collision checks that before calling. The scan runs from
            // the last entry to the first, so a later entry wins where rectangles overlap, and
            // result is written only on a hit.
            index = markers.Length - 1;

            while( index >= 0 )
            {
                ITrackBarMarker elem = markers[index];

                marker = GetMarkerRect( elem );

                if( marker.Contains( mx, my ) == true )
                {
                    result.HitToMarker( elem );
                    return true;
                }

                index--;
            }

            return false;
        }

        protected bool CollisionToRangeMarker(CollisionResult result, int mx, int my)
        {
            // 現在の TrackBarCtrl.TrackBarInfo 情報と、マウスカーソルの位置から、マウスカーソルがどの部分にあるか判定します。 
            if( this.EnableRangeMarker == false )
            {
                return false;
            }

            if( this.RangeMarkerVisible == false )
            {
                return false;
            }

            // Begin is tested first, so it wins where the two rectangles overlap, which happens
            // when the values lie less than two marker widths apart in pixels.
            Rectangle mark_rect = this.GetRangeMarkerRect( this.mRangeBeginMarkerValue, RangeMarkerType.Begin );

            if( mark_rect.Contains( mx, my ) == true )
            {
                result.HitToRangeBeginMarker();
                return true;
            }

            mark_rect = this.GetRangeMarkerRect( this.mRangeEndMarkerValue, RangeMarkerType.End );

            if( mark_rect.Contains( mx, my ) == true )
            {
                result.HitToRangeEndMarker();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears only the flag; the last drag marker position is kept for the next DragMarker.
        /// Neither method rebuilds the snapshot.
        /// </summary>
        protected void DragMarkerNone()
        {
            this.mDragMarkerEnable = false;
        }

        /// <summary>
        /// The flag and position are copied into the next TrackBarInfo built by RefreshInnerData.
        /// </summary>
        protected void DragMarker(int position)
        {
            this.mDragMarkerEnable = true;
            this.mDragMarkerPosition = position;
        }

        #endregion

        #region イベントの実行およびキー処理

        /// <summary>
        /// Each raise helper invokes its event only when a handler is attached. The overloads
        /// without arguments pass TrackBarEventArgs from its parameterless constructor; the others
        /// pass the caller's args, such as those carrying modifier keys.
        /// </summary>
        protected void ExecuteEventValueChanging()
        {
            if( ValueChanging != null )
            {
                ValueChanging( this, new TrackBarEventArgs() );
            }
        }

        protected void ExecuteEventValueChanging(TrackBarEventArgs e)
        {
            if( ValueChanging != null )
            {
                ValueChanging( this, e );
            }
        }

        protected void ExecuteEventValueChanged()
        {
            if( ValueChanged != null )
            {
                ValueChanged( this, new TrackBarEventArgs() );
            }
        }

        protected void ExecuteEventValueChanged(TrackBarEventArgs e)
        {
            if( ValueChanged != null )
            {
                ValueChanged( this, e );
            }
        }

        /// <summary>
        /// Raised on a left press over a marker, with the hit marker in the args; the value is not
        /// changed.
        /// </summary>
        protected void ExecuteEventMarkerClicked(TrackBarMarkerEventArgs e)
        {
            if( MarkerClicked != null )
            {
                MarkerClicked( this, e );
            }
        }

        /// <summary>
        /// Range events carry an empty EventArgs; the new values are available from
        /// RangeBeginMarkerValue and RangeEndMarkerValue.
        /// </summary>
        protected void ExecuteEventRangeMarkerValueChanging()
        {
            if( RangeValueChanging != null )
            {
                RangeValueChanging( this, new EventArgs() );
            }
        }

        protected void ExecuteEventRangeMarkerValueChanged()
        {
            if( RangeValueChanged != null )
            {
                RangeValueChanged( this, new EventArgs() );
            }
        }

        /// <summary>
        /// Steps by direction times SmallChange, clamped: value 99, SmallChange 5 and direction 1
        /// give 104, clamped to 100. It always returns true and neither raises events nor rebuilds;
        /// the calling operator does both.
        /// </summary>
        protected bool SmallChangePosition(int direction)
        {
            SetValue( this.Value + ( direction * this.SmallChange ) );
            return true;
        }

        /// <summary>
        /// Same as SmallChangePosition with LargeChange: value 3, LargeChange 5 and direction -1
        /// give -2, clamped to 0.
        /// </summary>
        protected bool LargeChangePosition(int direction)
        {
            SetValue( this.Value + ( direction * this.LargeChange ) );
            return true;
        }

        /// <summary>
        /// Moves to an end without events or rebuild; the Home and End keys in
        /// ExchangeMouseOperator add both.
        /// </summary>
        public void MinimumPosition()
        {
            SetValue( this.Minimum );
        }

        public void MaximumPosition()
        {
            SetValue( this.Maximum );
        }

        #endregion

        #region Windows イベント

        /// <summary>
        /// Focus changes only invalidate; nothing in the snapshot changes.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter( e );
            this.Invalidate();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave( e );
            this.Invalidate();
        }

        /// <summary>
        /// The unit height depends on the client height, so each resize recomputes heights and then
        /// the layout, in that order.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize( e );
            UpdateHeight();
            RefreshInnerData();
        }

        #endregion

        /// <summary>
        /// TrackBarCtrl で使用されているすべてのリソースを解放します。
        /// </summary>
        /// <param name="disposing">
        /// マネージド リソースが破棄される場合 true。破棄されない場合、false。
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose; the base class is called either
            // way.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows フォーム デザイナ生成コード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // m_hScrollBar
            // 
            this.HorizontalScrollBar.Location = new System.Drawing.Point( 0, 77 );
            this.HorizontalScrollBar.Name = "HorizontalScrollBar";
            this.HorizontalScrollBar.Size = new System.Drawing.Size( 134, 16 );
            // 
            // vScrollBar
            // 
            this.VerticalScrollBar.Location = new System.Drawing.Point( 134, 0 );
            this.VerticalScrollBar.Name = "vScrollBar";
            this.VerticalScrollBar.Size = new System.Drawing.Size( 16, 77 );
            // 
            // TrackBarCtrl
            // 
            this.Name = "TrackBarCtrl";
            this.Size = new System.Drawing.Size( 150, 93 );
            this.ResumeLayout( false );
        }

        #endregion

        /// <summary>
        /// Base for all operators. OwnerController casts the generic controller back to
        /// TrackBarCtrl, as each operator is built by the TrackBarCtrl constructor. The Pressed
        /// properties read Control.ModifierKeys at the moment they are read, not the state stored
        /// with a mouse event.
        /// </summary>
        public class MouseOperator :
            OperatableControllerOperator
        {
            // 具象化された Controller を返します。 
            protected TrackBarCtrl OwnerController
            {
                get { return (TrackBarCtrl)this.OperatableController; }
            }

            public MouseOperator(OperatableController controller)
                : base( controller )
            {
            }

            protected Boolean PressedControl
            {
                get { return ( Control.ModifierKeys & Keys.Control ) != 0; }
            }

            protected Boolean PressedShift
            {
                get { return ( Control.ModifierKeys & Keys.Shift ) != 0; }
            }

            protected Boolean PressedAlt
            {
                get { return ( Control.ModifierKeys & Keys.Alt ) != 0; }
            }
        }

        /// <summary>
        /// Defines no handlers of its own; it is made current while ReadOnly is true.
        /// </summary>
        public class ReadOnlyMouseOperator :
            MouseOperator
        {
            public ReadOnlyMouseOperator(OperatableController controller)
                : base( controller )
            {
            }
        }

        /// <summary>
        /// Idle operator. A left press hit-tests and either acts at once (space and marker clicks)
        /// or records what was grabbed; a later move of more than one pixel hands over to a drag
        /// operator. It also drives hover feedback, the wheel and keys.
        /// </summary>
        public class ExchangeMouseOperator :
            MouseOperator
        {
            // マウスカーソルがつまみの上で押されたか。 
            private bool mThumb = false;

            // マウスカーソルが範囲マーカ（開始）の上で押されたか。 
            private bool mRangeBeginMarker = false;

            // マウスカーソルが範囲マーカ（終了）の上で押されたか。 
            private bool mRangeEndMarker = false;

            // 左クリックが押されたか。 
            private bool mLeftClicked = false;

            /// <summary>
            /// Press point kept for the drag threshold in MouseMoved and passed to the drag
            /// operator, which measures its grab offset from it.
            /// </summary>
            private Point mBeginPoint = new Point( -1, -1 );

            public ExchangeMouseOperator(OperatableController controller)
                : base( controller )
            {
            }

            #region 各種実装

            #region イベント

            /// <summary>
            /// Clears the grab flags each time this operator becomes current again, such as after a
            /// drag ends, so a finished drag is not restarted by the next move. mBeginPoint is left
            /// as it was.
            /// </summary>
            protected internal override void Initialize(Point beginPoint)
            {
                this.mThumb = false;
                this.mRangeBeginMarker = false;
                this.mRangeEndMarker = false;
                this.mLeftClicked = false;
            }

            #endregion

            #region 値変更 - 内部制御

            /// <summary>
            /// Stores the clamped value, raises ValueChanged and only then rebuilds, so handlers
            /// see the new Value while ctrlInfo still holds the previous layout.
            /// </summary>
            private void NoticeEvent(int value)
            {
                OwnerController.SetValue( value );
                OwnerController.ExecuteEventValueChanged();
                OwnerController.RefreshInnerData();
            }

            /// <summary>
            /// Same sequence, with args carrying the Control, Shift and Alt states.
            /// </summary>
            private void NoticeEvent(int value, bool control, bool shift, bool alt)
            {
                TrackBarEventArgs e = null;
                e = new TrackBarEventArgs( control, shift, alt );
                OwnerController.SetValue( value );
                OwnerController.ExecuteEventValueChanged( e );
                OwnerController.RefreshInnerData();
            }

            /// <summary>
            /// Steps by SmallChange, then raises ValueChanged even when clamping left the value
            /// unchanged, then rebuilds.
            /// </summary>
            private void NoticeEventSmallChange(int direction)
            {
                OwnerController.SmallChangePosition( direction );
                OwnerController.ExecuteEventValueChanged();
                OwnerController.RefreshInnerData();
            }

            private void NoticeEventLargeChange(int direction)
            {
                OwnerController.LargeChangePosition( direction );
                OwnerController.ExecuteEventValueChanged();
                OwnerController.RefreshInnerData();
            }

            private void NoticeEventMinimum()
            {
                OwnerController.MinimumPosition();
                OwnerController.ExecuteEventValueChanged();
                OwnerController.RefreshInnerData();
            }

            private void NoticeEventMaximum()
            {
                OwnerController.MaximumPosition();
                OwnerController.ExecuteEventValueChanged();
                OwnerController.RefreshInnerData();
            }

            #endregion

            #region ダイレクト指定 - 内部制御

            // マウスでクリックした位置から、値を決めます。 
            private void FixValue(int x, int y, int direction)
            {
                int value = OwnerController.ClientToLogicalPosition( x );

                // Checks in order: direct pointing starts a drag; Ctrl with EnableDefaultValue
                // jumps to DefaultValue, clamped by SetValue; Alt jumps to the clicked value;
                // otherwise the value steps by LargeChange toward the click, for example 40 to 45
                // for a click right of the thumb. In the direct-pointing case
                // MoveKeyMouseOperator.Initialize finds space rather than the thumb, uses a zero
                // offset and moves the value to the click at once.
                if( OwnerController.EnableDirectPointing == true )
                {
                    OwnerController.ChangeOperatorToMovePosition( new Point( x, y ) );
                }
                else if( PressedControl == true && OwnerController.EnableDefaultValue == true )
                {
                    NoticeEvent( OwnerController.DefaultValue, PressedControl, PressedShift, PressedAlt );
                }
                else if( PressedAlt == true )
                {
                    NoticeEvent( value, PressedControl, PressedShift, PressedAlt );
                }
                else
                {
                    NoticeEventLargeChange( direction );
                }
            }

            #endregion

            #region マウスによるオペレーション

            /// <summary>
            /// Always returns true; only the result type decides what happens.
            /// </summary>
            protected bool MouseLeftButtonDownOperation(MouseEventArgs e)
            {
                CollisionResult result = OwnerController.Collision( e.X, e.Y );

                switch( result.Type )
                {
                    case CollisionResult.HitType.NearSpace:
                        FixValue( e.X, e.Y, -1 );
                        break;

                    case CollisionResult.HitType.FarSpace:
                        FixValue( e.X, e.Y, 1 );
                        break;

                    // Pressing the thumb does not change the value; the drag starts only once the
                    // pointer moves more than one pixel.
                    case CollisionResult.HitType.Thumb:
                        this.mThumb = true;
                        this.mBeginPoint.X = e.X;
                        this.mBeginPoint.Y = e.Y;
                        break;

                    // A marker click raises MarkerClicked with the hit marker and leaves the value
                    // alone.
                    case CollisionResult.HitType.Marker:
                        OwnerController.ExecuteEventMarkerClicked( new TrackBarMarkerEventArgs( result.Marker ) );
                        break;

                    case CollisionResult.HitType.RangeBeginMarker:
                        this.mRangeBeginMarker = true;
                        this.mBeginPoint.X = e.X;
                        this.mBeginPoint.Y = e.Y;
                        break;

                    case CollisionResult.HitType.RangeEndMarker:
                        this.mRangeEndMarker = true;
                        this.mBeginPoint.X = e.X;
                        this.mBeginPoint.Y = e.Y;
                        break;
                }

                return true;
            }

            /// <summary>
            /// Right presses are accepted without any action.
            /// </summary>
            protected bool MouseRightButtonDownOperation(MouseEventArgs e)
            {
                return true;
            }

            #endregion

            #endregion

            #region マウスイベント

            /// <summary>
            /// Every button returns true; only the left button acts.
            /// </summary>
            protected internal override bool OnMouseDown(MouseEventArgs e)
            {
                switch( e.Button )
                {
                    case MouseButtons.Left: return MouseLeftButtonDownOperation( e );
                    case MouseButtons.Right: return MouseRightButtonDownOperation( e );
                    case MouseButtons.Middle: return true;
                }

                return true;
            }

            /// <summary>
            /// When mLeftClicked is set, the release position becomes the value, ValueChanged is
            /// raised and the drag marker is cleared. Grab flags are always cleared, so a press
            /// released without moving does not start a drag on a later move.
            /// </summary>
            protected internal override bool OnMouseUp(MouseEventArgs e)
            {
                int x;

                if( this.mLeftClicked == true )
                {
                    x = OwnerController.ClientToLogicalPosition( e.X );
                    OwnerController.SetValue( x );
                    OwnerController.ExecuteEventValueChanged();
                    OwnerController.DragMarkerNone();
                    OwnerController.Invalidate();
                }

                mThumb = false;
                mRangeBeginMarker = false;
                mRangeEndMarker = false;
                mLeftClicked = false;

                return true;
            }

            // 指定された距離以上に、マウスが移動したか。 
            private bool MouseMoved(int mx, int my, int distance)
            {
                if( System.Math.Abs( mx - this.mBeginPoint.X ) > distance )
                {
                    return true;
                }

                if( System.Math.Abs( my - this.mBeginPoint.Y ) > distance )
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Grab checks come first, so a drag takes over before any hover logic. Each switch
            /// passes the original press point rather than the current one, so the drag operator
            /// measures the grab offset where the press happened.
            /// </summary>
            protected internal override bool OnMouseMove(MouseEventArgs e)
            {
                CollisionResult result = null;

                // つまみまたは範囲マーカを掴んで動かされている場合は、移動操作に切り替えます。 
                if( this.mThumb == true && this.MouseMoved( e.X, e.Y, 1 ) == true )
                {
                    OwnerController.ChangeOperatorToMovePosition( this.mBeginPoint );
                    return true;
                }

                if( this.mRangeBeginMarker == true && this.MouseMoved( e.X, e.Y, 1 ) == true )
                {
                    OwnerController.ChangeOperatorToMoveRangeBeginMarker( this.mBeginPoint );
                    return true;
                }

                if( this.mRangeEndMarker == true && this.MouseMoved( e.X, e.Y, 1 ) == true )
                {
                    OwnerController.ChangeOperatorToMoveRangeEndMarker( this.mBeginPoint );
                    return true;
                }

                // Hover feedback: a marker becomes hot and shows its Text as a tooltip, range
                // markers show the horizontal resize cursor, and anything else restores the arrow.
                result = OwnerController.Collision( e.X, e.Y );

                if( result.Type == CollisionResult.HitType.Marker )
                {
                    OwnerController.m_ctrlInfo_HotMarkerChanged( result.Marker );

                    OwnerController.ShowToolTip( result.Marker.Text );
                }
                else if( result.Type == CollisionResult.HitType.RangeBeginMarker )
                {
                    OwnerController.Cursor = Cursors.SizeWE;
                }
                else if( result.Type == CollisionResult.HitType.RangeEndMarker )
                {
                    OwnerController.Cursor = Cursors.SizeWE;
                }
                else
                {
                    OwnerController.Cursor = Cursors.Arrow;
                }

                // Any move not over a marker clears the hot marker and the tooltip, and so also
                // requests a repaint.
                if( result.Type != CollisionResult.HitType.Marker )
                {
                    OwnerController.m_ctrlInfo_HotMarkerChanged( null );

                    OwnerController.HideToolTip();
                }

                return true;
            }

            /// <summary>
            /// Moves the value by one unit per wheel event, whatever the size of Delta and whatever
            /// SmallChange is. A Delta of 0 counts as up. Example: value 40 and Delta -120 give 39,
            /// then ValueChanged.
            /// </summary>
            protected internal override bool OnMouseWheel(MouseEventArgs e)
            {
                int direction;

                if( e.Delta >= 0 )
                {
                    direction = 1;
                }
                else
                {
                    direction = -1;
                }

                NoticeEvent( OwnerController.Value + direction );

                return true;
            }

            /// <summary>
            /// Tab moves focus through the parent, backwards with Shift. Up and Left decrease by
            /// SmallChange, Down and Right increase, Page Up and Page Down step by LargeChange, and
            /// Home and End jump to the ends. Each value key raises ValueChanged even when clamping
            /// leaves the value unchanged; other keys are ignored.
            /// </summary>
            protected internal override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
            {
                switch( e.KeyCode )
                {
                    case Keys.Tab:
                        {
                            Control owner = OwnerController.Parent;
                            TrackBarCtrl ctrl = OwnerController;

                            // Arguments: forward unless Shift is held, tab stops only, nested
                            // controls included, wrapping at the ends.
                            owner.SelectNextControl( ctrl, e.Shift == false, true, true, true );
                            break;
                        }

                    // 操作対象（1）。 
                    case Keys.Prior:
                        NoticeEventLargeChange( -1 );
                        break;
                    case Keys.Next:
                        NoticeEventLargeChange( 1 );
                        break;

                    // 操作対象（2）。 
                    case Keys.End:
                        NoticeEventMaximum();
                        break;
                    case Keys.Home:
                        NoticeEventMinimum();
                        break;

                    // 操作対象（3）。 
                    case Keys.Up:
                        NoticeEventSmallChange( -1 );
                        break;
                    case Keys.Left:
                        NoticeEventSmallChange( -1 );
                        break;
                    case Keys.Down:
                        NoticeEventSmallChange( 1 );
                        break;
                    case Keys.Right:
                        NoticeEventSmallChange( 1 );
                        break;
                }
            }

            #endregion
        }

        /// <summary>
        /// Thumb-drag operator: Initialize works out the grab offset and applies a first
        /// ValueChanging, each move raises ValueChanging, and the release commits with ValueChanged
        /// and returns to ExchangeOperator.
        /// </summary>
        public class MoveKeyMouseOperator :
            MouseOperator
        {
            // つまみを掴んだ位置。 
            private int mThumbHotspotX = -1;

            public MoveKeyMouseOperator(OperatableController controller)
                : base( controller )
            {
            }

            #region 各種実装

            #region 位置移動 - 内部制御

            /// <summary>
            /// Pointer x plus the grab offset is mapped back to a value, which
            /// ClientToLogicalPosition clamps and rounds before SetValue.
            /// </summary>
            private void NoticeEventValueChanging(int x)
            {
                int value;

                value = OwnerController.ClientToLogicalPosition( x + this.mThumbHotspotX );
                OwnerController.SetValue( value );
                OwnerController.ExecuteEventValueChanging();
                OwnerController.RefreshInnerData();
            }

            private void NoticeEvent(int x)
            {
                int value;

                value = OwnerController.ClientToLogicalPosition( x + this.mThumbHotspotX );
                OwnerController.SetValue( value );
                OwnerController.ExecuteEventValueChanged();
                OwnerController.RefreshInnerData();
            }

            #endregion

            protected internal override void Initialize(Point beginPoint)
            {
                // つまみを掴んが瞬間かどうかを判定します。 
                CollisionResult result;
                int position = -1;

                // Reached from a thumb grab or from a direct-pointing click on the space beside
                // it; only the thumb case keeps an offset.
                result = OwnerController.Collision( beginPoint.X, beginPoint.Y );

                if( result.Type == CollisionResult.HitType.Thumb )
                {
                    position = OwnerController.LogicalToClientPosition( OwnerController.Value );
                    // The hotspot is the offset from the grab point to the thumb centre, so the
                    // thumb does not jump to the pointer. Example: thumb centre at x 80, pressed
                    // at x 74, hotspot 6; moving to x 94 evaluates x 100. When the thumb was not
                    // hit, the hotspot is zero.
                    this.mThumbHotspotX = position - beginPoint.X;
                }
                else
                {
                    this.mThumbHotspotX = 0;
                }

                // Applies a value at once, so even a press without further movement raises
                // ValueChanging and snaps the thumb to the nearest value.
                NoticeEventValueChanging( beginPoint.X );
                return;
            }

            #endregion

            #region キーイベント

            /// <summary>
            /// Keys are ignored during a drag.
            /// </summary>
            protected internal override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
            {
            }

            #endregion

            #region マウスイベント

            /// <summary>
            /// Commits the release position, then returns to ExchangeOperator, whose Initialize
            /// clears its grab flags.
            /// </summary>
            protected internal override bool OnMouseUp(MouseEventArgs e)
            {
                NoticeEvent( e.X );
                OwnerController.ChangeOperatorToExchange( new Point( e.X, e.Y ) );
                return true;
            }

            protected internal override bool OnMouseMove(MouseEventArgs e)
            {
                NoticeEventValueChanging( e.X );
                return true;
            }

            #endregion
        }

        /// <summary>
        /// Drag logic shared by both range markers. Value selects the marker: this base version
        /// reads 0 and ignores writes, and the two subclasses route it to the begin or end marker.
        /// </summary>
        public class MoveRangeMarkerOperator : MouseOperator
        {
            // マーカを掴んだ位置。 
            private int mMarkerHotspotX = -1;

            public MoveRangeMarkerOperator(OperatableController controller) : base( controller )
            {
            }

            #region 各種実装

            #region 位置移動 - 内部制御

            protected virtual int Value
            {
                get { return 0; }
                set { }
            }

            private void NoticeEventValueChanging(int x)
            {
                int value;

                // ClientToLogicalPosition keeps the value inside Minimum..Maximum; the Value
                // setter then keeps begin below end.
                value = OwnerController.ClientToLogicalPosition( x + this.mMarkerHotspotX );

                Value = value;

                OwnerController.ExecuteEventRangeMarkerValueChanging();
                OwnerController.RefreshInnerData();
            }

            private void NoticeEvent(int x)
            {
                int value;

                value = OwnerController.ClientToLogicalPosition( x + this.mMarkerHotspotX );

                Value = value;

                OwnerController.ExecuteEventRangeMarkerValueChanged();
                OwnerController.RefreshInnerData();
            }

            #endregion

            /// <summary>
            /// Takes the offset without a hit test, since ExchangeMouseOperator switches here only
            /// after a range-marker hit. Example: a begin marker at x 40 pressed at x 44 gives an
            /// offset of -4, so moving to x 64 evaluates x 60.
            /// </summary>
            protected internal override void Initialize(Point beginPoint)
            {
                // マーカを掴んだ位置を記録します。 
                int position = -1;

                position = OwnerController.LogicalToClientPosition( Value );
                this.mMarkerHotspotX = position - beginPoint.X;

                NoticeEventValueChanging( beginPoint.X );
            }

            #endregion

            #region キーイベント

            protected internal override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
            {
            }

            #endregion

            #region マウスイベント

            /// <summary>
            /// Commits with RangeValueChanged and returns to ExchangeOperator, as the thumb drag
            /// does.
            /// </summary>
            protected internal override bool OnMouseUp(MouseEventArgs e)
            {
                NoticeEvent( e.X );
                OwnerController.ChangeOperatorToExchange( new Point( e.X, e.Y ) );

                return true;
            }

            protected internal override bool OnMouseMove(MouseEventArgs e)
            {
                NoticeEventValueChanging( e.X );
                return true;
            }

            #endregion
        }

        /// <summary>
        /// Routes drags through SetRangeBeginMarkerValue, so with end 20 dragging the begin marker
        /// to 25 stops it at 19.
        /// </summary>
        public class MoveRangeBeginMarkerOperator : MoveRangeMarkerOperator
        {
            public MoveRangeBeginMarkerOperator(OperatableController controller) : base( controller )
            {
            }

            protected override int Value
            {
                get
                {
                    return OwnerController.RangeBeginMarkerValue;
                }
                set
                {
                    OwnerController.SetRangeBeginMarkerValue( value );
                }
            }
        }

        /// <summary>
        /// Routes drags through SetRangeEndMarkerValue, so with begin 10 dragging the end marker to
        /// 4 stops it at 11.
        /// </summary>
        public class MoveRangeEndMarkerOperator : MoveRangeMarkerOperator
        {
            public MoveRangeEndMarkerOperator(OperatableController controller) : base( controller )
            {
            }

            protected override int Value
            {
                get
                {
                    return OwnerController.RangeEndMarkerValue;
                }
                set
                {
                    OwnerController.SetRangeEndMarkerValue( value );
                }
            }
        }

        #region 各種内部クラス

        #region CollisionResult

        /// <summary>
        /// Hit-test result filled by a single HitTo call on a fresh instance. Position holds the
        /// thumb's value for thumb and space hits, Marker is set only for marker hits, and
        /// range-marker hits set only the type.
        /// </summary>
        public class CollisionResult
        {
            public enum HitType
            {
                None = 0,
                NearSpace = 1,
                FarSpace = 2,
                Thumb = 3,
                Marker = 4,
                RangeBeginMarker = 5,
                RangeEndMarker = 6
            }

            // マウス位置の判定リザルトの種類。 
            private HitType mHitType = HitType.None;

            // 判定の位置（つまみの場所のみ） 
            private int mPosition = -1;

            // マーカ（Marker の場所のみ） 
            private ITrackBarMarker mMarker = null;

            public void HitToNone(int position)
            {
                this.mHitType = HitType.None;
                this.mPosition = position;
            }

            /// <summary>
            /// The stored position is the thumb's value, not the clicked one; FixValue works out
            /// the clicked value from x itself.
            /// </summary>
            public void HitToNearSpace(int position)
            {
                this.mHitType = HitType.NearSpace;
                this.mPosition = position;
            }

            public void HitToFarSpace(int position)
            {
                this.mHitType = HitType.FarSpace;
                this.mPosition = position;
            }

            public void HitToThumb(int position)
            {
                this.mHitType = HitType.Thumb;
                this.mPosition = position;
            }

            public void HitToMarker(ITrackBarMarker marker)
            {
                this.mHitType = HitType.Marker;
                this.mMarker = marker;
            }

            public void HitToRangeBeginMarker()
            {
                this.mHitType = HitType.RangeBeginMarker;
            }

            public void HitToRangeEndMarker()
            {
                this.mHitType = HitType.RangeEndMarker;
            }

            // あたり判定リザルトの種類。 
            public HitType Type
            {
                get { return this.mHitType; }
            }

            // あたり判定情報の位置を返す。 
            public int Position
            {
                get { return this.mPosition; }
            }

            // あたり判定情報のマーカを返す。 
            public ITrackBarMarker Marker
            {
                get { return this.mMarker; }
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Chooses the horizontal placement in GetRangeMarkerRect: Unknown centres the rectangle on
        /// the value, Begin places it right of the value and End places it left.
        /// </summary>
        public enum RangeMarkerType
        {
            Unknown = 0,
            Begin,
            End
        }
    }
}
