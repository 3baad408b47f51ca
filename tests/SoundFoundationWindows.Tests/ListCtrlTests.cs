/*
 * Drives a ListCtrl on a real shown form, bound to three wave sounds through a Name/Volume header
 * adapter and a component list adapter, and checks selection, sorting, in-place editing, internal
 * moves, file drops and header collection events. Show builds the control and MakeSet supplies
 * fresh data for each test, so tests share no state. Protected handlers and non-public members are
 * reached by reflection. Edits and moves go through the given OperationHistory, where one Undo is
 * expected to restore the project.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Windows.Forms;
using Xunit;

namespace SoundFoundationWindows.Tests
{
    /// <summary>
    /// A ListCtrl on a shown form bound to wave sounds through ComponentListAdapter and ComponentHeaderAdapter.
    /// </summary>
    public class ListCtrlTests
    {
        /// <summary>
        /// Headers and column styles are paired by the same names, Name and Volume. The Volume
        /// style's Integer kind is what the in-place edit test opens. Tests that never undo pass a
        /// null history.
        /// </summary>
        private static ListCtrl Show(WaveSoundSet set, OperationHistory history, out Form form)
        {
            var header = new ComponentHeaderAdapter();
            header.Headers.Add(new ComponentHeaderItem("Name") { Text = "Name" });
            header.Headers.Add(new ComponentHeaderItem("Volume") { Text = "Volume" });
            var list = new ListCtrl { Dock = DockStyle.Fill };
            list.ColumnStyles.Add(new ListColumnStyle("Name", "Text", typeof(string)));
            list.ColumnStyles.Add(new ListColumnStyle("Volume", "Integer", typeof(int)));
            list.HeaderSource = header;
            var items = new ComponentListAdapter { OperationHistory = history };
            items.AddItems(set.Children);
            list.ItemsSource = items;
            form = new Form { Size = new Size(400, 300) };
            form.Controls.Add(list);
            form.Show();
            // Runs pending window messages once the form is shown, so the control has handled its
            // first layout before the test reads rows or converts points.
            Application.DoEvents();
            return list;
        }

        /// <summary>
        /// All three wave sounds start at Volume 100, so changing a single volume decides the sort
        /// order.
        /// </summary>
        private static WaveSoundSet MakeSet()
        {
            var set = new WaveSoundSet();
            foreach (string name in new[] { "WSD_A", "WSD_B", "WSD_C" })
            {
                set.Children.Add(new WaveSound { Name = name, Volume = 100 });
            }
            return set;
        }

        [Fact]
        public void SelectAllAndSortFollowTheItems()
        {
            Form form;
            ListCtrl list = Show(MakeSet(), null, out form);
            Assert.Equal(3, list.ItemCount);
            list.SelectAll();
            Assert.Equal(3, list.SelectedItems.Length);
            list.UnselectAll();
            Assert.Empty(list.SelectedItems);

            ((ComponentListItem)list.ToItem(2)).Target.Parameters["Volume"].Value = 5;
            // Item 2 (WSD_C) now has Volume 5 against 100 for the others. Making header 1 (Volume)
            // the ascending sort key and calling Sort therefore puts WSD_C in row 0.
            list.HeaderSource.SortItem = list.HeaderSource.Items[1];
            list.HeaderSource.SortOrder = SortOrder.Ascending;
            list.Sort();
            Assert.Equal("WSD_C", ((ComponentListItem)list.ToItem(0)).Target.Name);
            form.Close();
        }

        [Fact]
        public void InPlaceEditWritesThroughAnOperationThatUndoes()
        {
            var history = new OperationHistory();
            WaveSoundSet set = MakeSet();
            Form form;
            ListCtrl list = Show(set, history, out form);
            // ActiveCoreCtrl is non-public, so the core control that receives keys and mouse input
            // is fetched by reflection.
            var core = (ListCtrlCore)typeof(ListCtrl).GetProperty("ActiveCoreCtrl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);
            // OnKeyDown and OnKeyUp are protected on Control. Invoking them by reflection feeds
            // keys straight to a control without window messages.
            MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo keyUp = typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic);

            // Caret on WSD_B's Volume cell, then F2 (an immediate edit key) opens the Integer editor.
            list.SetCaret(list.ToItem(1));
            // SetCaret puts the caret on WSD_B's row in the first column. Moving right lands on
            // the Volume cell, and the assert checks that the move happened.
            Assert.True(core.MoveCaret(CaretMove.Right));
            keyDown.Invoke(core, new object[] { new KeyEventArgs(Keys.F2) });
            keyUp.Invoke(core, new object[] { new KeyEventArgs(Keys.F2) });
            Assert.True(core.Editing);
            TextBox box = Assert.Single(core.Controls.OfType<TextBox>());
            box.Text = "42";
            // Return on the editor's text box commits the typed text. Editing turning false shows
            // the editor has closed.
            keyDown.Invoke(box, new object[] { new KeyEventArgs(Keys.Return) });

            Assert.False(core.Editing);
            var wave = (WaveSound)set.Children[1];
            Assert.Equal(42, wave.Volume);
            // The commit was recorded in the shared OperationHistory, so one Undo returns the
            // volume to 100.
            Assert.True(history.Undo());
            Assert.Equal(100, wave.Volume);
            form.Close();
        }

        /// <summary>
        /// Reads a non-public instance field, by name, from the owner's runtime type.
        /// </summary>
        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        [Fact]
        public void DroppingTheSelectionOnTheUpperHalfOfARowMovesItThereAndUndoes()
        {
            var history = new OperationHistory();
            WaveSoundSet set = MakeSet();
            Form form;
            ListCtrl list = Show(set, history, out form);
            var core = (ListCtrlCore)typeof(ListCtrl).GetProperty("ActiveCoreCtrl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);
            list.GetItemSelecteds().Select(list.ToItem(2), true);

            // WSD_C is selected alone. canMove is forced on and the move operator made current, so
            // the drop below is handled as a move of the selection rather than as an outside drop.
            object move = Field(core, "moveOperator");
            move.GetType().GetField("canMove", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(move, true);
            typeof(OperatableControl).GetProperty("CurrentOperator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(core, move);
            // Client point (10, 2) lies in the upper half of the first row. DragEventArgs takes
            // screen coordinates, hence the conversion.
            Point screen = core.PointToScreen(new Point(10, 2));
            typeof(OperatableControl).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(core, new object[] { new DragEventArgs(new DataObject(), 0, screen.X, screen.Y, DragDropEffects.All, DragDropEffects.Move) });

            // Dropping above WSD_A moves WSD_C to the front of both the project's children and the
            // rows. Undo restores A, B, C.
            Assert.Equal(new[] { "WSD_C", "WSD_A", "WSD_B" }, set.Children.Cast<Component>().Select(c => c.Name).ToArray());
            Assert.Equal("WSD_C", ((ComponentListItem)list.ToItem(0)).Target.Name);
            Assert.True(history.Undo());
            Assert.Equal(new[] { "WSD_A", "WSD_B", "WSD_C" }, set.Children.Cast<Component>().Select(c => c.Name).ToArray());
            form.Close();
        }

        [Fact]
        public void ANewItemsSourceDropsTheOldSelection()
        {
            Form form;
            ListCtrl list = Show(MakeSet(), null, out form);
            list.SelectAll();

            // Assigning a new, empty items source must discard the selection made on the old one.
            list.ItemsSource = new ComponentListAdapter();

            Assert.Empty(list.SelectedItems);
            form.Close();
        }

        private static ListCtrlCore Core(ListCtrl list)
        {
            return (ListCtrlCore)typeof(ListCtrl).GetProperty("ActiveCoreCtrl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);
        }

        [Fact]
        public void ClickingBelowTheRowsKeepsTheSelection()
        {
            Form form;
            ListCtrl list = Show(MakeSet(), null, out form);
            ListCtrlCore core = Core(list);
            list.GetItemSelecteds().Select(list.ToItem(1), true);
            // Y 200 is below the three rows, so the press and release hit no item. The selection
            // on row 1 must survive.
            var click = new MouseEventArgs(MouseButtons.Left, 1, 10, 200, 0);

            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(core, new object[] { click });
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(core, new object[] { click });

            Assert.Equal(new[] { list.ToItem(1) }, list.SelectedItems);
            form.Close();
        }

        [Fact]
        public void FilesDroppedOnARowAreReportedOnceWithThatRow()
        {
            Form form;
            ListCtrl list = Show(MakeSet(), null, out form);
            ListCtrlCore core = Core(list);
            var dropped = new System.Collections.Generic.List<object>();
            // QueryFileDropped gets an empty handler, and FileDropped records each drop target so
            // the test can count the reports.
            list.QueryFileDropped += (s, e) => { };
            list.FileDropped += (s, e) => dropped.Add(e.DropTarget);
            Point screen = core.PointToScreen(new Point(10, 2));
            var drag = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { "a.wav" }), 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy);

            // DragEnter is delivered before DragDrop, the order a real drag uses.
            typeof(Control).GetMethod("OnDragEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(core, new object[] { drag });
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(core, new object[] { drag });

            // A single entry, row 0, shows the drop was reported once and against the row under
            // the point.
            Assert.Equal(new object[] { list.ToItem(0) }, dropped);
            form.Close();
        }

        [Fact]
        public void AddRangeReportsEachHeaderOnce()
        {
            var headers = new ComponentHeaderItemCollection();
            var added = new System.Collections.Generic.List<object>();
            // Collects NewItems from every CollectionChanged event. Equality with the input array,
            // in order, shows that AddRange reported each header exactly once.
            headers.CollectionChanged += (s, e) => added.AddRange(e.NewItems.Cast<object>());
            var items = new IHeaderItem[] { new ComponentHeaderItem("Name"), new ComponentHeaderItem("Volume") };

            headers.AddRange(items);
            Assert.Equal<object>(items, added);
        }
    }
}
