/*
 * Holds the drawing settings of one graph item: frame range, display scale, color, and the
 * editable, enabled and removable flags. ToGraphViewItem pushes one item's settings onto another
 * through Set, which copies every field. DisplayScale has no setter; its Vector2 instance is
 * created once per option, and both callers and Set change it in place through the Vector2's own
 * Set.
 */
using System.Windows.Media;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// グラフの描画に関するオプションクラスです。
    /// </summary>
    public class GraphOption
    {
        #region プライベート フィールド
        private Vector2 _frameRange;
        private Color _color;
        private bool _isEditable;
        private bool _isEnabled;
        private bool _isRemovable;
        /// <summary>
        /// Starts at (1, 1). Because it is readonly, anyone holding this reference sees later
        /// changes made through Set.
        /// </summary>
        private readonly Vector2 _displayScale = new Vector2(1, 1);
        #endregion

        #region パブリック プロパティ
        /// <summary>
        /// 表示範囲です。
        /// </summary>
        /// <remarks>
        /// 値の単位はフレーム数です。
        /// </remarks>
        public Vector2 FrameRange
        {
            get
            {
                return _frameRange;
            }
            set
            {
                _frameRange = value;
            }
        }

        /// <summary>
        /// 拡縮率です。
        /// </summary>
        /// <remarks>
        /// X方向にはFrameRangeにおける、単位フレームひとつが何ピクセルに見えるか、
        /// Y方向にはFrameRangeにおける、最小値から最大値までの間の、単位フレームひとつが何ピクセルに見えるか。
        /// </remarks>
        public Vector2 DisplayScale
        {
            get
            {
                return _displayScale;
            }
        }

        /// <summary>
        /// 描画色を設定します。
        /// </summary>
        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        /// <summary>
        /// 編集可能か否かを設定します。
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }
            set
            {
                _isEditable = value;
            }
        }

        /// <summary>
        /// 描画するか否かを設定します。
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
            }
        }

        /// <summary>
        /// 取り除かれる可能性があるか否かを設定します。
        /// </summary>
        public bool IsRemovable
        {
            get
            {
                return _isRemovable;
            }
            set
            {
                _isRemovable = value;
            }
        }
        #endregion

        #region パブリック メソッド
        /// <summary>
        /// Defaults are a frame range of 0 to 1, opaque white, and all three flags on. DisplayScale
        /// keeps its initial (1, 1).
        /// </summary>
        public GraphOption()
        {
            this.FrameRange = new Vector2(0.0f, 1.0f);
            this.Color = Color.FromArgb(255, 255, 255, 255);
            this.IsEditable = true;
            this.IsEnabled = true;
            this.IsRemovable = true;
        }

        /// <summary>
        /// The field initializer runs first, so DisplayScale exists before Set copies the source
        /// into it. A null source throws inside Set.
        /// </summary>
        public GraphOption(GraphOption source)
        {
            this.Set(source);
        }

        public void Set(GraphOption source)
        {
            this.DisplayScale.Set(source.DisplayScale);
            this.FrameRange = new Vector2(source.FrameRange);
            // The color is rebuilt channel by channel, alpha first, to match Color.FromArgb's
            // parameter order.
            this.Color = Color.FromArgb(source.Color.A, source.Color.R, source.Color.G, source.Color.B);
            this.IsEditable = source.IsEditable;
            this.IsEnabled = source.IsEnabled;
            this.IsRemovable = source.IsRemovable;
        }
        #endregion
    }
}
