/*
 * Drives a docking container that holds three pages on a shown form. The tests move pages between
 * docked, floating, hidden and minimized states through properties, simulated clicks and container
 * methods. TestContainer hands out a TestDockTabs through CreateTabControl, so tests can hit tab
 * headers and the restore button by their bounds. Each test gets a fresh fixture whose event log
 * starts after setup, so every logged entry comes from the test's own steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Windows.Forms;
using BraraTia.SoundFoundation.Windows.Forms.Windowless;
using Xunit;

namespace SoundFoundationWindows.Tests
{
    public class TestPage : DockingPage
    {
        /// <summary>
        /// Backs Closable; the third fixture page passes false, so its tab ignores close gestures.
        /// </summary>
        private readonly bool _closable;

        public TestPage(string text, bool closable = true) : base(text)
        {
            Text = text;
            _closable = closable;
        }

        protected override bool Closable
        {
            get { return _closable; }
        }
    }

    public class TestDockTabs : DockingFormContainerTabControl
    {
        public Rectangle Header(int index)
        {
            return CoreControl.TabPanel.Controls[index].AbsoluteBounds;
        }

        public Rectangle RestoreButton
        {
            get { return CoreControl.TabPanel.RestoreButton.AbsoluteBounds; }
        }

        /// <summary>
        /// The move goes to the rectangle's centre first, so the control knows what is under the
        /// pointer, and the press and release land there. With clicks of 2, the double-click event
        /// follows that same press and release.
        /// </summary>
        public void Click(Rectangle r, MouseButtons button, int clicks = 1)
        {
            MouseEventArgs e = new MouseEventArgs(button, clicks, r.Left + r.Width / 2, r.Top + r.Height / 2, 0);
            OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, e.X, e.Y, 0));
            OnMouseDown(e);
            OnMouseUp(e);
            if (clicks == 2)
                OnMouseDoubleClick(e);
        }
    }

    public class TestContainer : DockingFormContainer
    {
        public TestDockTabs Tabs;

        protected override DockingFormContainerTabControl CreateTabControl()
        {
            // Keeps the instance the container creates, so tests reach the very tab control it
            // uses.
            return Tabs = new TestDockTabs();
        }
    }

    public sealed class DockingTests : IDisposable
    {
        private readonly Form _form = new Form { Size = new Size(400, 300) };
        private readonly TestContainer _container = new TestContainer { Dock = DockStyle.Fill };
        private readonly IDockingPage[] _pages = { new TestPage("P1"), new TestPage("P2"), new TestPage("P3", false) };
        private readonly List<string> _log = new List<string>();

        public DockingTests()
        {
            _form.Controls.Add(_container);
            foreach (IDockingPage page in _pages)
            {
                _container.Pages.Add(page);
                page.DockVisible = true;
            }
            _form.Show();
            // Lets pending messages and layout run, so headers have bounds before tests click
            // them.
            Application.DoEvents();
            // The handlers are attached only now, so adding and showing the pages leaves _log
            // empty.
            _container.PageDockStateChanged += (s, e) => _log.Add("DockState " + e.Page.Text + "@" + e.Index + " " + e.Page.DockState);
            _container.PageDockVisibleChanged += (s, e) => _log.Add("DockVisible " + e.Page.Text + " " + e.Page.DockVisible);
        }

        public void Dispose()
        {
            _form.Close();
            _form.Dispose();
        }

        private string Docked()
        {
            List<string> names = new List<string>();
            // Lists the titles of the tabs now in the strip, in strip order; floating and hidden
            // pages are left out.
            foreach (INTabPage page in _container.Tabs.TabPages)
                names.Add(page.Text);
            return string.Join(",", names);
        }

        [Fact]
        public void FloatingAPageMovesItToAFormAndDockingPutsItBackInPagesOrder()
        {
            _pages[1].DockState = DockingPageState.Floating;

            Assert.Equal("P1,P3", Docked());
            Form floating = ((Control)_pages[1]).FindForm();
            Assert.IsType<DockingForm>(floating);
            Assert.True(floating.Visible);

            _pages[1].DockState = DockingPageState.Docked;

            // P2 comes back between P1 and P3, at its index in Pages, not at the end of the strip.
            Assert.Equal("P1,P2,P3", Docked());
            Assert.Same(_pages[1], _container.SelectedDockedPage);
            Assert.True(floating.IsDisposed || !floating.Visible);
            // Both entries report index 1, P2's position in Pages.
            Assert.Equal(new[] { "DockState P2@1 Floating", "DockState P2@1 Docked" }, _log);
        }

        [Fact]
        public void DoubleClickingATabFloatsItsPage()
        {
            _container.Tabs.Click(_container.Tabs.Header(0), MouseButtons.Left, 2);

            Assert.Equal(DockingPageState.Floating, _pages[0].DockState);
            Assert.Equal("P2,P3", Docked());
        }

        [Fact]
        public void ClosingATabHidesItsPageUntilSelectPage()
        {
            // A middle click on a closable header hides the page rather than removing it from
            // Pages.
            _container.Tabs.Click(_container.Tabs.Header(0), MouseButtons.Middle);

            Assert.Equal("P2,P3", Docked());
            Assert.False(_pages[0].DockVisible);
            Assert.Contains(_pages[0], _container.Pages);
            // Hiding raises only the visibility event; no DockState entry is logged.
            Assert.Equal(new[] { "DockVisible P1 False" }, _log);

            _container.SelectPage(_pages[0]);

            Assert.Equal("P1,P2,P3", Docked());
            Assert.Same(_pages[0], _container.SelectedDockedPage);
        }

        [Fact]
        public void APageThatIsNotClosableKeepsItsTab()
        {
            // P3 was made with closable false, so the same middle click leaves its tab in place.
            _container.Tabs.Click(_container.Tabs.Header(2), MouseButtons.Middle);

            Assert.Equal("P1,P2,P3", Docked());
            Assert.True(_pages[2].DockVisible);
        }

        [Fact]
        public void ClosingTheFloatingFormHidesThePage()
        {
            _pages[0].DockState = DockingPageState.Floating;

            ((Control)_pages[0]).FindForm().Close();

            // Closing the floating form hides the page but keeps its Floating state.
            Assert.False(_pages[0].DockVisible);
            Assert.Equal(DockingPageState.Floating, _pages[0].DockState);
        }

        [Fact]
        public void MinimizingHidesThePageAndTheRestoreButtonShowsItAgain()
        {
            // Taken before minimizing, so the same page can be checked after the restore.
            Control selected = (Control)_container.SelectedDockedPage;

            _container.Minimize();
            Application.DoEvents();

            Assert.True(_container.IsMinimized);
            // When minimized, the tab control switches to the top-tab style that offers the
            // restore button clicked below.
            Assert.Equal(NTabControlStyle.MinimizedTopTab, _container.Tabs.TabControlStyle);
            Assert.False(selected.Visible);

            _container.Tabs.Click(_container.Tabs.RestoreButton, MouseButtons.Left);
            Application.DoEvents();

            Assert.False(_container.IsMinimized);
            Assert.True(selected.Visible);
        }

        [Fact]
        public void ClearingPagesClosesTheirFloatingFormsAndAClearedPageCanBeAddedAgain()
        {
            _pages[0].DockState = DockingPageState.Floating;
            Form floating = ((Control)_pages[0]).FindForm();

            // Clear must also close P1's floating form, not only drop the docked tabs.
            _container.Pages.Clear();

            Assert.True(floating.IsDisposed || !floating.Visible);
            // Re-adding a cleared page must succeed, so Clear leaves the page reusable.
            _container.Pages.Add(_pages[0]);
            Assert.Contains(_pages[0], _container.Pages);
        }
    }
}
