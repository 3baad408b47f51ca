/*
 * Drives a TreeCtrl on a shown form, bound through a ComponentTreeAdapter to an expanded
 * WaveSoundSet root with three wave sound children. It checks row layout, selection, caption
 * editing, internal moves, file drops and clicks on empty space. Show and MakeSet rebuild the data
 * for each test. Invoke reaches non-public methods of the core control and its operators by name
 * and argument count. Edits and moves go through the given OperationHistory, so one Undo restores
 * the set.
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
    /// A TreeCtrl on a shown form bound to a wave sound set and its wave sounds through ComponentTreeAdapter.
    /// </summary>
    public class TreeCtrlTests
    {
        /// <summary>Captions edit the component name.</summary>
        private class NameTreeAdapter : ComponentTreeAdapter
        {
            /// <summary>
            /// Maps the Caption column name to the Name parameter, so editing a caption renames the
            /// component. Other names pass through unchanged.
            /// </summary>
            public override string NameConvert(string name)
            {
                return name == "Caption" ? "Name" : name;
            }
        }

        private static TreeCtrl Show(WaveSoundSet set, OperationHistory history, out Form form)
        {
            // The set is the single expanded container root, with each wave sound as a child row,
            // giving four rows in all.
            var root = new ComponentTreeItem(set) { Container = true, Expander = true, Expanded = true };
            foreach (Component child in set.Children)
            {
                root.Children.Add(new ComponentTreeItem(child));
            }
            var adapter = new NameTreeAdapter { OperationHistory = history };
            root.Adapter = adapter;
            adapter.Items.Add(root);
            var tree = new TreeCtrl { Dock = DockStyle.Fill };
            tree.ItemsSource = adapter;
            form = new Form { Size = new Size(300, 300) };
            form.Controls.Add(tree);
            form.Show();
            // Runs pending window messages so the tree has laid out its rows before the test reads
            // them.
            Application.DoEvents();
            return tree;
        }

        private static WaveSoundSet MakeSet()
        {
            var set = new WaveSoundSet { Name = "WSDSET" };
            foreach (string name in new[] { "WSD_A", "WSD_B", "WSD_C" })
            {
                set.Children.Add(new WaveSound { Name = name });
            }
            return set;
        }

        /// <summary>
        /// Picks the first non-public instance method with this name and argument count on the
        /// target's runtime type. Overloads with the same count are not told apart.
        /// </summary>
        private static object Invoke(object target, string name, params object[] args)
        {
            return target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);
        }

        /// <summary>Accepts every file drop and records the files it is handed.</summary>
        private class DropTree : TreeCtrl
        {
            public readonly System.Collections.Generic.List<string> Dropped = new System.Collections.Generic.List<string>();

            /// <summary>
            /// Accepts every drop so the test reaches DropFiles, which appends the paths in the
            /// order it receives them.
            /// </summary>
            public override bool CanDropFiles(string[] filePaths, ITreeItem item)
            {
                return true;
            }

            public override bool DropFiles(string[] filePaths, ITreeItem item)
            {
                Dropped.AddRange(filePaths);
                return true;
            }
        }

        [Fact]
        public void RowsFollowExpansionAndSelection()
        {
            Form form;
            TreeCtrl tree = Show(MakeSet(), null, out form);
            // Root plus three children give four rows. Row 2 at Y 32 means each row is 16 px high.
            Assert.Equal(4, tree.ItemInfos.Length);
            Assert.Equal(32, tree.ItemInfos[2].Y);
            ITreeItem first = tree.ItemInfos[1].Item;
            Invoke(tree.CoreCtrl, "SelectedItem", first, true);
            Assert.Equal(new[] { first }, tree.SelectedItems);

            // Collapsing the root and rebuilding the infos leaves only the root row, and the child
            // that is no longer shown drops out of the selection.
            tree.ItemInfos[0].Item.Expanded = false;
            tree.UpdateInfos();
            Assert.Single(tree.ItemInfos);
            Assert.Empty(tree.SelectedItems);
            form.Close();
        }

        [Fact]
        public void CaptionEditRenamesThroughAnOperationThatUndoes()
        {
            var history = new OperationHistory();
            WaveSoundSet set = MakeSet();
            Form form;
            TreeCtrl tree = Show(set, history, out form);
            // BeginEdit on row 1 (WSD_A) opens a text box. EndEdit(false) must apply its text
            // through the Caption editor, which NameTreeAdapter maps to Name.
            Assert.True((bool)Invoke(tree.CoreCtrl, "BeginEdit", tree.ItemInfos[1].Item));
            TextBox box = Assert.Single(tree.CoreCtrl.Controls.OfType<TextBox>());
            box.Text = "WSD_RENAMED";
            Assert.True(tree.InplaceEditors["Caption"].EndEdit(false));

            Assert.Equal("WSD_RENAMED", set.Children[0].Name);
            Assert.True(history.Undo());
            Assert.Equal("WSD_A", set.Children[0].Name);
            form.Close();
        }

        [Fact]
        public void ReleasingAMoveOnTheUpperHalfOfARowMovesTheSelectionThereAndUndoes()
        {
            var history = new OperationHistory();
            WaveSoundSet set = MakeSet();
            Form form;
            TreeCtrl tree = Show(set, history, out form);
            // Selects WSD_C, the last row. The move operator is then made current as if a drag
            // were in progress.
            Invoke(tree.CoreCtrl, "SelectedItem", tree.ItemInfos[3].Item, true);

            object move = typeof(TreeCtrlCore).GetField("_moveOperator", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tree.CoreCtrl);
            typeof(OperatableControl).GetProperty("CurrentOperator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(tree.CoreCtrl, move);
            // Y 18 falls in row 1 (WSD_A, y 16-31), in its upper half, so the selection is placed
            // before WSD_A.
            Invoke(move, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 40, 16 + 2, 0));

            Assert.Equal(new[] { "WSD_C", "WSD_A", "WSD_B" }, set.Children.Cast<Component>().Select(c => c.Name).ToArray());
            Assert.Equal(new[] { "WSDSET", "WSD_C", "WSD_A", "WSD_B" },
                tree.ItemInfos.Select(i => ((ComponentTreeItem)i.Item).Target.Name).ToArray());
            Assert.True(history.Undo());
            Assert.Equal(new[] { "WSD_A", "WSD_B", "WSD_C" }, set.Children.Cast<Component>().Select(c => c.Name).ToArray());
            form.Close();
        }

        [Fact]
        public void FilesDroppedOnTheTreeReachDropFiles()
        {
            // The adapter is empty, so the drop lands on no row and only the file list is checked.
            var tree = new DropTree { Dock = DockStyle.Fill, ItemsSource = new ComponentTreeAdapter() };
            var form = new Form { Size = new Size(300, 300) };
            form.Controls.Add(tree);
            form.Show();
            Application.DoEvents();
            Point screen = tree.CoreCtrl.PointToScreen(new Point(20, 20));
            var e = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { "b.wav", "a.wav" }), 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy);

            Invoke(tree.CoreCtrl, "OnDragEnter", e);
            Invoke(tree.CoreCtrl, "OnDragDrop", e);

            // The drag data lists b.wav then a.wav. The test expects DropFiles to receive them as
            // a.wav, b.wav.
            Assert.Equal(new[] { "a.wav", "b.wav" }, tree.Dropped);
            form.Close();
        }

        [Fact]
        public void DoubleClickingBelowTheRowsWithFullRowCaptionSelectsNothing()
        {
            Form form;
            TreeCtrl tree = Show(MakeSet(), null, out form);
            tree.FullRowDoubleClickedCaption = true;
            object exchange = typeof(TreeCtrlCore).GetField("_exchangeOperator", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tree.CoreCtrl);

            // Y 200 is far below the last row, which ends at y 64. Even with
            // FullRowDoubleClickedCaption on, the double click must select nothing.
            Invoke(exchange, "OnDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 40, 200, 0));

            Assert.Empty(tree.SelectedItems);
            form.Close();
        }

        [Fact]
        public void ClickingATreeWithNoRowsSelectsNothing()
        {
            var tree = new TreeCtrl { Dock = DockStyle.Fill, ItemsSource = new ComponentTreeAdapter() };
            var form = new Form { Size = new Size(300, 300) };
            form.Controls.Add(tree);
            form.Show();
            Application.DoEvents();
            var click = new MouseEventArgs(MouseButtons.Left, 1, 20, 20, 0);

            // The tree has no rows at all, so a click at (20, 20) must leave the selection empty.
            Invoke(tree.CoreCtrl, "OnMouseDown", click);
            Invoke(tree.CoreCtrl, "OnMouseUp", click);

            Assert.Empty(tree.SelectedItems);
            form.Close();
        }

        /// <summary>Tree item children and a key region's velocity regions are writable lists.</summary>
        [Fact]
        public void ChildCollectionsAreNotReadOnly()
        {
            // Both collections must report themselves writable.
            Assert.False(new ComponentTreeItemCollection().IsReadOnly);
            Assert.False(new ComponentVelocityRegionCollection().IsReadOnly);
        }
    }
}
