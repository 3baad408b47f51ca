/*
 * Paints a user control through its own BufferedGraphics and can replace the native border with a
 * one-pixel frame drawn in a chosen color. Each paint allocates a buffer the size of the client
 * area, then draws the background, the content and, when CustomizeFrame is set, the frame into it,
 * and copies the buffer to the screen. Resizing invalidates the border strips of both the old and
 * the new client rectangle and drops the buffer. While the frame is customized, the native border
 * is switched off and every padding side is kept at 1 or more so children leave room for the
 * frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class NUserControl : System.Windows.Forms.UserControl
    {
        private Color _borderColor = SystemColors.ControlDark;
        /// <summary>
        /// Null whenever the client area has zero width or height; no paint can then reach the
        /// screen.
        /// </summary>
        private BufferedGraphics _bufferedGraphics;
        private bool _customizeFrame;
        /// <summary>
        /// The requested style, kept apart because base.BorderStyle is forced to None while the
        /// frame is customized.
        /// </summary>
        private BorderStyle _borderStyle;
        private PaintEventHandler _paintFrame = null;

        public NUserControl()
        {
            // Built-in double buffering stays off; painting goes through this class's own buffer
            // instead.
            base.DoubleBuffered = false;

            InitializeComponent();
        }

        [
        Category( "Appearance" ),
        DefaultValue( false ),
        Description( "ウィンドウフレームをカスタマイズします。" ),
        RefreshProperties( RefreshProperties.Repaint ),
        ]
        public bool CustomizeFrame
        {
            get
            {
                return _customizeFrame;
            }

            set
            {
                _customizeFrame = value;

                // Turning the frame off restores the native border from the stored style.
                if( !value )
                {
                    base.BorderStyle = _borderStyle;
                }

                AdjustBorderStyle();
            }
        }

        [
        Category( "Appearance" ),
        DefaultValue( typeof( Color ), "ControlDark" ),
        Description( "境界線の色を取得または設定します。" ),
        RefreshProperties( RefreshProperties.Repaint ),
        ]
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }

            set
            {
                // The setter does not invalidate, so a new color shows at the next paint.
                _borderColor = value;
            }
        }

        [
        Category( "Appearance" ),
        DefaultValue(BorderStyle.None),
        Description( "境界線の種類を取得または設定します。" ),
        RefreshProperties(RefreshProperties.Repaint),
        ]
        public new BorderStyle BorderStyle
        {
            get
            {
                // While customizing, base.BorderStyle is None, so the stored style is reported
                // instead.
                if( _customizeFrame )
                {
                    return _borderStyle;
                }
                else
                {
                    return base.BorderStyle;
                }
            }

            set
            {
                _borderStyle = value;

                if( _customizeFrame )
                {
                    AdjustBorderStyle();
                }
                else
                {
                    base.BorderStyle = value;
                }
            }
        }

        [DefaultValue( false )]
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

        public event PaintEventHandler PaintFrame
        {
            add
            {
                _paintFrame += value;
            }

            remove
            {
                _paintFrame -= value;
            }
        }

        protected virtual void OnPaintFrame( PaintEventArgs e )
        {
            // The border is drawn first, so PaintFrame handlers draw on top of it.
            DrawBorder( e );

            if( _paintFrame != null )
            {
                _paintFrame( this, e );
            }
        }

        protected override void OnHandleCreated( EventArgs e )
        {
            base.OnHandleCreated( e );

            // Drops any buffer tied to the earlier state; the next paint allocates a fresh one.
            FreeBufferedGraphics();
        }

        protected override void OnPaint( PaintEventArgs e )
        {
            // Each paint frees the previous buffer and allocates a new one matching the current
            // ClientRectangle.
            CreateBufferedGraphics();

            if( _bufferedGraphics == null )
            {
                return;
            }

            //  BufferedGraphics の Graphics に対して描画する。
            PaintEventArgs BufferEventArgs = new PaintEventArgs( _bufferedGraphics.Graphics, e.ClipRectangle );

            //  背景
            //
            //  本クラスの各プロパティの変更時には、コントロールの描画領域を無効にし Paint イベントを発生させるが
            //  各プロパティの対象ではない派生先コントロールの処理によっては、その各処理のたびに背景の塗りつぶし
            //  ( PaintEventArgs.Graphics.FillRectangle ) が行われてしまう。
            //  それを防ぐためにここからも OnPaintBackground を呼び出す。
            //
            base.OnPaintBackground( BufferEventArgs );

            //  描画
            base.OnPaint( BufferEventArgs );

            if( _customizeFrame )
            {
                // The frame is painted after the content, so it stays on top of whatever the
                // content drew at the edges.
                OnPaintFrame( BufferEventArgs );
            }

            //  バッファをコントロール自身の描画領域に出力。
            _bufferedGraphics.Render( e.Graphics );
        }

        protected override void OnPaintBackground( PaintEventArgs e )
        {
            //  ここでは何もしない
        }

        protected override void OnPaddingChanged( EventArgs e )
        {
            base.OnPaddingChanged( e );

            // A padding below 1 that is set while the frame is customized is raised back to 1.
            AdjustBorderStyle();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Captured before the resize, so the old border strips can be invalidated as well.
            Rectangle BeforeRectangle = ClientRectangle;

            base.SetBoundsCore( x, y, width, height, specified );

            if( IsHandleCreated )
            {
                //  変更前のエリアを再描画
                AreaUpdate( BeforeRectangle );
                //  変更後のエリアを再描画
                AreaUpdate( ClientRectangle );

                //  BufferedGraphics の Graphics オブジェクトの描画先の矩形を変更するために再作成
                FreeBufferedGraphics();
            }
        }

        /// <summary>
        /// Invalidates four one-pixel strips along the edges. For 0,0,100,50 these are row y=0, row
        /// y=49, column x=0 and column x=99.
        /// </summary>
        private void AreaUpdate( Rectangle Rectangle )
        {
            //  3Dで描画する場合と枠線を描画する場合があるので境界部分だけを更新する。
            Invalidate( new Rectangle( Rectangle.Left,          Rectangle.Top,              Rectangle.Width,    1 ) );
            Invalidate( new Rectangle( Rectangle.Left,          Rectangle.Bottom - 1,       Rectangle.Width,    1 ) );
            Invalidate( new Rectangle( Rectangle.Left,          Rectangle.Top,              1,                  Rectangle.Height ) );
            Invalidate( new Rectangle( Rectangle.Right - 1,     Rectangle.Top,              1,                  Rectangle.Height ) );
        }

        private void FreeBufferedGraphics()
        {
            if( _bufferedGraphics != null )
            {
                _bufferedGraphics.Dispose();
                _bufferedGraphics = null;
            }
        }

        private void CreateBufferedGraphics()
        {
            // Freed first, so a zero-sized client area leaves no stale buffer behind.
            FreeBufferedGraphics();

            //  ゼロ幅、ゼロ高さの場合はバッファは作成しない。
            if( ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0 )
            {
                return;
            }

            using( Graphics TargetGraphics = CreateGraphics() )
            {
                // The buffer covers ClientRectangle on the control's own graphics; the temporary
                // Graphics is disposed right after allocation.
                _bufferedGraphics = BufferedGraphicsManager.Current.Allocate( TargetGraphics, ClientRectangle );
            }
        }

        private void AdjustBorderStyle()
        {
            Padding Padding;

            if( _customizeFrame )
            {
                if( _borderStyle == BorderStyle.None )
                {
                    // With style None it returns at once, leaving the base border and the padding
                    // as they are.
                    return;
                }
                else
                {
                    Padding = this.Padding;

                    // For example, Top 4 with the other sides 0 becomes Top 4 with the other sides
                    // 1, leaving one pixel for the frame.
                    if( Padding.Top     < 1 )   Padding.Top         = 1;
                    if( Padding.Right   < 1 )   Padding.Right       = 1;
                    if( Padding.Bottom  < 1 )   Padding.Bottom      = 1;
                    if( Padding.Left    < 1 )   Padding.Left        = 1;
                }

                base.BorderStyle    = BorderStyle.None;

                this.Padding        = Padding;
            }
        }

        private void DrawBorder( PaintEventArgs e )
        {
            // Fixed3D and FixedSingle are both drawn as a solid line in _borderColor around
            // ClientRectangle; None draws nothing.
            switch ( _borderStyle )
            {
            case BorderStyle.Fixed3D:
            case BorderStyle.FixedSingle:
                ControlPaint.DrawBorder( e.Graphics, ClientRectangle, _borderColor, ButtonBorderStyle.Solid );
                break;
            default:
                break;
            }
        }


        #region コンポーネント デザイナで生成されたコード

        private System.ComponentModel.IContainer components;

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }

            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // NUserControl
            // 
            this.Name = "NUserControl";
            this.ResumeLayout( false );
        }

        #endregion
    }
}
