/*
 * Builds and lays out the parts of a windowless tab control, and computes the rectangles used to
 * draw them. The root template adds a tab strip panel and a page panel. Each tab template measures
 * a tab from its bold text, side padding, optional close button and image, then clamps the result
 * to the layout limits. On every layout the tab template enlarges the selected tab and restores it
 * when deselected, then places the close button in tab-local coordinates. Per-side subclasses
 * supply the padding, the expand and restore offsets, and the text format. Draw-info classes turn
 * the tab's absolute bounds and the same padding into image, text and border rectangles.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    public partial class NWTabControl : NWControlRoot
    {
        #region インナークラス

        public partial class NWTabControlTemplate : NWControlTemplate
        {
            /// <summary>
            /// Looks up the child stored under the key "TabPanel"; the as cast yields null rather
            /// than throwing when that child is not an NWTabPanel.
            /// </summary>
            protected NWTabPanel TabPanel
            {
                get { return this.Control.Controls["TabPanel"] as NWTabPanel; }
            }

            /// <summary>
            /// Keyed lookup of the page panel child, with the same null result on a type mismatch.
            /// </summary>
            protected NWTabPagePanel TabPagePanel
            {
                get { return this.Control.Controls["TabPagePanel"] as NWTabPagePanel; }
            }
            
            // 初期化ルーチン
            public override void InitializeComponent()
            {
                base.InitializeComponent();

                // タブパネル
                this.Control.Controls.Add(new NWTabPanel(this.Host));

                // タブページパネル
                this.Control.Controls.Add(new NWTabPagePanel(this.Host));
            }
        }

        /// <summary>
        /// Base for a single tab's template. It owns the close-button child and keeps the selected
        /// tab enlarged through ExpandBounds and RestoreBounds. Layout is split into a sealed
        /// shared step and an abstract per-orientation step.
        /// </summary>
        public abstract class NWTabTemplate : NWControlTemplate
        {
            /// <summary>
            /// Measure reserves this full size even when layout later shrinks the button to the
            /// inner height, so a measured tab always has room for the largest button.
            /// </summary>
            protected const int CloseButtonMaxSize = 13; // ボタンの最大サイズ

            /// <summary>
            /// Gap added after the close button and after the image when measuring a tab;
            /// NWTabDrawInfo keeps its own constant with the same value for drawing.
            /// </summary>
            protected const int TabSpacing = 4;

            /// <summary>
            /// Hooks the tab's state and resize events at construction, so both handlers are active
            /// before the first layout.
            /// </summary>
            protected NWTabTemplate(NWControl control, INWControlDrawer drawer)
                : base(control, drawer)
            {
                this.Control.StateChanged += this.OnControlStateChanged;
                this.Control.Resize += this.OnControlResize;
            }

            /// <summary>
            /// Called by the sealed overload with the padded tab-local inner rectangle and a square
            /// button size, which is 0×0 when close buttons are hidden; implementations must set
            /// CloseButton.Bounds.
            /// </summary>
            protected abstract void PerformLayoutInternal(Rectangle innerRect, Size buttonSize);

            /// <summary>
            /// The base value is Padding.Empty, so the inner rectangle equals the whole tab; side
            /// subclasses return their draw info's padding so that measuring, layout and drawing
            /// share one inner area.
            /// </summary>
            protected virtual Padding TabPadding
            {
                get { return Padding.Empty; }
            }

            // タブコントロール
            protected NWTab Control
            {
                // Narrows the base control to NWTab; the members below dereference it, so the
                // template must be attached to an NWTab.
                get { return base.Control as NWTab; }
            }

            /// <summary>
            /// The tab's root as NWTabControl; it is read here only for ShowTabCloseButton.
            /// </summary>
            protected NWTabControl RootControl
            {
                get { return this.Control.Root as NWTabControl; }
            }

            // 最大化する必要があればtrue
            private bool isMaximizeRequired = true;

            /// <summary>
            /// Re-lays out the tab only when the Maximized flag flips. For example, an old state
            /// with Maximized set and a new state without it gives true versus false, so
            /// PerformLayout runs.
            /// </summary>
            private void OnControlStateChanged(object sender,
               NWControlStateEventArgs e)
            {
                // 最大状態の変更があるか判定
                bool oldIsMaximized = NWControlState.Maximized ==
                   (e.OldState & NWControlState.Maximized);
                bool newIsMaximized = NWControlState.Maximized ==
                   (e.NewState & NWControlState.Maximized);

                // Equal values mean the change touched other flags only, so no layout is needed.
                if (oldIsMaximized == newIsMaximized)
                {
                    return;
                }

                // 更新する
                this.Control.PerformLayout();
            }

            /// <summary>
            /// Setting the flag makes the next UpdateBounds expand a selected tab again from its
            /// new bounds. An unselected tab then skips RestoreBounds, because its new bounds are
            /// treated as unexpanded.
            /// </summary>
            private void OnControlResize(object sender, EventArgs e)
            {
                this.isMaximizeRequired = true;
            }

            /// <summary>
            /// Adds the close button child under the name "CloseButton"; the orientation subclasses
            /// position it through this.Control.CloseButton.
            /// </summary>
            public override void InitializeComponent()
            {
                base.InitializeComponent();

                // 「閉じる」ボタン
                this.Control.Controls.Add(new NWTabButton(this.Host,
                    "CloseButton"));
            }

            // レイアウトを更新する
            protected sealed override void PerformLayoutInternal(
                object layoutData)
            {
                // Bounds are updated first so that the inner rectangle below is computed from the
                // expanded or restored size, not the previous one.
                this.UpdateBounds();

                // The rectangle starts at the origin, so the close button bounds set later are
                // tab-local. Example: a 80×24 tab with padding (6,4,6,1) gives an inner rectangle
                // of (6,4,68,19).
                var innerRect = this.GetTabAreaRect(
                    new Rectangle(0, 0, this.Control.Bounds.Width, this.Control.Bounds.Height));

                // 「閉じる」ボタンのサイズを計算
                var buttonSize = this.RootControl.ShowTabCloseButton ?
                    Math.Min(CloseButtonMaxSize, innerRect.Height) : 0;

                // Example: with close buttons shown and an inner height of 19 the button is 13×13;
                // with an inner height of 10 it is 10×10; with close buttons hidden it is 0×0.
                PerformLayoutInternal(
                    innerRect,
                    new Size(buttonSize, buttonSize));
            }

            /// <summary>
            /// Hook that grows a selected tab's bounds; the base returns them unchanged.
            /// RestoreBounds must be its exact inverse, since UpdateBounds applies the two in
            /// strict alternation.
            /// </summary>
            protected virtual Rectangle ExpandBounds(Rectangle bounds)
            {
                return bounds;
            }

            /// <summary>
            /// Inverse hook of ExpandBounds, applied once when a tab loses selection.
            /// </summary>
            protected virtual Rectangle RestoreBounds(Rectangle bounds)
            {
                return bounds;
            }

            // 選択状態に合わせて領域を拡大・復元する
            private void UpdateBounds()
            {
                // A true flag means the bounds are currently unexpanded. A selected tab is
                // expanded once and the flag cleared, so repeated layouts do not keep growing it.
                // An unselected tab is restored only if it was expanded.
                if (this.Control.Selected)
                {
                    if (this.isMaximizeRequired)
                    {
                        this.Control.Bounds = this.ExpandBounds(this.Control.Bounds);
                        this.isMaximizeRequired = false;
                        // Repaints after the bounds have grown.
                        this.Control.Invalidate();
                    }
                }
                else
                {
                    if (!this.isMaximizeRequired)
                    {
                        // Invalidate is called while the bounds are still the expanded ones,
                        // mirroring the selected branch; both calls happen while the control holds
                        // its larger bounds.
                        this.Control.Invalidate();
                        this.Control.Bounds = this.RestoreBounds(this.Control.Bounds);
                        this.isMaximizeRequired = true;
                    }
                }
            }

            /// <summary>
            /// Insets the rectangle by TabPadding, where Horizontal is Left+Right and Vertical is
            /// Top+Bottom. There is no clamping, so padding larger than the bounds yields a
            /// negative width or height.
            /// </summary>
            private Rectangle GetTabAreaRect(Rectangle bounds)
            {
                var rect = bounds;

                rect.X += this.TabPadding.Left;
                rect.Y += this.TabPadding.Top;
                rect.Width -= this.TabPadding.Horizontal;
                rect.Height -= this.TabPadding.Vertical;

                return rect;
            }
        }

        /// <summary>
        /// Close-button template; all of its look comes from the drawer passed to the base.
        /// </summary>
        public class NWTabButtonTemplate : NWControlTemplate
        {
            public NWTabButtonTemplate(NWControl control)
                : base(control, new NWTabButtonDrawerVisualStyle())
            {
            }
        }

        /// <summary>
        /// Scroll-button template whose look comes entirely from its drawer.
        /// </summary>
        public class NWTabScrollButtonTemplate : NWControlTemplate
        {
            public NWTabScrollButtonTemplate(NWControl control)
                : base(control, new NWTabScrollButtonDrawerVisualStyle())
            {
            }
        }

        /// <summary>
        /// Drop-down button template whose look comes entirely from its drawer.
        /// </summary>
        public class NWDropDownButtonTemplate : NWControlTemplate
        {
            public NWDropDownButtonTemplate(NWControl control)
                : base(control, new NWDropDownButtonDrawerVisualStyle())
            {
            }
        }

        /// <summary>
        /// Horizontal tabs grow in width with their text, image and close button, and place the
        /// close button at the right edge.
        /// </summary>
        public class NWTabTemplateHorizontal : NWTabTemplate
        {
            protected NWTabTemplateHorizontal(NWControl control,
                INWControlDrawer drawer)
                : base(control, drawer)
            {
            }

            /// <summary>
            /// Returns Size.Empty for anything other than TabLayoutData, so a wrong argument
            /// measures as 0×0 instead of throwing.
            /// </summary>
            public override System.Drawing.Size Measure(object layoutData)
            {
                TabLayoutData tabLayoutData = layoutData as TabLayoutData;
                if (tabLayoutData == null)
                {
                    return Size.Empty;
                }

                // Draw info is created only to get the StringFormat that drawing uses, so the
                // measured text matches the rendered text. The subclass must return an
                // NWTabDrawInfo here, or reading TextFormat fails.
                NWTabDrawInfo drawInfo = this.CreateControlDrawInfo() as NWTabDrawInfo;

                // テキスト描画に使用する
                Graphics graphics = Graphics.FromHwnd(this.Control.Host.Owner.Handle);

                // Measures with a bold variant of the owner's font; a layout width of 0 places no
                // width limit on the string.
                SizeF stringSize = graphics.MeasureString(this.Control.Model.Text,
                    new Font(this.Control.Host.Owner.Font, FontStyle.Bold), 0, drawInfo.TextFormat);
                // The Graphics is used for this single measurement, so it is released right away.
                graphics.Dispose();

                stringSize.Width += this.TabPadding.Horizontal;
                stringSize.Height += this.TabPadding.Vertical;

                // 閉じるボタンを描くなら
                if (this.RootControl.ShowTabCloseButton)
                {
                    // Adds the full maximum button size plus spacing, independent of the size that
                    // layout will actually use.
                    stringSize.Width += CloseButtonMaxSize + TabSpacing;
                }

                if (this.Control.Image != null)
                {
                    // Adds the image's width plus the same spacing.
                    stringSize.Width += this.Control.Image.Size.Width + TabSpacing;
                }

                // The minimum width is applied first and the maximum last, so ItemMaxWidth wins
                // when it is below ItemSize.Width. Example: text 40 + padding 12 + button 17 = 69
                // is raised to 80 when ItemSize.Width is 80; height only has a lower limit.
                if (stringSize.Width < tabLayoutData.ItemSize.Width)
                {
                    stringSize.Width = tabLayoutData.ItemSize.Width;
                }

                if (stringSize.Width > tabLayoutData.ItemMaxWidth)
                {
                    stringSize.Width = tabLayoutData.ItemMaxWidth;
                }

                if (stringSize.Height < tabLayoutData.ItemSize.Height)
                {
                    stringSize.Height = tabLayoutData.ItemSize.Height;
                }

                // Rounds up, so a measured width of 69.2 becomes 70 and the text is never cut by
                // truncation.
                return new Size((int)Math.Ceiling(stringSize.Width),
                    (int)Math.Ceiling(stringSize.Height));
            }

            /// <summary>
            /// Right-aligns and vertically centres the button. Example: inner (6,4,68,19) with a
            /// 13×13 button gives X = 74−13 = 61 and Y = 4+(19−13)/2 = 7; integer division floors
            /// any odd gap.
            /// </summary>
            protected override void PerformLayoutInternal(Rectangle innerRect,
                Size buttonSize)
            {
                // 「閉じる」ボタンを右に出す
                Rectangle buttonRect = Rectangle.Empty;

                if (this.RootControl.ShowTabCloseButton)
                {
                    // 右に配置
                    buttonRect.X = innerRect.Right - buttonSize.Width;
                    buttonRect.Y = innerRect.Top + (innerRect.Height - buttonSize.Height) / 2;
                    buttonRect.Width = buttonSize.Width;
                    buttonRect.Height = buttonSize.Height;
                }

                // Bounds are always assigned, so hiding close buttons collapses the button to
                // Rectangle.Empty on the next layout.
                this.Control.CloseButton.Bounds = buttonRect;
            }
        }



        // 上タブテンプレート
        public class NWTabPanelTemplateTop : NWTabPanelTemplateHorizontal
        {
            /// <summary>
            /// Top tab-strip panel template, drawn by NWTabPanelDrawerTop.
            /// </summary>
            public NWTabPanelTemplateTop(NWControl control)
                : base(control, new NWTabPanelDrawerTop())
            {
            }

            /// <summary>
            /// Factory returning a new template on each call.
            /// </summary>
            public static INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabPanelTemplateTop(control);
            }

            /// <summary>
            /// The border is the bottom band of the panel in absolute coordinates, with the
            /// inherited Padding.Bottom as its height. Example: absolute (0,0,300,28) with
            /// Padding.Bottom 3 gives (0,25,300,3).
            /// </summary>
            protected override NWControlDrawInfo CreateControlDrawInfo()
            {
                var rect = this.Control.AbsoluteBounds;

                rect.Y = rect.Bottom - Padding.Bottom;
                rect.Height = Padding.Bottom;

                return new NWTabPanelDrawInfo(this.Control)
                {
                    BorderRect = rect
                };
            }
        }
        // タブテンプレート
        public class NWTabTemplateTop : NWTabTemplateHorizontal
        {
            /// <summary>
            /// Top tab template, drawn by NWTabDrawerTop.
            /// </summary>
            public NWTabTemplateTop(NWControl control)
                : base(control, new NWTabDrawerTop())
            {
            }

            /// <summary>
            /// Factory returning a new top tab template.
            /// </summary>
            public static INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabTemplateTop(control);
            }

            /// <summary>
            /// Shares NWTabTopDrawInfo.TabPadding so measuring and layout use the same insets as
            /// drawing.
            /// </summary>
            protected override Padding TabPadding
            {
                get { return NWTabTopDrawInfo.TabPadding; }
            }

            /// <summary>
            /// A selected top tab grows 2 px left, 2 px right, 2 px up and 1 px down. Example:
            /// (10,5,80,20) becomes (8,3,84,23).
            /// </summary>
            protected override Rectangle ExpandBounds(Rectangle bounds)
            {
                var rect = bounds;

                rect.X -= 2;
                rect.Y -= 2;
                rect.Width += 4;
                rect.Height += 3;

                return rect;
            }

            /// <summary>
            /// Exact inverse of ExpandBounds: (8,3,84,23) returns to (10,5,80,20).
            /// </summary>
            protected override Rectangle RestoreBounds(Rectangle bounds)
            {
                var rect = bounds;

                rect.X += 2;
                rect.Y += 2;
                rect.Width -= 4;
                rect.Height -= 3;

                return rect;
            }

            /// <summary>
            /// Centres the text vertically, keeps it on one line and trims it with an ellipsis;
            /// Measure uses this same format.
            /// </summary>
            protected override NWControlDrawInfo CreateControlDrawInfo()
            {
                var drawInfoText = new NWTabTopDrawInfo(this.Control);

                drawInfoText.TextFormat.LineAlignment = StringAlignment.Center;
                drawInfoText.TextFormat.FormatFlags = StringFormatFlags.NoWrap;
                drawInfoText.TextFormat.Trimming = StringTrimming.EllipsisCharacter;

                return drawInfoText;
            }
        }

        // 下タブパネルテンプレート
        public class NWTabPanelTemplateBottom : NWTabPanelTemplateHorizontal
        {
            /// <summary>
            /// Bottom tab-strip panel template, drawn by NWTabPanelDrawerBottom.
            /// </summary>
            public NWTabPanelTemplateBottom(NWControl control)
                : base(control, new NWTabPanelDrawerBottom())
            {
            }

            /// <summary>
            /// Factory returning a new bottom panel template.
            /// </summary>
            public static INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabPanelTemplateBottom(control);
            }


            /// <summary>
            /// The border is the top band of the panel, with the inherited Padding.Top as its
            /// height; X, Y and width stay those of the absolute bounds.
            /// </summary>
            protected override NWControlDrawInfo CreateControlDrawInfo()
            {
                var boundsAbs = this.Control.AbsoluteBounds;

                boundsAbs.Height = Padding.Top;

                return new NWTabPanelDrawInfo(this.Control)
                {
                    BorderRect = boundsAbs
                };
            }
        }

        // 下タブテンプレート
        public class NWTabTemplateBottom : NWTabTemplateHorizontal
        {
            /// <summary>
            /// Bottom tab template, drawn by NWTabDrawerBottom.
            /// </summary>
            public NWTabTemplateBottom(NWControl control)
                : base(control, new NWTabDrawerBottom())
            {
            }

            /// <summary>
            /// Factory returning a new bottom tab template.
            /// </summary>
            public static INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabTemplateBottom(control);
            }

            /// <summary>
            /// Padding with the larger inset at the bottom, matching NWTabBottomDrawInfo.
            /// </summary>
            protected override Padding TabPadding
            {
                get { return NWTabBottomDrawInfo.TabPadding; }
            }

            /// <summary>
            /// A selected bottom tab grows 2 px left and right, 1 px up and 2 px down (Y−1,
            /// height+3).
            /// </summary>
            protected override Rectangle ExpandBounds(Rectangle bounds)
            {
                var rect = bounds;

                rect.X -= 2;
                rect.Y -= 1;
                rect.Width += 4;
                rect.Height += 3;

                return rect;
            }

            /// <summary>
            /// Exact inverse of the bottom ExpandBounds.
            /// </summary>
            protected override Rectangle RestoreBounds(Rectangle bounds)
            {
                var rect = bounds;

                rect.X += 2;
                rect.Y += 1;
                rect.Width -= 4;
                rect.Height -= 3;

                return rect;
            }

            /// <summary>
            /// Same single-line, centred, ellipsis-trimmed format as the top tab.
            /// </summary>
            protected override NWControlDrawInfo CreateControlDrawInfo()
            {
                var drawInfoText = new NWTabBottomDrawInfo(this.Control);

                drawInfoText.TextFormat.LineAlignment = StringAlignment.Center;
                drawInfoText.TextFormat.FormatFlags = StringFormatFlags.NoWrap;
                drawInfoText.TextFormat.Trimming = StringTrimming.EllipsisCharacter;

                return drawInfoText;
            }
        }

        /// <summary>
        /// Horizontal panel for the minimized state: a plain NWControlDrawer and no border draw
        /// info of its own.
        /// </summary>
        public class NWTabPanelTemplateHorizontalMinimized : NWTabPanelTemplateHorizontal
        {
            public NWTabPanelTemplateHorizontalMinimized(NWControl control)
                : base(control, new NWControlDrawer())
            {
            }

            /// <summary>
            /// Factory returning a new minimized horizontal panel template.
            /// </summary>
            public static INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabPanelTemplateHorizontalMinimized(control);
            }
        }



        /// <summary>
        /// Vertical tabs mirror the horizontal ones: their length runs along Height, and the close
        /// button sits at the bottom.
        /// </summary>
        public class NWTabTemplateVertical : NWTabTemplate
        {
            protected NWTabTemplateVertical(NWControl control,
                INWControlDrawer drawer)
                : base(control, drawer)
            {
            }

            /// <summary>
            /// Same measuring steps as the horizontal version, with the axes swapped. ItemSize is
            /// read as a horizontal size turned on its side: ItemSize (80,24) gives a vertical tab
            /// at least 24 wide and 80 tall, and ItemMaxWidth caps its height.
            /// </summary>
            public override System.Drawing.Size Measure(object layoutData)
            {
                TabLayoutData tabLayoutData = layoutData as TabLayoutData;
                if (tabLayoutData == null)
                {
                    return Size.Empty;
                }

                NWTabDrawInfo drawInfo = this.CreateControlDrawInfo() as NWTabDrawInfo;

                // テキスト描画に使用する
                Graphics graphics = Graphics.FromHwnd(this.Control.Host.Owner.Handle);

                SizeF stringSize = graphics.MeasureString(this.Control.Model.Text,
                    new Font(this.Control.Host.Owner.Font, FontStyle.Bold), 0, drawInfo.TextFormat);
                graphics.Dispose();

                stringSize.Width += this.TabPadding.Horizontal;
                stringSize.Height += this.TabPadding.Vertical;

                // 閉じるボタンを描くなら
                if (this.RootControl.ShowTabCloseButton)
                {
                    // The close button and its spacing extend the tab's length, which is its
                    // height.
                    stringSize.Height += CloseButtonMaxSize + TabSpacing;
                }

                if (this.Control.Image != null)
                {
                    // The image's height plus spacing is also added to the length.
                    stringSize.Height += this.Control.Image.Size.Height + TabSpacing;
                }

                // Width is the tab's thickness, so its lower limit is ItemSize.Height.
                if (stringSize.Width < tabLayoutData.ItemSize.Height)
                {
                    stringSize.Width = tabLayoutData.ItemSize.Height;
                }

                if (stringSize.Height < tabLayoutData.ItemSize.Width)
                {
                    stringSize.Height = tabLayoutData.ItemSize.Width;
                }

                // The cap is applied after the minimum, so it wins if the two conflict.
                if (stringSize.Height > tabLayoutData.ItemMaxWidth)
                {
                    stringSize.Height = tabLayoutData.ItemMaxWidth;
                }

                // Rounds up both dimensions, as in the horizontal measure.
                return new Size((int)Math.Ceiling(stringSize.Width),
                    (int)Math.Ceiling(stringSize.Height));
            }

            /// <summary>
            /// Centres the button horizontally and aligns it to the bottom. Example: inner
            /// (4,6,19,68) with a 13×13 button gives X = 4+(19−13)/2 = 7 and Y = 74−13 = 61.
            /// </summary>
            protected override void PerformLayoutInternal(Rectangle innerRect,
                Size buttonSize)
            {
                // 「閉じる」ボタンを下に出す
                Rectangle buttonRect = Rectangle.Empty;

                if (this.RootControl.ShowTabCloseButton)
                {
                    // 下に配置
                    buttonRect.X = innerRect.Left + (innerRect.Width - buttonSize.Width) / 2;
                    buttonRect.Y = innerRect.Bottom - buttonSize.Height;
                    buttonRect.Width = buttonSize.Width;
                    buttonRect.Height = buttonSize.Height;
                }

                // Always assigned, so the button collapses to Empty when close buttons are off.
                this.Control.CloseButton.Bounds = buttonRect;
            }
        }
        // 左タブパネルテンプレート
        public class NWTabPanelTemplateLeft : NWTabPanelTemplateVertical
        {
            /// <summary>
            /// Left tab-strip panel template, drawn by NWTabPanelDrawerLeft.
            /// </summary>
            public NWTabPanelTemplateLeft(NWControl control)
                : base(control, new NWTabPanelDrawerLeft())
            {
            }

            /// <summary>
            /// Static factory; which CreateInstance runs depends on the type name used at the call
            /// site.
            /// </summary>
            public static new INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabPanelTemplateLeft(control);
            }


            /// <summary>
            /// The border is the right band of the panel, with the inherited Padding.Right as its
            /// width. Example: absolute (0,0,30,200) with Padding.Right 3 gives (27,0,3,200).
            /// </summary>
            protected override NWControlDrawInfo CreateControlDrawInfo()
            {
                var rect = this.Control.AbsoluteBounds;

                rect.X = rect.Right - Padding.Right;
                rect.Width = Padding.Right;

                return new NWTabPanelDrawInfo(this.Control)
                {
                    BorderRect = rect
                };
            }
        }
        // タブテンプレート
        public class NWTabTemplateLeft : NWTabTemplateVertical
        {
            /// <summary>
            /// Left tab template, drawn by NWTabDrawerLeft.
            /// </summary>
            public NWTabTemplateLeft(NWControl control)
                : base(control, new NWTabDrawerLeft())
            {
            }

            /// <summary>
            /// Factory returning a new left tab template.
            /// </summary>
            public static new INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabTemplateLeft(control);
            }

            /// <summary>
            /// Uses the left draw info's padding for measuring and layout.
            /// </summary>
            protected override Padding TabPadding
            {
                get { return NWTabLeftDrawInfo.TabPadding; }
            }

            /// <summary>
            /// A selected left tab grows 2 px left, 1 px right, and 2 px up and down (X−2, width+3,
            /// Y−2, height+4).
            /// </summary>
            protected override Rectangle ExpandBounds(Rectangle bounds)
            {
                var rect = bounds;

                rect.X -= 2;
                rect.Y -= 2;
                rect.Width += 3;
                rect.Height += 4;

                return rect;
            }

            /// <summary>
            /// Exact inverse of the left ExpandBounds.
            /// </summary>
            protected override Rectangle RestoreBounds(Rectangle bounds)
            {
                var rect = bounds;

                rect.X += 2;
                rect.Y += 2;
                rect.Width -= 3;
                rect.Height -= 4;

                return rect;
            }

            /// <summary>
            /// Adds DirectionVertical so the text runs down the tab, keeping the no-wrap and
            /// ellipsis rules of the horizontal tabs.
            /// </summary>
            protected override NWControlDrawInfo CreateControlDrawInfo()
            {
                var drawInfoText = new NWTabLeftDrawInfo(this.Control);

                drawInfoText.TextFormat.LineAlignment = StringAlignment.Center;
                drawInfoText.TextFormat.FormatFlags =
                    StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap;
                drawInfoText.TextFormat.Trimming = StringTrimming.EllipsisCharacter;

                return drawInfoText;
            }
        }

        // 右タブパネルテンプレート
        public class NWTabPanelTemplateRight : NWTabPanelTemplateVertical
        {
            /// <summary>
            /// Right tab-strip panel template, drawn by NWTabPanelDrawerRight.
            /// </summary>
            public NWTabPanelTemplateRight(NWControl control)
                : base(control, new NWTabPanelDrawerRight())
            {
            }

            /// <summary>
            /// Factory returning a new right panel template.
            /// </summary>
            public static new INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabPanelTemplateRight(control);
            }


            /// <summary>
            /// The border is the left band of the panel, with the inherited Padding.Left as its
            /// width; X and Y stay at the absolute origin of the panel.
            /// </summary>
            protected override NWControlDrawInfo CreateControlDrawInfo()
            {
                var rect = this.Control.AbsoluteBounds;

                rect.Width = Padding.Left;

                return new NWTabPanelDrawInfo(this.Control)
                {
                    BorderRect = rect
                };
            }
        }

        // 右タブテンプレート
        public class NWTabTemplateRight : NWTabTemplateVertical
        {
            /// <summary>
            /// Right tab template, drawn by NWTabDrawerRight.
            /// </summary>
            public NWTabTemplateRight(NWControl control)
                : base(control, new NWTabDrawerRight())
            {
            }

            /// <summary>
            /// Factory returning a new right tab template.
            /// </summary>
            public static new INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabTemplateRight(control);
            }

            /// <summary>
            /// Uses the right draw info's padding for measuring and layout.
            /// </summary>
            protected override Padding TabPadding
            {
                get { return NWTabRightDrawInfo.TabPadding; }
            }

            /// <summary>
            /// A selected right tab grows 1 px left, 2 px right, and 2 px up and down (X−1,
            /// width+3, Y−2, height+4).
            /// </summary>
            protected override Rectangle ExpandBounds(Rectangle bounds)
            {
                var rect = bounds;

                rect.X -= 1;
                rect.Y -= 2;
                rect.Width += 3;
                rect.Height += 4;

                return rect;
            }

            /// <summary>
            /// Exact inverse of the right ExpandBounds.
            /// </summary>
            protected override Rectangle RestoreBounds(Rectangle bounds)
            {
                var rect = bounds;

                rect.X += 1;
                rect.Y += 2;
                rect.Width -= 3;
                rect.Height -= 4;

                return rect;
            }

            /// <summary>
            /// Vertical, single-line, ellipsis-trimmed text format, the same as the left tab.
            /// </summary>
            protected override NWControlDrawInfo CreateControlDrawInfo()
            {
                var drawInfoText = new NWTabRightDrawInfo(this.Control);

                drawInfoText.TextFormat.LineAlignment = StringAlignment.Center;
                    drawInfoText.TextFormat.FormatFlags =
                StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap;
                drawInfoText.TextFormat.Trimming = StringTrimming.EllipsisCharacter;

                return drawInfoText;
            }
        }

        /// <summary>
        /// Vertical panel for the minimized state: a plain NWControlDrawer and no border draw info.
        /// </summary>
        public class NWTabPanelTemplateVerticalMinimized : NWTabPanelTemplateVertical
        {
            public NWTabPanelTemplateVerticalMinimized(NWControl control)
                : base(control, new NWControlDrawer())
            {
            }

            /// <summary>
            /// Factory returning a new minimized vertical panel template.
            /// </summary>
            public static INWControlTemplate CreateInstance(NWControl control)
            {
                return new NWTabPanelTemplateVerticalMinimized(control);
            }
        }

        /// <summary>
        /// Carries the absolute border strip that the side panel templates compute.
        /// </summary>
        public class NWTabPanelDrawInfo : NWControlDrawInfo
        {
            private Rectangle borderRect = Rectangle.Empty;

            public NWTabPanelDrawInfo(NWControl tabPanel) : base(tabPanel)
            {
            }

            /// <summary>
            /// Rectangle.Empty until the creating template sets it in an object initializer.
            /// </summary>
            public Rectangle BorderRect
            {
                get { return this.borderRect; }
                set { this.borderRect = value; }
            }
        }



        /// <summary>
        /// Base for tab draw data. Every rectangle is derived from the tab's absolute bounds, minus
        /// the per-side Padding.
        /// </summary>
        public abstract class NWTabDrawInfo : NWControlDrawInfo
        {
            /// <summary>
            /// Padding pieces: 6 at both ends of a tab, and 4 and 1 on its two other sides. The top
            /// tab uses Top 4 and Bottom 1; the bottom tab swaps them.
            /// </summary>
            protected const int TabPaddingBackForth = 6;
            protected const int TabPaddingOver = 4;
            protected const int TabPaddingUnder = 1;

            /// <summary>
            /// Wraps an NWTab so that Control can be narrowed back to NWTab.
            /// </summary>
            public NWTabDrawInfo(NWTab tab)
                : base(tab)
            {
            }

            /// <summary>
            /// The wrapped tab as NWTab, which every rectangle below reads.
            /// </summary>
            public NWTab Control
            {
                get { return base.Control as NWTab; }
            }

            public Image Image
            {
                get { return this.Control.Image; }
            }

            /// <summary>
            /// One StringFormat per draw-info instance, changed in place by the tab templates after
            /// construction.
            /// </summary>
            private StringFormat textFormat = new StringFormat();
            public StringFormat TextFormat
            {
                get { return this.textFormat; }
                set
                {
                    // Rejecting null keeps TextFormat always usable by measuring and drawing code.
                    if (null == value)
                    {
                        throw new ArgumentNullException();
                    }
                    
                    this.textFormat = value;
                }    
            }

            public abstract Rectangle TextRect
            {
                get;
            }

            public bool Visible
            {
                get { return this.Control.Visible; }
            }

            /// <summary>
            /// Follows the tab's selection, not the root's ShowTabCloseButton setting.
            /// </summary>
            public bool CloseButtonVisible
            {
                get { return this.Control.Selected; }
            }

            public abstract Rectangle ImageRect
            {
                get;
            }

            // 背景を描画するための領域
            public Rectangle BackgroundRect
            {
                get
                {
                    // Uses absolute bounds, so draw rectangles are in absolute coordinates, unlike
                    // the tab-local rectangle the templates use for the button.
                    return this.Control.AbsoluteBounds;
                }
            }

            /// <summary>
            /// Same values as the template constants; changing only one side makes measured and
            /// drawn layouts disagree.
            /// </summary>
            public const int CloseButtonMaxSize = 13;
            public const int TabSpacing = 4;
            
            /// <summary>
            /// Padding.Empty by default; the top and bottom draw infos return their TabPadding.
            /// </summary>
            protected virtual Padding Padding
            {
                get { return Padding.Empty; }
            }

            /// <summary>
            /// Example: absolute bounds (100,0,80,24) with padding (6,4,6,1) give an inner
            /// rectangle of (106,4,68,19).
            /// </summary>
            protected Rectangle InnerRect
            {
                get
                {
                    var rect = this.BackgroundRect;

                    rect.X += this.Padding.Left;
                    rect.Y += this.Padding.Top;
                    rect.Width -= this.Padding.Horizontal;
                    rect.Height -= this.Padding.Vertical;

                    return rect;
                }
            }

            /// <summary>
            /// Size.Empty when the tab has no image, so callers can add it without a null check.
            /// </summary>
            protected Size ImageSize
            {
                get
                {
                    return (this.Control.Image == null) ?
                        Size.Empty : this.Control.Image.Size;
                }
            }
        }

        /// <summary>
        /// Lays out a horizontal tab as image at the left, then text, ending at the close button or
        /// at the right edge of the inner area.
        /// </summary>
        public class NWTabHorizontalDrawInfo : NWTabDrawInfo
        {
            public NWTabHorizontalDrawInfo(NWTab tab)
                : base(tab)
            {
            }

            public override Rectangle TextRect
            {
                get
                {
                    var innerRect = this.InnerRect;
                    var imageRect = this.ImageRect;

                    var textRect = innerRect;

                    // Starts the text after the image plus spacing. Example: a 16 px image at
                    // X=106 puts the text at X=126.
                    if (0 < imageRect.Width)
                    {
                        textRect.X = imageRect.Right + TabSpacing;
                    }

                    // Stops the text at the close button's absolute left edge, so this rectangle
                    // depends on the button bounds that the template's layout has already set.
                    if (this.Control.CloseButton.Visible)
                    {
                        var closeButtonRect = this.Control.CloseButton.AbsoluteBounds;
                        textRect.Width = closeButtonRect.Left - textRect.X;
                    }
                    else
                    {
                        // Without a visible button, the text runs to the right edge of the inner
                        // area.
                        textRect.Width = innerRect.Right - textRect.X;
                    }

                    // Moves the text down one pixel without reducing its height, so it extends 1
                    // px below the inner area.
                    textRect.Y += 1;

                    return textRect;
                }
            }

            /// <summary>
            /// Places the image at the inner left edge, vertically centred. Example: inner top 4,
            /// height 19 and a 16 px image give Y = 4+(19−16)/2 = 5.
            /// </summary>
            public override Rectangle ImageRect
            {
                get
                {
                    if (this.Control.Image == null)
                    {
                        return Rectangle.Empty;
                    }

                    var innerRect = this.InnerRect;
                    var imageSize = this.ImageSize;

                    var rect = new Rectangle();

                    rect.X = innerRect.Left;
                    rect.Y = innerRect.Top + (innerRect.Height - imageSize.Height) / 2;
                    rect.Width = imageSize.Width;
                    rect.Height = imageSize.Height;


                    return rect;
                }
            }
        }

        /// <summary>
        /// Draw info for top tabs, using the top padding.
        /// </summary>
        public class NWTabTopDrawInfo : NWTabHorizontalDrawInfo
        {
            public NWTabTopDrawInfo(NWTab tab)
                : base(tab)
            {
            }

            protected override Padding Padding
            {
                get { return TabPadding; }
            }

            /// <summary>
            /// Left 6, Top 4, Right 6, Bottom 1.
            /// </summary>
            public static readonly Padding TabPadding =
                new Padding(TabPaddingBackForth, TabPaddingOver,
                    TabPaddingBackForth, TabPaddingUnder);
        }

        /// <summary>
        /// Draw info for bottom tabs, using the bottom padding.
        /// </summary>
        public class NWTabBottomDrawInfo : NWTabHorizontalDrawInfo
        {
            public NWTabBottomDrawInfo(NWTab tab)
                : base(tab)
            {
            }

            protected override Padding Padding
            {
                get { return TabPadding; }
            }

            /// <summary>
            /// Left 6, Top 1, Right 6, Bottom 4: the top padding with its vertical insets swapped.
            /// </summary>
            public static readonly Padding TabPadding =
                new Padding(TabPaddingBackForth, TabPaddingUnder,
                    TabPaddingBackForth, TabPaddingOver);
        }



        public partial class NWTabVerticalDrawInfo : NWTabDrawInfo
        {
            /// <summary>
            /// Draw info for left and right tabs, built on the shared NWTabDrawInfo members.
            /// </summary>
            public NWTabVerticalDrawInfo(NWTab tab)
                : base(tab)
            {
            }
        }
        #endregion
    }
}
