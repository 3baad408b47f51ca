/*
 * Makes a panel act as one tab page of an NTabControl, holding its own label, tooltip and image
 * choice apart from the panel's base properties. The page notifies the tab control through the
 * TextChanged and ImageChanged events of NWTabControl.ITabPage, which are raised only by this
 * class's OnTextChanged and OnImageChanged. The owning control is never stored and is always read
 * from Parent. So attaching, detaching and image lookup all depend on the page being parented by
 * an NTabControl, whose ImageList supplies the image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Windows.Forms.Windowless;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// NTabControl に追加して使用するタブページです。
    /// </summary>
    /// <remarks>NTabControl を使用して、WindowlessControl のタブページを作る場合に利用します。</remarks>
    public class NTabPage : Panel, INTabPage
    {
        /// <summary>Initializes a new instance of the <see cref="NTabPage"/> class.</summary>
        /// <remarks>Text が string.Empty で初期化されます。</remarks>
        public NTabPage() : this(string.Empty)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="NTabPage"/> class that contains the specified text.</summary>
        /// <param name="text">タブのテキストラベル。</param>
        /// <exception cref="ArgumentNullException"><para>text が null です。</para></exception>
        public NTabPage(string text)
        {
            // The constructor and the Text setter both reject null, so text_ never holds null.
            if (null == text)
            {
                throw new ArgumentNullException("text");
            }

            text_ = text;
            // Matches the DefaultValue on the BackColor override, so a fresh page counts as having
            // the default color.
            BackColor = Color.Transparent;
        }

        #region Properties

        /// <summary>タブ ページのテキスト ラベルを取得または設定します。</summary>
        [Browsable(true)]
        public override string Text
        {
            // The label lives in text_, not the base Text. The setter raises OnTextChanged even
            // when the value is unchanged.
            get { return text_; }
            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                
                text_ = value;
                OnTextChanged(new EventArgs());
            }
        }

        /// <summary>ツールチップテキストを取得または設定します。</summary>
        [DefaultValue("")]
        public string ToolTipText
        {
            get { return toolTipText_; }
            set { toolTipText_ = value; }
        }

        /// <summary>現在のイメージの *ImageList* 内でのインデックスを取得または設定します。</summary>
        /// <value>the index of the *ImageList* image.  The default is -1.</value>
        /// <exception cref="ArgumentException"><para>値が -1 より小さい値です。</para></exception>
        [Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)),
         DefaultValue(-1), RefreshProperties(RefreshProperties.All), TypeConverter(typeof(ImageIndexConverter))]
        public int ImageIndex
        {
            get { return imageIndex_; }
            set
            {
                // -1 is the only negative value allowed, and it means no index is selected.
                if (value < -1)
                {
                    throw new ArgumentException();
                }

                if (value == imageIndex_)
                {
                    return;
                }

                // Index and key exclude each other. Setting one resets the other, so
                // UpdateImageIndex never has to choose between two live settings.
                imageIndex_ = value;
                imageKey_ = string.Empty;
                UpdateImageIndex();
            }
        }

        /// <summary>現在のイメージの *ImageList* 内でのキーを取得または設定します。</summary>
        /// <value>*ImageList* 内の現在のイメージのキー。デフォルト値は *Empty* です。</value>
        [Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)),
         DefaultValue(""), RefreshProperties(RefreshProperties.All), TypeConverter(typeof(ImageKeyConverter))]
        public string ImageKey
        {
            get { return imageKey_; }
            set
            {
                if (value == imageKey_)
                {
                    return;
                }

                // An unchanged key returns early and raises nothing. A new key, even an empty one,
                // resets the index and refreshes the image.
                imageKey_ = value;
                imageIndex_ = -1;
                UpdateImageIndex();
            }
        }

        /// <summary>The background color for the control.</summary>
        [DefaultValue(typeof(Color), "Transparent")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>現在のタブ ページのイメージを取得します。</summary>
        /// <value>現在のタブ ページのイメージを格納する **Image** です。</value>
        [Browsable(false), ReadOnly(true)]
        protected virtual Image Image
        {
            get { return image_; }
            set { image_ = value; }
        }

        /// <summary>Visible プロパティ値が *true* に変わるときに、
        /// このタブ ページのコントロールを選択するかどうかを示す値を取得または設定します。</summary>
        [Browsable(false), ReadOnly(true)]
        protected bool SelectOnVisible
        {
            get { return selectOnVisible_; }
            set { selectOnVisible_ = value; }
        }
        #endregion

        #region Overrides
        /// <summary>Updates the image and selects an inner control when the page becomes visible.</summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            // The base call comes first, so ordinary VisibleChanged handlers run before the image
            // refresh and focus change below.
            base.OnVisibleChanged(e);

            // Hiding the page, or showing a page with no child controls, skips both the image
            // refresh and the focus change.
            if (!this.Visible || Controls.Count == 0)
            {
                return;
            }

            UpdateImageIndex();

            // Goes through the interface, which this class satisfies with the public Select below,
            // so a derived override is honoured.
            if (SelectOnVisible)
            {
                ((Windowless.NWTabControl.ITabPage)this).Select();
            }
        }

        /// <summary>Shifts input focus to its inner control.</summary>
        /// <remarks>フォーカスを受け取れる最初の子コントロールにフォーカスを移します。</remarks>
        public virtual void Select()
        {
            // Focus goes to the first child in Controls order whose CanFocus is true. If none can
            // focus, focus stays where it was.
            foreach (Control c in Controls)
            {
                if (c.CanFocus)
                {
                    c.Focus();
                    break;
                }
            }
        }

        /// <summary>Associates with container <see cref="NWControlHost"/>.</summary>
        /// <param name="host"></param>
        protected virtual void Attach(NWControlHost host)
        {
            // A page that already has a parent keeps it, so attaching to another host does not
            // move it.
            if (null == Parent)
            {
                Parent = host.Owner;
            }
        }

        /// <summary>Detach it from container <see cref="NWControlHost"/></summary>
        protected virtual void Detach()
        {
            // Clearing Parent makes Attached false and Owner null, so a later UpdateImageIndex
            // clears the image.
            Parent = null;
        }
        #endregion

        #region Miscellaneous

        private void UpdateImageIndex()
        {
            // With no owner or ImageList, the image is cleared and the method returns without
            // raising ImageChanged.
            if (null == Owner || null == Owner.ImageList)
            {
                image_ = null;
                return;
            }

            // The index is tried first. For example, with 3 images, index 2 picks the third image.
            // Index 5 falls through to the key, which is empty because setting the index cleared
            // it, so the image becomes null.
            if (0 <= imageIndex_ && imageIndex_ < Owner.ImageList.Images.Count)
            {
                image_ = Owner.ImageList.Images[imageIndex_];
            }
            else if (String.Empty != imageKey_ && Owner.ImageList.Images.ContainsKey(imageKey_))
            {
                image_ = Owner.ImageList.Images[imageKey_];
            }
            else
            {
                image_ = null;
            }

            // Raised whenever an ImageList was available, even if the resolved image is the same
            // as before.
            OnImageChanged(new EventArgs());
        }
        #endregion

        #region NWTabControl.ITabPage implementation
        bool Windowless.NWTabControl.ITabPage.Attached { get { return (null != Parent); } }
        Image Windowless.NWTabControl.ITabPage.Image { get { return Image; } }

        event EventHandler Windowless.NWTabControl.ITabPage.TextChanged
        {
            add { textChanged_ += value; }
            remove { textChanged_ -= value; }
        }

        event EventHandler Windowless.NWTabControl.ITabPage.ImageChanged
        {
            add { imageChanged_ += value; }
            remove { imageChanged_ -= value; }
        }

        /// <summary>Raises a TextChanged Event.</summary>
        protected virtual void OnTextChanged(EventArgs e)
        {
            // Only handlers added through the ITabPage.TextChanged event are invoked here.
            if (null != textChanged_)
            {
                textChanged_(this, e);
            }
        }

        /// <summary>Raises a ImageChanged Event.</summary>
        protected virtual void OnImageChanged(EventArgs e)
        {
            if (null != imageChanged_)
            {
                imageChanged_(this, e);
            }
        }
        #endregion
        #region NWTabControl.ITabPage operations implementation
        void Windowless.NWTabControl.ITabPage.Attach(NWControlHost host)
        {
            Attach(host);
        }

        void Windowless.NWTabControl.ITabPage.Detach()
        {
            Detach();
        }

        void Windowless.NWTabControl.ITabPage.Show()
        {
            // Owner is dereferenced without a check, so the page must already be parented by an
            // NTabControl. When TabControlStyle's value is 100 through 105, the page is not shown,
            // while Hide stays unaffected.
            if (100 <= (int)Owner.TabControlStyle && (int)Owner.TabControlStyle <= 105)
            {
                return;
            }

            Show();
        }

        Rectangle Windowless.NWTabControl.ITabPage.Bounds
        {
            get { return Bounds; }
            set { Bounds = value; }
        }

        bool Windowless.NWTabControl.ITabPage.Visible { get { return Visible; } }

        void Windowless.NWTabControl.ITabPage.Hide()
        {
            Hide();
        }
        #endregion
        #region Implementation
        private string text_ = string.Empty;
        private string toolTipText_ = string.Empty;
        private int imageIndex_ = -1;
        private string imageKey_ = string.Empty;
        private Image image_;
        /// <summary>
        /// True by default, so a page that becomes visible with children moves focus to its first
        /// focusable child.
        /// </summary>
        private bool selectOnVisible_ = true;
        private EventHandler textChanged_;
        private EventHandler imageChanged_;

        /// <summary>
        /// This is null unless the parent is an NTabControl; ImageList lookup and the interface
        /// Show both depend on it.
        /// </summary>
        [ReadOnly(true), Browsable(false)]
        private NTabControl Owner { get { return Parent as NTabControl; } }
        #endregion
    }
}
