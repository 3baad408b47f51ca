using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    /// <summary>
    /// Represents the Windowless version of NWTabControl.
    /// </summary>
    public partial class NWTabControl : NWControlRoot
    {

        ///////////////////////////////////////////////////////////////////////
        // Types
        ///////////////////////////////////////////////////////////////////////

        #region DrawInfo

        /// <summary>
        /// Vertical Tab child.
        /// </summary>
        public partial class NWTabVerticalDrawInfo : NWTabDrawInfo
        {
            /// <summary>
            /// The text fills the inner rectangle below the image, with a 4-pixel gap, and stops at
            /// the close button when it is shown. For example, with an inner top of 6 and a
            /// 16-pixel image, the text starts at 6 + 16 + 4 = 26.
            /// </summary>
            public override Rectangle TextRect
            {
                get
                {
                    Rectangle innerRect = InnerRect;
                    Rectangle imgRect = ImageRect;
                    Rectangle textRect = innerRect;

                    // When there is no image, ImageRect is empty and its height is 0, so the text
                    // keeps the inner top.
                    if (imgRect.Height > 0)
                    {
                        textRect.Y = imgRect.Bottom + 4;
                    }

                    // The close button sits below the text, so the text height ends at the
                    // button's top edge instead of the inner bottom.
                    if (Control.CloseButton.Visible)
                    {
                        Rectangle closeRect = Control.CloseButton.AbsoluteBounds;
                        textRect.Height = closeRect.Top - textRect.Y;
                    }
                    else
                    {
                        textRect.Height = innerRect.Bottom - textRect.Y;
                    }

                    // Only the X position moves here; the width stays as computed.
                    textRect.X -= 1;

                    return textRect;
                }
            }

            /// <summary>
            /// The image is centred horizontally and placed at the inner top. For example, with an
            /// inner left of 4, an inner width of 20 and a 16-pixel image, X is 4 + (20 - 16) / 2 =
            /// 6.
            /// </summary>
            public override Rectangle ImageRect
            {
                get
                {
                    // An empty rectangle here tells TextRect that there is no image to leave room
                    // for.
                    if (Control.Image == null)
                    {
                        return Rectangle.Empty;
                    }

                    Rectangle innerRect = InnerRect;
                    Size imgSize = ImageSize;

                    return new Rectangle(innerRect.Left + (innerRect.Width - imgSize.Width) / 2, innerRect.Top, imgSize.Width, imgSize.Height);
                }
            }
        }

        /// <summary>
        /// Left Tab child.
        /// </summary>
        public class NWTabLeftDrawInfo : NWTabVerticalDrawInfo
        {
            /// <summary>
            /// The Padding arguments are left, top, right and bottom, so the 4-pixel side is the
            /// left edge. NWTabRightDrawInfo mirrors this, and both keep 6 pixels above and below.
            /// </summary>
            public static readonly Padding TabPadding = new Padding(4, 6, 1, 6);

            public NWTabLeftDrawInfo(NWTabControl.NWTab tab)
                : base(tab)
            {
            }

            protected override Padding Padding
            {
                get { return TabPadding; }
            }
        }

        /// <summary>
        /// Right Tab child.
        /// </summary>
        public class NWTabRightDrawInfo : NWTabVerticalDrawInfo
        {
            /// <summary>
            /// This mirrors NWTabLeftDrawInfo.TabPadding: the 4-pixel side is on the right, and the
            /// top and bottom are the same.
            /// </summary>
            public static readonly Padding TabPadding = new Padding(1, 6, 4, 6);

            public NWTabRightDrawInfo(NWTabControl.NWTab tab)
                : base(tab)
            {
            }

            protected override Padding Padding
            {
                get { return TabPadding; }
            }
        }

        #endregion

        /// <summary>
        /// Represents an action performed against a TabControl.
        /// </summary>
        public enum Action
        {
            /// <summary>
            /// A Tab was inserted.
            /// </summary>
            Inserted,
            /// <summary>
            /// A Tab was removed.
            /// </summary>
            Removed,
            /// <summary>
            /// Two Tabs swapped with each other.
            /// </summary>
            Swapped,
            /// <summary>
            /// A Tab is to be closed.
            /// </summary>
            Closing,
            /// <summary>
            /// A Tab was closed.
            /// </summary>
            Closed,
            /// <summary>
            /// A Tab is to be selected.
            /// </summary>
            Selecting,
            /// <summary>
            /// A Tab was selected.
            /// </summary>
            Selected,
            /// <summary>
            /// The selected Tab is to be deselected.
            /// </summary>
            Deselecting,
            /// <summary>
            /// The selected Tab was deselected.
            /// </summary>
            Deselected,
            /// <summary>
            /// The Tab's context menu was shown.
            /// </summary>
            ContextMenuShown
        }

        /// <summary>
        /// Represents the trigger of an action.
        /// </summary>
        public enum ActionTrigger
        {
            /// <summary>
            /// Unknown triggered action.
            /// </summary>
            Unknown,
            /// <summary>
            /// Triggered action by the mouse down action.
            /// </summary>
            MouseDown,
            /// <summary>
            /// Triggered action by the shortcut key.
            /// </summary>
            ShortcutKey,
            /// <summary>
            /// Triggered action by the tab selection menu.
            /// </summary>
            TabSelectionMenu
        }

        /// <summary>
        /// Represents the method that will handle the CoreCancelEvent of the NWTabControl.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Data associated with the CoreCancelEvent.</param>
        public delegate void CoreCancelEventHandler(object sender, CoreCancelEventArgs e);

        /// <summary>
        /// Represents the method that will handle the CoreEvent of the NWTabControl.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Data associated with the CoreEvent.</param>
        public delegate void CoreEventHandler(object sender, CoreEventArgs e);

        /// <summary>
        /// Represents the method that will handle the CoreSwapEvent of the NWTabControl.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Data associated with the CoreSwapEvent.</param>
        public delegate void CoreSwapEventHandler(object sender, CoreSwapEventArgs e);

        /// <summary>
        /// Tab Page's template interface.
        /// </summary>
        public interface INWTabPanelTemplate
        {
            /// <summary>
            /// Builds the control that represents the given tab in a panel.
            /// </summary>
            NWControl CreateTabInstance(Tab tab);
        }

        /// <summary>
        /// Tab Page interface.
        /// </summary>
        /// <remarks>
        /// This interface represents a handler to operate the NWTabPage from the TabPanel.
        /// </remarks>
        public interface ITabPage
        {
            /// <summary>
            /// Gets a value indicates an attached NWTabPage.
            /// </summary>
            bool Attached { get; }
            /// <summary>
            /// Gets/sets the Bounds of the NWTabPage.
            /// </summary>
            Rectangle Bounds { get; set; }
            /// <summary>
            /// Gets the Text displayed on the NWTabPage.
            /// </summary>
            string Text { get; }
            /// <summary>
            /// Gets the ToolTipText of the NWTabPage.
            /// </summary>
            string ToolTipText { get; }
            /// <summary>
            /// Gets the Image displayed on the NWTabPage.
            /// </summary>
            Image Image { get; }
            /// <summary>
            /// Gets a value indicates an visible NWTabPage.
            /// </summary>
            bool Visible { get; }
            /// <summary>
            /// Occurs when the Text property is changed.
            /// </summary>
            event EventHandler TextChanged;
            /// <summary>
            /// Occurs when the Image property is changed.
            /// </summary>
            event EventHandler ImageChanged;

            /// <summary>
            /// Attaches to the TabPanel.
            /// </summary>
            /// <param name="host">Host</param>
            void Attach(NWControlHost host);
            /// <summary>
            /// Detaches from the TabPanel.
            /// </summary>
            void Detach();
            /// <summary>
            /// Selects the TabPage on the TabPanel.
            /// </summary>
            void Select();
            /// <summary>
            /// Shows the TabPage on the TabPanel.
            /// </summary>
            void Show();
            /// <summary>
            /// Hides the TabPage on the TabPanel.
            /// </summary>
            void Hide();
        }
    }

}
