/*
 * Paints the tabs, tab panel edges, close buttons and scroll buttons of the windowless
 * NWTabControl, each drawer handling one kind of part. NWTabDrawer fills and outlines a tab along
 * a GraphicsPath that it caches against the last background rectangle, and it rebuilds the path
 * and the brushes and font when that rectangle changes. The horizontal and vertical subclasses set
 * the direction of the selected-tab gradient, and the Top, Bottom, Left and Right drawers shape a
 * tab outline and a panel border that stay open on the side where tab and panel meet. The
 * visual-style drawers use VisualStyleRenderer when the platform supports it, and ControlPaint
 * otherwise.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    /// <summary>
    /// タブコントロールを表します。
    /// </summary>
    public partial class NWTabControl : NWControlRoot
    {
        /// <summary>
        /// <see cref="NWTabControl"/>を描画するための抽象クラスです。
        /// </summary>
        public abstract partial class NWTabDrawer : NWControlDrawer
        {
            /// <summary>
            /// Background rectangle of the most recently drawn tab, compared against the next call
            /// to decide whether the cached path is still valid; it starts as Rectangle.Empty, but
            /// the first call rebuilds anyway because no path exists yet.
            /// </summary>
            private Rectangle backRect = Rectangle.Empty;

            /// <summary>
            /// <see cref="NWTabDrawer"/>クラスの新しいインスタンスを初期化します。
            /// </summary>
            protected NWTabDrawer()
            {
            }

            /// <summary>
            /// <see cref="NWTabControl"/>のタブを描画します。
            /// </summary>
            private void DrawTab(Graphics g, NWTabControl.NWTabDrawInfo drawInfo)
            {
                // The cache holds a single path, so if one drawer paints several tabs of different
                // sizes in turn, every call whose rectangle differs from the previous one disposes
                // and rebuilds it.
                if (graphicsPath == null || drawInfo.BackgroundRect != backRect)
                {
                    if (graphicsPath != null)
                    {
                        // The old path is disposed before it is replaced, so its GDI+ resources
                        // are released.
                        graphicsPath.Dispose();
                    }

                    graphicsPath = CreateBackgroundPath(drawInfo);
                    // UpdateDrawComponent runs again after every rebuild, not only when something
                    // is missing, so the brushes and the font follow the new rectangle as well.
                    UpdateDrawComponent(drawInfo.Control);
                }
                else if (unselectedBrush == null || selectedBrush == null || textFont == null || textBrush == null)
                {
                    // With an unchanged rectangle, the components are refreshed only if one of the
                    // brushes or the font is still null.
                    UpdateDrawComponent(drawInfo.Control);
                }

                Pen borderPen;
                Brush backBrush;

                // Enabled tabs that are selected or under the mouse get the theme border and the
                // selected brush, while other enabled tabs get the ControlDark border and the
                // unselected brush. Disabled tabs use a plain Control-colored fill whatever their
                // selection state.
                if (drawInfo.Control.Enabled)
                {
                    if (drawInfo.Control.Selected || drawInfo.Control.Hot)
                    {
                        borderPen = new Pen(NWColor.ThemeBorder);
                        backBrush = selectedBrush;
                    }
                    else
                    {
                        borderPen = SystemPens.ControlDark;
                        backBrush = unselectedBrush;
                    }
                }
                else
                {
                    borderPen = SystemPens.ControlDark;
                    backBrush = new SolidBrush(SystemColors.Control);
                }

                Font font;
                // The separate textFont is used only for the selected tab, and only when the
                // owning tab control turns on SelectionExpression; all other tabs use the host
                // owner's font.
                if (drawInfo.Control.Selected && (drawInfo.Control.Root as NWTabControl).SelectionExpression)
                {
                    font = textFont;
                }
                else
                {
                    font = drawInfo.Control.Host.Owner.Font;
                }

                // The caller's clip region is saved so that it can be put back after the tab has
                // been painted inside its own ClipRect.
                Region rgn = g.Clip;

                g.SetClip(drawInfo.ClipRect);
                {
                    // FillPath closes the open outline internally, so the fill also covers the
                    // side that the outline leaves open.
                    g.FillPath(backBrush, graphicsPath);

                    SmoothingMode mode = g.SmoothingMode;
                    // Only the border stroke is antialiased, and the previous smoothing mode is
                    // restored straight afterwards so later drawing on the same Graphics is not
                    // affected.
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    {
                        g.DrawPath(borderPen, graphicsPath);
                    }
                    g.SmoothingMode = mode;

                    // The text brush is the same for every state; only the font and the background
                    // change with selection.
                    g.DrawString(drawInfo.Control.Model.Text, font, textBrush, drawInfo.TextRect, drawInfo.TextFormat);

                    if (drawInfo.Image != null)
                    { 
                        g.DrawImage(drawInfo.Image, drawInfo.ImageRect);
                    }
                }
                g.Clip = rgn;

                // Recorded last, after painting, so the next call compares against the rectangle
                // that this path was built for.
                backRect = drawInfo.BackgroundRect;
            }

            /// <summary>
            /// <paramref name="rect"/>の範囲を<paramref name="color"/>色で描画する選択されている時の<see cref="Brush"/>を作成します。 
            /// </summary>
            /// <param name="rect">作成する<see cref="Brush"/>の描画範囲。</param>
            /// <param name="color">描画色。</param>
            /// <returns>背景色を描画する選択されている時の<see cref="Brush"/>。</returns>
            protected virtual Brush CreateBrush(Rectangle rect, Color color)
            {
                // Produces a solid brush mixing the color with its ControlPaint.Dark shade using
                // weight 224 in NWColor.Blend; the rect argument is not used.
                return new SolidBrush(NWColor.Blend(color, ControlPaint.Dark(color), 224));
            }
        }

        /// <summary>
        /// <see cref="NWTabControl"/>クラスの上下に描画する抽象クラスです。 
        /// </summary>
        public abstract class NWTabHorizontalDrawer : NWTabDrawer
        {
            /// <summary>
            /// <paramref name="rect"/>の範囲を<paramref name="color"/>色で描画する選択されている時の<see cref="Brush"/>を作成します。 
            /// </summary>
            /// <param name="rect">作成する<see cref="Brush"/>の描画範囲。</param>
            /// <param name="color">描画色。</param>
            /// <returns>背景色を描画する選択されている時の<see cref="Brush"/>。</returns>
            protected override Brush CreateSelectedBrush(Rectangle rect, Color color)
            {
                // Blends the base color toward white with weight 64 to get the lighter band of the
                // gradient.
                Color halfWhite = NWColor.Blend(color, Color.White, 64);

                // Top to bottom: light from 0 to 40%, a steep change to the full color by 50%,
                // full color up to 70%, then a fade back to light at the bottom edge.
                var colorBlend = new ColorBlend
                {
                    Colors = new Color[] { halfWhite, halfWhite, color, color, halfWhite },
                    Positions = new float[] { 0.00f, 0.40f, 0.50f, 0.70f, 1.00f }
                };

                // The start and end colors given here are replaced by InterpolationColors, so the
                // five stops above define the whole vertical gradient.
                return new LinearGradientBrush(rect, color, color, LinearGradientMode.Vertical)
                {
                    InterpolationColors = colorBlend
                };
            }
        }

        /// <summary>
        /// <see cref="NWTabControl"/>クラスのパネルで上に描画する<see cref="NWTabPanelDrawer"/>クラスの派生クラスで。
        /// </summary>
        public class NWTabPanelDrawerTop : NWTabControl.NWTabPanelDrawer
        {
            /// <summary>
            /// 枠線を<paramref name="g"/>に描画します。
            /// </summary>
            /// <param name="g">描画を行う<see cref="Graphics"/>。</param>
            /// <param name="borderRect">枠線を表す<see cref="Rectangle"/>。</param>
            protected override void DrawEdge(Graphics g, Rectangle borderRect)
            {
                // Draws the left, top and right sides only and leaves the bottom side open.
                // Right-1 keeps the vertical line inside the rectangle, because Rectangle.Right is
                // one past the last pixel column.
                g.DrawLines(
                    EdgePen,
                    new Point[] {
                        new Point(borderRect.Left   , borderRect.Bottom),
                        new Point(borderRect.Left   , borderRect.Top),
                        new Point(borderRect.Right-1, borderRect.Top),
                        new Point(borderRect.Right-1, borderRect.Bottom)
                    });
            }
        }

        /// <summary>
        /// <see cref="NWTabControl"/>クラスのタブで上に描画する<see cref="NWTabDrawer"/>クラスの派生クラスで。
        /// </summary>
        public class NWTabDrawerTop : NWTabHorizontalDrawer
        {
            /// <summary>
            /// 背景色を描画する際に参照する<see cref="GraphicsPath"/>を作成します。
            /// </summary>
            /// <param name="drawInfo">作成に使用する描画に関する情報。</param>
            /// <returns>背景色を描画する際に参照する<see cref="GraphicsPath"/>。</returns>
            protected override GraphicsPath CreateBackgroundPath(NWTabDrawInfo drawInfo)
            {
                // The outline is moved down 2 pixels and made 2 shorter, and selected tabs lose 1
                // pixel of width instead of 2. Example: a selected BackgroundRect (0,0,60,20)
                // becomes (0,2,59,18).
                Rectangle rect = drawInfo.BackgroundRect;
                rect.Y += 2;
                rect.Width -= drawInfo.Control.Selected ? 1 : 2;
                rect.Height -= 2;

                GraphicsPath gp = new GraphicsPath();

                int cornerWdith;
                // Tabs larger than 4 pixels in both directions get a corner of 4 (arc box 8).
                // Smaller ones use the smaller side of the adjusted rect, e.g. a width of 4 and a
                // height of 20 give min(2, 18) = 2 for an unselected tab.
                if (4 < drawInfo.BackgroundRect.Width && 4 < drawInfo.BackgroundRect.Height)
                { 
                    cornerWdith = 4;
                }
                else
                { 
                    cornerWdith = Math.Min(rect.Width, rect.Height);
                }

                int corner = cornerWdith;
                int cornerCurve = cornerWdith * 2;

                // The path runs up the left side, around the top-left arc (180° to 270°), across
                // the top and around the top-right arc, then down the right side. With the example
                // rect, that is (0,20) to (0,6), then (4,2) to (55,2), then (59,6) to (59,20). The
                // bottom is never joined, so DrawPath leaves no border where the tab meets the
                // panel.
                gp.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Top + corner);
                gp.AddArc(rect.Left, rect.Top, cornerCurve, cornerCurve, 180.0f, 90.0f);
                gp.AddLine(rect.Left + corner, rect.Top, rect.Right - corner, rect.Top);
                gp.AddArc(rect.Right - cornerCurve, rect.Top, cornerCurve, cornerCurve, 270.0f, 90.0f);

                gp.AddLine(rect.Right, rect.Top + corner, rect.Right, rect.Bottom);

                return gp;
            }
        }

        /// <summary>
        /// <see cref="NWTabControl"/>クラスのパネルで下に描画する<see cref="NWTabPanelDrawer"/>クラスの派生クラスで。
        /// </summary>
        public class NWTabPanelDrawerBottom : NWTabControl.NWTabPanelDrawer
        {
            /// <summary>
            /// 枠線を<paramref name="g"/>に描画します。
            /// </summary>
            /// <param name="g">描画を行う<see cref="Graphics"/>。</param>
            /// <param name="borderRect">枠線を表す<see cref="Rectangle"/>。</param>
            protected override void DrawEdge(Graphics g, Rectangle borderRect)
            {
                // Draws the left, bottom and right sides and leaves the top open, which mirrors
                // the top-panel edge.
                g.DrawLines(EdgePen,
                    new Point[] { 
                        new Point( borderRect.Left   , borderRect.Top ), 
                        new Point( borderRect.Left   , borderRect.Bottom ), 
                        new Point( borderRect.Right-1, borderRect.Bottom ), 
                        new Point( borderRect.Right-1, borderRect.Top ) 
                    });
            }
        }

        /// <summary>
        /// <see cref="NWTabControl"/>クラスのタブで下に描画する<see cref="NWTabDrawer"/>クラスの派生クラスで。
        /// </summary>
        public class NWTabDrawerBottom : NWTabHorizontalDrawer
        {
            /// <summary>
            /// 背景色を描画する際に参照する<see cref="GraphicsPath"/>を作成します。
            /// </summary>
            /// <param name="drawInfo">作成に使用する描画に関する情報。</param>
            /// <returns>背景色を描画する際に参照する<see cref="GraphicsPath"/>。</returns>
            protected override GraphicsPath CreateBackgroundPath(NWTabDrawInfo drawInfo)
            {
                // Unlike the top drawer, the rectangle is not shifted; losing 2 pixels of height
                // moves only the bottom edge up.
                Rectangle rect = drawInfo.BackgroundRect;
                rect.Width -= drawInfo.Control.Selected ? 1 : 2;
                rect.Height -= 2;

                GraphicsPath gp = new GraphicsPath();

                int cornerWdith;

                // Here the value is used directly as the arc box size, so a corner of 8 gives a
                // radius of 4. A background of 4 pixels or less on either side uses 0 instead.
                if (4 < drawInfo.BackgroundRect.Width && 4 < drawInfo.BackgroundRect.Height)
                { 
                    cornerWdith = 8;
                }
                else
                { 
                    cornerWdith = 0;
                }

                int corner = cornerWdith;

                // Starts 1 pixel below the top and runs down the left side. The arcs have negative
                // sweeps, so they turn counterclockwise: from 180° (the left point) to 90° (the
                // bottom), then from 90° to 0° on the right. The path ends back up the right side,
                // again 1 pixel below the top, and stays open at the top facing the panel.
                gp.AddLine(rect.Left, rect.Top + 1, rect.Left, rect.Bottom - corner);
                gp.AddArc(rect.Left, rect.Bottom - corner, corner, corner, -180.0f, -90.0f);
                gp.AddLine(rect.Left + corner, rect.Bottom, rect.Right - corner, rect.Bottom);
                gp.AddArc(rect.Right - corner, rect.Bottom - corner, corner, corner, -270.0f, -90.0f);

                gp.AddLine(rect.Right, rect.Bottom - corner, rect.Right, rect.Top + 1);

                return gp;
            }
        }

        /// <summary>
        /// <see cref="NWTabControl"/>クラスの左右に描画する抽象クラスです。 
        /// </summary>
        public abstract class NWTabVerticalDrawer : NWTabDrawer
        {
            /// <summary>
            /// <paramref name="rect"/>の範囲を<paramref name="color"/>色で描画する選択されている時の<see cref="Brush"/>を作成します。 
            /// </summary>
            /// <param name="rect">作成する<see cref="Brush"/>の描画範囲。</param>
            /// <param name="color">描画色。</param>
            /// <returns>背景色を描画する選択されている時の<see cref="Brush"/>。</returns>
            protected override Brush CreateSelectedBrush(Rectangle rect, Color color)
            {
                // Uses the same lighter band as the horizontal drawers (weight 64 toward white),
                // but the gradient runs across the width.
                Color halfWhite = NWColor.Blend(color, Color.White, 64);

                // Left to right: light at 0, full color from 30% to 50%, then light again from 60%
                // to the right edge.
                var colorBlend = new ColorBlend
                {
                    Colors = new Color[] { halfWhite, color, color, halfWhite, halfWhite },
                    Positions = new float[] { 0.00f, 0.30f, 0.50f, 0.60f, 1.00f }
                };

                return new LinearGradientBrush(rect, color, color, LinearGradientMode.Horizontal)
                {
                    InterpolationColors = colorBlend
                };

            }
        }

        /// <summary>
        /// <see cref="NWTabControl"/>クラスのパネルで左に描画する<see cref="NWTabPanelDrawer"/>クラスの派生クラスで。
        /// </summary>
        public class NWTabPanelDrawerLeft : NWTabControl.NWTabPanelDrawer
        {
            /// <summary>
            /// 枠線を<paramref name="g"/>に描画します。
            /// </summary>
            /// <param name="g">描画を行う<see cref="Graphics"/>。</param>
            /// <param name="borderRect">枠線を表す<see cref="Rectangle"/>。</param>
            protected override void DrawEdge(Graphics g, Rectangle borderRect)
            {
                // Draws the top, left and bottom sides and leaves the right side open. Bottom-1
                // keeps the bottom line inside the rectangle.
                g.DrawLines(
                    EdgePen,
                    new Point[] {
                        new Point(borderRect.Right  , borderRect.Top),
                        new Point(borderRect.Left   , borderRect.Top),
                        new Point(borderRect.Left   , borderRect.Bottom-1),
                        new Point(borderRect.Right  , borderRect.Bottom-1),
                    });
            }
        }

        /// <summary>
        /// <see cref="NWTabControl"/>クラスのタブで左に描画する<see cref="NWTabDrawer"/>クラスの派生クラスで。
        /// </summary>
        public class NWTabDrawerLeft : NWTabVerticalDrawer
        {
            /// <summary>
            /// 背景色を描画する際に参照する<see cref="GraphicsPath"/>を作成します。
            /// </summary>
            /// <param name="drawInfo">作成に使用する描画に関する情報。</param>
            /// <returns>背景色を描画する際に参照する<see cref="GraphicsPath"/>。</returns>
            protected override GraphicsPath CreateBackgroundPath(NWTabDrawInfo drawInfo)
            {
                // The outline is moved 2 pixels right and made 2 narrower, and selected tabs lose
                // 1 pixel of height instead of 2. Example: a selected (0,0,20,60) becomes
                // (2,0,18,59).
                Rectangle rect = drawInfo.BackgroundRect;
                rect.X += 2;
                rect.Width -= 2;
                rect.Height -= drawInfo.Control.Selected ? 1 : 2;

                GraphicsPath gp = new GraphicsPath();

                // Same rule as the top drawer: 4 when the background exceeds 4 pixels in both
                // directions, otherwise the smaller side of the adjusted rect.
                int cornerWdith;
                if (4 < drawInfo.BackgroundRect.Width && 4 < drawInfo.BackgroundRect.Height)
                { 
                    cornerWdith = 4;
                }
                else
                { 
                    cornerWdith = Math.Min(rect.Width, rect.Height);
                }

                int corner = cornerWdith;
                int cornerCurve = cornerWdith * 2;

                // Runs from the bottom-right along the bottom, around the bottom-left arc (90° to
                // 180°), up the left side and around the top-left arc (180° to 270°), then right
                // along the top. The right side stays open facing the panel; with the example
                // rect, the path goes from (20,59) to (6,59) and ends at (20,0).
                gp.AddLine(rect.Right, rect.Bottom, rect.Left + corner, rect.Bottom);
                gp.AddArc(rect.Left, rect.Bottom - cornerCurve, cornerCurve, cornerCurve, 90.0f, 90.0f);
                gp.AddLine(rect.Left, rect.Bottom - corner, rect.Left, rect.Top + corner);

                gp.AddArc(rect.Left, rect.Top, cornerCurve, cornerCurve, 180.0f, 90.0f);
                gp.AddLine(rect.Left + corner, rect.Top, rect.Right, rect.Top);

                return gp;
            }
        }

        /// <summary>
        /// <see cref="NWTabControl"/>クラスのパネルで右に描画する<see cref="NWTabPanelDrawer"/>クラスの派生クラスで。
        /// </summary>
        public class NWTabPanelDrawerRight : NWTabControl.NWTabPanelDrawer
        {
            /// <summary>
            /// 枠線を<paramref name="g"/>に描画します。
            /// </summary>
            /// <param name="g">描画を行う<see cref="Graphics"/>。</param>
            /// <param name="borderRect">枠線を表す<see cref="Rectangle"/>。</param>
            protected override void DrawEdge(Graphics g, Rectangle borderRect)
            {
                // Draws the top, right and bottom sides and leaves the left side open, which
                // mirrors the left-panel edge.
                g.DrawLines(
                    EdgePen,
                    new Point[] {
                        new Point(borderRect.Left   , borderRect.Top),
                        new Point(borderRect.Right  , borderRect.Top),
                        new Point(borderRect.Right  , borderRect.Bottom-1),
                        new Point(borderRect.Left   , borderRect.Bottom-1),
                    });
            }
        }

        /// <summary>
        /// <see cref="NWTabControl"/>クラスのタブで右に描画する<see cref="NWTabDrawer"/>クラスの派生クラスで。
        /// </summary>
        public class NWTabDrawerRight : NWTabVerticalDrawer
        {
            /// <summary>
            /// 背景色を描画する際に参照する<see cref="GraphicsPath"/>を作成します。
            /// </summary>
            /// <param name="drawInfo">作成に使用する描画に関する情報。</param>
            /// <returns>背景色を描画する際に参照する<see cref="GraphicsPath"/>。</returns>
            protected override GraphicsPath CreateBackgroundPath(NWTabDrawInfo drawInfo)
            {
                // Only the width and height shrink; the left edge stays where it is because the
                // left side is the open side joining the panel.
                Rectangle rect = drawInfo.BackgroundRect;
                rect.Width -= 2;
                rect.Height -= drawInfo.Control.Selected ? 1 : 2;

                GraphicsPath gp = new GraphicsPath();

                int cornerWdith;
                if (4 < drawInfo.BackgroundRect.Width && 4 < drawInfo.BackgroundRect.Height)
                { 
                    cornerWdith = 4;
                }
                else
                {
                    cornerWdith = Math.Min(rect.Width, rect.Height);
                }

                int corner = cornerWdith;
                int cornerCurve = cornerWdith * 2;
                
                // Goes along the top to the top-right arc (270° to 360°), down the right side,
                // around the bottom-right arc (0° to 90°) and back left along the bottom, leaving
                // the left side open.
                gp.AddLine(rect.Left, rect.Top, rect.Right - corner, rect.Top);
                gp.AddArc(rect.Right - cornerCurve, rect.Top, cornerCurve, cornerCurve, 270.0f, 90.0f);
                gp.AddLine(rect.Right, rect.Top + corner, rect.Right, rect.Bottom - corner);

                gp.AddArc(rect.Right - cornerCurve, rect.Bottom - cornerCurve, cornerCurve, cornerCurve, 0.0f, 90.0f);
                gp.AddLine(rect.Right - corner, rect.Bottom, rect.Left, rect.Bottom);

                return gp;
            }
        }

        /// <summary>
        /// <see cref="NWTabControl"/>を描画するための汎用のクラスです。
        /// </summary>
        public class NWTabDrawerVisualStyle : NWControlDrawer
        {
            /// <summary>
            /// <see cref="NWTabDrawerVisualStyle"/>クラスの新しいインスタンスを初期化します。
            /// </summary>
            public NWTabDrawerVisualStyle()
            {

            }

            /// <summary>
            /// <see cref="NWTabControl"/>を描画します。
            /// </summary>
            protected override void OnDraw(Graphics g, NWControlDrawInfo drawInfo)
            {
                // Invisible controls are skipped, and so is any draw info that is not
                // NWTabDrawInfo, because the tab text and image rectangles come from that type.
                if (drawInfo.Control.Visible == false)
			    { 
                    return;
                }

			    if (!(drawInfo is NWTabDrawInfo))
			    { 
                    return;
                }

			    // Without visual style support the tab is drawn as a classic button, with no text
			    // or image.
			    if (VisualStyleRenderer.IsSupported == false)
			    { 
                    DrawClassicStyle(g, (NWTabDrawInfo)drawInfo);
                    return;
                }

			    DrawVisualStyle(g, (NWTabDrawInfo)drawInfo);
            }

            private void DrawVisualStyle(Graphics g, NWTabDrawInfo drawTabInfo)
            {
                // Selected is tested before Hot, so a selected tab under the mouse still renders
                // as Pressed. A new renderer is created on every draw.
                VisualStyleRenderer vsr = GetCurrentRenderer(drawTabInfo.Control);

                // Passing ClipRect limits the themed background to the visible part of the tab.
                vsr.DrawBackground(g, drawTabInfo.BackgroundRect, drawTabInfo.ClipRect);

                // Text is drawn only where TextRect overlaps ClipRect, and it is skipped
                // completely when they do not overlap.
                Rectangle rect = Rectangle.Intersect(drawTabInfo.TextRect, drawTabInfo.ClipRect);
                if (!rect.IsEmpty)
                {
                    g.DrawString(
                            drawTabInfo.Control.Model.Text,
                            drawTabInfo.Control.Host.Owner.Font,
                            new SolidBrush(drawTabInfo.Control.Host.Owner.ForeColor),
                            rect,
                            drawTabInfo.TextFormat);
                }

                // The image is drawn at ImageRect without being clipped to ClipRect.
                if (drawTabInfo.Image != null)
                { 
                    g.DrawImage(drawTabInfo.Image, drawTabInfo.ImageRect);
                }
            }

            private void DrawClassicStyle(Graphics g, NWTabDrawInfo drawInfo)
            {
                ButtonState state;

                // Disabled takes priority over selected, so a disabled selected tab is shown as
                // Inactive rather than Pushed.
                if (drawInfo.Control.Enabled == false)
                {
                    state = ButtonState.Inactive;
                }
                else if (drawInfo.Control.Selected == true)
                {
                    state = ButtonState.Pushed;
                }
                else
                {
                    state = ButtonState.Normal;
                }

                // Uses AbsoluteBounds rather than BackgroundRect, so the classic button covers the
                // control's full bounds.
                ControlPaint.DrawButton(g, drawInfo.Control.AbsoluteBounds, state);
            }

            private VisualStyleRenderer GetCurrentRenderer(NWTab control)
            {
                if (control.Selected == true)
                { 
                    return new VisualStyleRenderer(VisualStyleElement.Tab.TabItem.Pressed);
                }

                if (control.Hot == true)
                { 
                    return new VisualStyleRenderer(VisualStyleElement.Tab.TabItem.Hot);
                }

                return new VisualStyleRenderer(VisualStyleElement.Tab.TabItem.Normal);
            }
        }

        /// <summary>
        /// <see cref="NWTab"/>を閉じるボタンを描画するための<see cref="NWControlDrawer"/>です。
        /// </summary>
        public class NWTabButtonDrawerVisualStyle : NWControlDrawer
        {
            /// <summary>
            /// <see cref="NWTabButtonDrawerVisualStyle"/>クラスの新しいインスタンスを初期化します。
            /// </summary>
            public NWTabButtonDrawerVisualStyle()
            {
            }

            /// <summary>
            /// <see cref="NWTab"/>を閉じるボタンを描画します。
            /// </summary>
            protected override void OnDraw(Graphics g, NWControlDrawInfo drawInfo)
            {
                if (drawInfo.Control.Visible == false)
			    { 
                    return;
                }

			    // This drawer checks the control type instead of the draw info type, and it
			    // ignores anything that is not an NWTabButton.
			    if (!(drawInfo.Control is NWTabButton))
			    { 
                    return;
                }

			    if (VisualStyleRenderer.IsSupported == false)
			    { 
                    DrawClassicStyle(g, drawInfo);
                    return;
                }

			    DrawVisualStyle(g, drawInfo);
            }

            private void DrawVisualStyle(Graphics g, NWControlDrawInfo drawInfo)
            {
                VisualStyleRenderer vsr = null;

                // Priority is disabled, then selected (Pressed), then hot, then normal, so one
                // state is chosen even when several flags are set.
                if (drawInfo.Control.Enabled == false)
                {
                    vsr = new VisualStyleRenderer(VisualStyleElement.Window.SmallCloseButton.Disabled);
                }
                else if (drawInfo.Control.Selected == true)
                {
                    vsr = new VisualStyleRenderer(VisualStyleElement.Window.SmallCloseButton.Pressed);
                }
                else if (drawInfo.Control.Hot == true)
                {
                    vsr = new VisualStyleRenderer(VisualStyleElement.Window.SmallCloseButton.Hot);
                }
                else
                {
                    vsr = new VisualStyleRenderer(VisualStyleElement.Window.SmallCloseButton.Normal);
                }

                // The themed small close-button glyph fills the control's absolute bounds, with no
                // clip rectangle passed.
                vsr.DrawBackground(g, drawInfo.Control.AbsoluteBounds);
            }

            private void DrawClassicStyle(Graphics g, NWControlDrawInfo drawInfo)
            {
			    // Same priority as the visual-style path. Here a hot button is drawn in the raised
			    // Normal state and an idle one as Flat, so the button stands out only on hover.
			    if (drawInfo.Control.Enabled == false)
			    { 
                    ControlPaint.DrawCaptionButton(
                        g,
                        drawInfo.Control.AbsoluteBounds,
                        CaptionButton.Close,
                        ButtonState.Inactive);
			    }
                else if (drawInfo.Control.Selected == true)
			    { 
                    ControlPaint.DrawCaptionButton(
                        g,
                        drawInfo.Control.AbsoluteBounds,
                        CaptionButton.Close,
                        ButtonState.Pushed);
			    }
			    else if (drawInfo.Control.Hot == true)
			    { 
                    ControlPaint.DrawCaptionButton(
                        g,
                        drawInfo.Control.AbsoluteBounds,
                        CaptionButton.Close,
                        ButtonState.Normal);
			    }
			    else
			    { 
                    ControlPaint.DrawCaptionButton(
                        g,
                        drawInfo.Control.AbsoluteBounds,
                        CaptionButton.Close,
                        ButtonState.Flat);
                }
            }
        }

        /// <summary>
        /// スクロールボタンを描画するための<see cref="NWControlDrawer"/>です。
        /// </summary>
        public partial class NWTabScrollButtonDrawerVisualStyle : NWControlDrawer
        {
            /// <summary>
            /// <see cref="NWTab"/>用のスクロールボタンを描画します。
            /// </summary>
            protected override void OnDraw(Graphics g, NWControlDrawInfo drawInfo)
            {
                // Dispatches on the concrete button type; a control matching none of the four
                // scroll button types draws nothing.
                if (drawInfo.Control.Visible == false)
                { 
                    return;
                }

                if (drawInfo.Control is ScrollLeftButton)
                { 
                    DrawScrollLeftButton(g, drawInfo);
                }
                else if (drawInfo.Control is ScrollRightButton)
                { 
                    DrawScrollRightButton(g, drawInfo);
                }
                else if (drawInfo.Control is ScrollUpButton)
                { 
                    DrawScrollUpButton(g, drawInfo);
                }
                else if (drawInfo.Control is ScrollDownButton)
                { 
                    DrawScrollDownButton(g, drawInfo);
                }
            }

            /// <summary>
            /// 右方向のスクロールボタンを描画します。
            /// </summary>
            /// <param name="g">描画を行う<see cref="Graphics"/>。</param>
            /// <param name="drawInfo">描画に使用する情報。</param>
            public void DrawScrollRightButton(Graphics g, NWControlDrawInfo drawInfo)
            {
                // Uses DrawRightButtonVS when visual styles are supported and DrawRightButtonNV
                // otherwise; the return keeps the two paths exclusive.
                if (VisualStyleRenderer.IsSupported)
                {
                    DrawRightButtonVS(g, drawInfo);
                    return;
                }

                DrawRightButtonNV(g, drawInfo);
            }
        }
    }
}
