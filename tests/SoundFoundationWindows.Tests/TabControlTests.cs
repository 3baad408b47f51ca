/*
 * Exercises NTabControl on a shown form by calling its protected mouse, key and drag handlers
 * directly from the TestTabs subclass, which also records every tab event in Log. The fixture adds
 * pages A, B and C, shows the form, lets layout run and then clears the log, so tests see only
 * their own events. The tests cover selection and its event order, closing by button, middle
 * click, Ctrl+F4 and Clear, keyboard cycling, drag reordering and strip scrolling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Windows.Forms;
using BraraTia.SoundFoundation.Windows.Forms.Windowless;
using Xunit;

// Forms are made on the test thread; one test at a time keeps Mono's WinForms on one thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoundFoundationWindows.Tests
{
    /// <summary>
    /// An NTabControl on a shown form, driven through the mouse and key paths the host routes.
    /// </summary>
    public class TestTabs : NTabControl
    {
        /// <summary>
        /// Entries read as action then page title. Deselection entries carry the old index instead,
        /// and swap entries give both titles with their new indices.
        /// </summary>
        public readonly List<string> Log = new List<string>();

        /// <summary>Each tab event is logged under its Action, so the log also checks the
        /// NWTabControl.Action to NTabControlAction mapping.</summary>
        public TestTabs()
        {
            Closing += (s, e) => Log.Add(e.Action + " " + e.TabPage.Text);
            Closed += (s, e) => Log.Add(e.Action + " " + e.TabPage.Text);
            Selecting += (s, e) => Log.Add(e.Action + " " + e.TabPage.Text);
            Selected += (s, e) => Log.Add(e.Action + " " + e.TabPage.Text);
            Deselecting += (s, e) => Log.Add(e.Action + " " + e.TabPageIndex);
            Deselected += (s, e) => Log.Add(e.Action + " " + e.TabPageIndex);
            Swapped += (s, e) => Log.Add(e.Action + " " + e.TabPage.Text + "@" + e.TabPageIndex + " " + e.TabPage2.Text + "@" + e.TabPage2Index);
            SelectedIndexChanged += (s, e) => Log.Add("SelectedIndexChanged");
            SelectedTabChanged += (s, e) => Log.Add("SelectedTabChanged");
        }

        /// <summary>
        /// Headers are the strip's child controls, in the same order as the pages.
        /// </summary>
        public NWTabControl.NWTab Header(int index)
        {
            return (NWTabControl.NWTab)CoreControl.TabPanel.Controls[index];
        }

        public NWTabControl.NWTabPanel Strip
        {
            get { return CoreControl.TabPanel; }
        }

        public Rectangle PageArea
        {
            get { return CoreControl.TabPagePanel.AbsoluteBounds; }
        }

        /// <summary>
        /// The move comes first so the control tracks the point under the pointer before the press;
        /// the press and release both land on the rectangle's centre.
        /// </summary>
        public void Click(Rectangle target, MouseButtons button = MouseButtons.Left)
        {
            Point p = new Point(target.Left + target.Width / 2, target.Top + target.Height / 2);
            OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            OnMouseDown(new MouseEventArgs(button, 1, p.X, p.Y, 0));
            OnMouseUp(new MouseEventArgs(button, 1, p.X, p.Y, 0));
        }

        public void DoubleClick(Rectangle target)
        {
            Click(target);
            Point p = new Point(target.Left + target.Width / 2, target.Top + target.Height / 2);
            // Sent after a full click, like a real double-click, where the first press and release
            // arrive before the double-click event.
            OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
        }

        public bool Key(Keys keys)
        {
            Message m = new Message();
            // Goes through the command-key path with an empty message; the result tells whether
            // the control handled the keys.
            return ProcessCmdKey(ref m, keys);
        }

        /// <summary>Drags tab 'from' over the point p (client coordinates) of the strip.</summary>
        public DragDropEffects DragOver(int from, Point p)
        {
            Point screen = PointToScreen(p);
            // DragEventArgs carries screen coordinates, hence the conversion. The dragged data is
            // the model page at 'from', Move is the allowed effect and the effect starts at None,
            // so the returned value shows whether the control accepted the drag.
            DragEventArgs e = new DragEventArgs(new DataObject(CoreModel.TabPages[from]), 0, screen.X, screen.Y, DragDropEffects.Move, DragDropEffects.None);
            OnDragOver(e);
            return e.Effect;
        }

        public string Order()
        {
            List<string> names = new List<string>();
            foreach (INTabPage page in TabPages)
                names.Add(page.Text);
            return string.Join(",", names);
        }
    }

    public sealed class TabControlTests : IDisposable
    {
        private readonly Form _form = new Form { Size = new Size(400, 300) };
        private readonly TestTabs _tabs = new TestTabs { Dock = DockStyle.Fill };

        public TabControlTests()
        {
            _form.Controls.Add(_tabs);
            foreach (string name in new[] { "A", "B", "C" })
                _tabs.TabPages.Add(new NTabPage(name));
            _form.Show();
            Application.DoEvents();
            // Adding the pages and the first selection already raised events; clearing here leaves
            // Log to the test's own actions.
            _tabs.Log.Clear();
        }

        public void Dispose()
        {
            _form.Close();
            _form.Dispose();
        }

        [Fact]
        public void FirstPageIsSelectedAndFillsThePageArea()
        {
            Assert.Equal(0, _tabs.SelectedIndex);
            NTabPage page = (NTabPage)_tabs.SelectedTab;
            Assert.True(page.Visible);
            Assert.False(_tabs.PageArea.IsEmpty);
            Assert.Equal(_tabs.PageArea, page.Bounds);

            // The selected page must follow the page area after the form resizes and layout runs
            // again.
            _form.Size = new Size(500, 350);
            Application.DoEvents();
            Assert.Equal(_tabs.PageArea, page.Bounds);
        }

        [Fact]
        public void ClickingAHeaderSelectsItsPageWithEventsInOrder()
        {
            _tabs.Click(_tabs.Header(1).AbsoluteBounds);

            Assert.Equal(1, _tabs.SelectedIndex);
            Assert.True(((Control)_tabs.TabPages[1]).Visible);
            Assert.False(((Control)_tabs.TabPages[0]).Visible);
            // Deselecting and Selecting both come before either completion event, and the two
            // change events come last; the deselection entries carry the old index 0.
            Assert.Equal(new[] { "Deselecting 0", "Selecting B", "Deselected 0", "Selected B", "SelectedTabChanged", "SelectedIndexChanged" }, _tabs.Log);
        }

        [Fact]
        public void CancelledSelectingKeepsTheSelection()
        {
            // A cancelling handler, added after the logging one, vetoes the switch to C.
            _tabs.Selecting += (s, e) => e.Cancel = true;

            _tabs.Click(_tabs.Header(2).AbsoluteBounds);

            Assert.Equal(0, _tabs.SelectedIndex);
        }

        [Fact]
        public void ClosingTheSelectedTabSelectsTheOneThatTakesItsPlace()
        {
            // The selection is set in code; the log is cleared so only the close shows up.
            _tabs.SelectedIndex = 1;
            _tabs.Log.Clear();

            _tabs.Click(_tabs.Header(1).CloseButton.AbsoluteBounds);

            Assert.Equal("A,C", _tabs.Order());
            Assert.Equal("C", _tabs.SelectedTab.Text);
            Assert.Equal("Closing B", _tabs.Log[0]);
            Assert.Equal("Closed B", _tabs.Log[_tabs.Log.Count - 1]);
            Assert.Contains("Selected C", _tabs.Log);
            // C slid into B's slot, so the index did not change.
            Assert.DoesNotContain("SelectedIndexChanged", _tabs.Log);
        }

        [Fact]
        public void ClosingTheLastTabSelectsThePreviousAndClosingAllLeavesNone()
        {
            _tabs.SelectedIndex = 2;

            // Ctrl+F4 closes the selected tab and reports the key as handled; C was last, so the
            // previous tab, B, is selected.
            Assert.True(_tabs.Key(Keys.Control | Keys.F4));
            Assert.Equal("B", _tabs.SelectedTab.Text);

            _tabs.Key(Keys.Control | Keys.F4);
            // These close B and then A; with no pages left, the index is InvalidIndex.
            _tabs.Key(Keys.Control | Keys.F4);
            Assert.Equal(0, _tabs.TabPages.Count);
            Assert.Equal(NTabControl.InvalidIndex, _tabs.SelectedIndex);
        }

        [Fact]
        public void CancelledClosingKeepsTheTab()
        {
            _tabs.Closing += (s, e) => e.Cancel = true;

            _tabs.Click(_tabs.Header(0).CloseButton.AbsoluteBounds);

            Assert.Equal("A,B,C", _tabs.Order());
            Assert.DoesNotContain("Closed A", _tabs.Log);
        }

        [Fact]
        public void MiddleClickClosesAnUnselectedTabAndKeepsTheSelection()
        {
            _tabs.SelectedIndex = 2;

            _tabs.Click(_tabs.Header(0).AbsoluteBounds, MouseButtons.Middle);

            // C moved from index 2 to 1, yet it stays the selected tab.
            Assert.Equal("B,C", _tabs.Order());
            Assert.Equal("C", _tabs.SelectedTab.Text);
        }

        [Fact]
        public void CtrlTabWrapsAroundBothWays()
        {
            _tabs.SelectedIndex = 2;
            // From the last index, 2, Ctrl+Tab wraps to 0; Ctrl+Shift+Tab from 0 wraps back to 2.
            _tabs.Key(Keys.Control | Keys.Tab);
            Assert.Equal(0, _tabs.SelectedIndex);

            _tabs.Key(Keys.Control | Keys.Shift | Keys.Tab);
            Assert.Equal(2, _tabs.SelectedIndex);
        }

        [Fact]
        public void DraggingATabPastAnotherSwapsThemStepByStep()
        {
            Rectangle last = _tabs.Header(2).AbsoluteBounds;

            // A is dragged from index 0 to just inside the right edge of the last header, and the
            // drag is accepted with Move.
            Assert.Equal(DragDropEffects.Move, _tabs.DragOver(0, new Point(last.Right - 2, last.Top + 5)));

            Assert.Equal("B,C,A", _tabs.Order());
            // The move goes one neighbour at a time: A swaps with B and lands at 1, then with C
            // and lands at 2; each entry gives the indices after that swap.
            Assert.Equal(new[] { "Swapped A@1 B@0", "Swapped A@2 C@1" }, _tabs.Log);
            // The headers follow the model order.
            Assert.Equal("A", _tabs.Header(2).Model.Text);
        }

        [Fact]
        public void DraggingOnlyJustOntoTheNextTabDoesNotSwap()
        {
            Rectangle next = _tabs.Header(2).AbsoluteBounds;

            // Holding B 2 pixels into C's header is not far enough in to swap.
            _tabs.DragOver(1, new Point(next.Left + 2, next.Top + 5));

            Assert.Equal("A,B,C", _tabs.Order());
        }

        [Fact]
        public void ScrollButtonsAppearWhenTabsOverflowAndStepTheStrip()
        {
            // Fifteen tabs are more than the 400-pixel-wide form shows in one row, so the strip
            // overflows.
            for (int i = 0; i < 12; i++)
                _tabs.TabPages.Add(new NTabPage("More " + i));
            Application.DoEvents();
            NWTabControl.NWTabPanel strip = _tabs.Strip;
            // The down button sits inside the strip, left of the drop-down button.
            Assert.True(strip.ScrollDownButton.Visible);
            Assert.Equal(0, strip.ScrollOriginIndex);

            _tabs.Click(strip.ScrollDownButton.AbsoluteBounds);
            _tabs.Click(strip.ScrollDownButton.AbsoluteBounds);

            // Each down click moves the first shown tab on by one, here from 0 to 2, and the strip
            // scrolls to that header's left edge.
            Assert.Equal(2, strip.ScrollOriginIndex);
            Assert.Equal(strip.Controls[2].Left, strip.ScrollPosition.X);

            _tabs.Click(strip.ScrollUpButton.AbsoluteBounds);
            Assert.Equal(1, strip.ScrollOriginIndex);
        }

        [Fact]
        public void PagesCopyToAnArrayOfPages()
        {
            // List's constructor copies through CopyTo when the source implements ICollection<T>,
            // otherwise by enumerating it.
            List<INTabPage> pages = new List<INTabPage>(_tabs.TabPages);

            Assert.Equal(new[] { "A", "B", "C" }, pages.ConvertAll(p => p.Text));
        }

        [Fact]
        public void ScrollButtonsDisappearWhenOneTabIsLeft()
        {
            for (int i = 0; i < 12; i++)
                _tabs.TabPages.Add(new NTabPage("More " + i));
            Application.DoEvents();
            Assert.True(_tabs.Strip.ScrollDownButton.Visible);

            // Removing at index 1 each time strips every tab after A.
            while (_tabs.TabPages.Count > 1)
                _tabs.TabPages.RemoveAt(1);
            Application.DoEvents();

            // With one tab left, no scroll or drop-down button stays visible.
            Assert.False(_tabs.Strip.ScrollUpButton.Visible);
            Assert.False(_tabs.Strip.ScrollDownButton.Visible);
            Assert.False(_tabs.Strip.DropDownButton.Visible);
        }

        [Fact]
        public void ClearingKeepsATabWhoseClosingIsCancelledAndRemovesTheRest()
        {
            // Counts Closing requests for A; a second request would fail the assertion inside the
            // handler.
            int asked = 0;
            _tabs.Closing += (s, e) =>
            {
                if (e.TabPage.Text != "A")
                    return;
                // A second request for the same tab would mean Clear never gets past it.
                Assert.Equal(1, ++asked);
                e.Cancel = true;
            };

            // Clear asks each tab through Closing, and only the cancelled A survives.
            _tabs.TabPages.Clear();

            Assert.Equal("A", _tabs.Order());
        }
    }
}
