/*
 * Drives SoundFoundation Windows controls and command plumbing through their input and command
 * paths. DrivenSampleMap and DrivenTrackBar subclass controls only to reach protected input
 * handling. The sample map tests bind an instrument's key regions and their velocity layers
 * through ComponentSampleMapAdapter, and check map edits against the project components and an
 * OperationHistory. The numeric tests cover snapping, two-way syncing and decimal scaling. The
 * command tests check that tool bars and command bindings are built, filtered and routed from a
 * CommandService and a command target.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BraraTia.SoundFoundation.CommandHandlers;
using BraraTia.SoundFoundation.Commands;
using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Windows.Forms;
using Xunit;

namespace SoundFoundationWindows.Tests
{
    /// <summary>A SampleMapCtrl whose mouse paths a test can drive.</summary>
    public class DrivenSampleMap : SampleMapCtrl
    {
        /// <summary>
        /// Replays one left-button drag by calling the protected handlers directly: a press at
        /// from, a single move to to with a click count of zero, and a release at to.
        /// </summary>
        public void Drag(Point from, Point to)
        {
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }
    }

    /// <summary>An NTrackBar that receives the reflected scroll notifications of a drag.</summary>
    public class DrivenTrackBar : NTrackBar
    {
        /// <summary>
        /// Builds a message for this control's handle with the code in wParam and passes it to
        /// WndProc, as if the parent had reflected a scroll notification. Reading Handle creates
        /// the window if it does not exist yet.
        /// </summary>
        public void Notify(int code)
        {
            Message m = Message.Create(Handle, 0x2114, (IntPtr)code, IntPtr.Zero);
            WndProc(ref m);
        }
    }

    public class SampleMapTests
    {
        /// <summary>
        /// velocityBounds is read as min,max pairs, one velocity layer per pair, so it needs an
        /// even count. Each layer gets a distinct file path from its pair's index: v0, v2 and so
        /// on.
        /// </summary>
        private static KeyRegion Key(int min, int max, params int[] velocityBounds)
        {
            var key = new KeyRegion { KeyMin = min, KeyMax = max };
            for (int i = 0; i < velocityBounds.Length; i += 2)
            {
                key.Children.Add(new VelocityRegion { VelocityMin = velocityBounds[i], VelocityMax = velocityBounds[i + 1], FilePath = "v" + i + ".wav" });
            }
            return key;
        }

        /// <summary>
        /// Dragging the splitter between keys 0-59 and 60-127 to x 300 (4 px a key) moves the boundary
        /// to key 75 in the project, as one undoable step.
        /// </summary>
        [Fact]
        public void DraggingKeySplitterResizesBothRegionsAndUndoes()
        {
            var instrument = new Instrument();
            // Low covers keys 0-59 with one full velocity layer. High covers 60-127, split into
            // layers 0-63 and 64-127.
            KeyRegion low = Key(0, 59, 0, 127), high = Key(60, 127, 0, 63, 64, 127);
            instrument.Children.Add(low);
            instrument.Children.Add(high);
            var history = new OperationHistory();
            var adapter = new ComponentSampleMapAdapter { OperationHistory = history };
            // The adapter is filled from the instrument's children, and its OperationHistory is
            // where map edits record their undoable steps.
            adapter.SetupSampleMap(instrument.Children);

            using (var form = new Form { ClientSize = new Size(520, 220) })
            {
                // Widths of 4 px for each of the 128 keys fill the 512 px bounds exactly, so key k
                // spans x 4k to 4k+3.
                var map = new DrivenSampleMap { Bounds = new Rectangle(0, 0, 512, 200), Widths = Enumerable.Repeat(4, 128).ToArray() };
                map.ItemsSource = adapter;
                form.Controls.Add(map);
                form.Show();

                // The boundary after key 59 is at x 240, so a press at x 238 grabs the splitter.
                // Releasing at x 300 gives 300 / 4 = 75, so high starts at 75 and low ends at 74.
                map.Drag(new Point(238, 8), new Point(300, 8));
                Assert.Equal(new[] { 0, 74, 75, 127 }, new[] { low.KeyMin, low.KeyMax, high.KeyMin, high.KeyMax });
                // The adapter's first key item reports the same new range, so the control's model
                // and the project agree.
                Assert.Equal(new[] { 0, 74 }, new[] { adapter.Items.First().Minimum, adapter.Items.First().Maximum });

                // Both regions changed in one operation, so a single Undo restores 0-59 and
                // 60-127.
                Assert.True(history.Undo());
                Assert.Equal(new[] { 0, 59, 60, 127 }, new[] { low.KeyMin, low.KeyMax, high.KeyMin, high.KeyMax });
            }
        }

        /// <summary>Removing the two upper layers of a key at once hands their whole range to the layer below.</summary>
        [Fact]
        public void RemovingAdjacentLayersTogetherLeavesNoGap()
        {
            var instrument = new Instrument();
            // Three layers split 0-127 at 42/43 and 85/86. Layers 1 and 2 are the two upper ones.
            KeyRegion key = Key(0, 127, 0, 42, 43, 85, 86, 127);
            instrument.Children.Add(key);
            var adapter = new ComponentSampleMapAdapter();
            adapter.SetupSampleMap(instrument.Children);

            using (var form = new Form { ClientSize = new Size(520, 220) })
            {
                var map = new DrivenSampleMap { Bounds = new Rectangle(0, 0, 512, 200), Widths = Enumerable.Repeat(4, 128).ToArray() };
                map.ItemsSource = adapter;
                form.Controls.Add(map);
                form.Show();
                BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                // Infos, SelectRegion and RemoveRegions are non-public, so they are reached by
                // reflection. The second SelectRegion adds to the selection rather than replacing
                // it, as the single surviving layer shows.
                var infos = (KeyRegionInfo[])typeof(SampleMapCtrl).GetProperty("Infos", flags).GetValue(map);
                MethodInfo select = typeof(SampleMapCtrl).GetMethod("SelectRegion", flags);
                select.Invoke(map, new object[] { infos[0].VelocityRegionInfos[1] });
                select.Invoke(map, new object[] { infos[0].VelocityRegionInfos[2] });

                typeof(SampleMapCtrl).GetMethod("RemoveRegions", flags).Invoke(map, null);

                // Only layer 0 remains, widened from 0-42 to the full 0-127.
                VelocityRegion layer = (VelocityRegion)Assert.Single(key.Children);
                Assert.Equal(new[] { 0, 127 }, new[] { layer.VelocityMin, layer.VelocityMax });
            }
        }

        /// <summary>Velocity Maximum keeps the touching upper layer contiguous and stays within 0-127.</summary>
        [Fact]
        public void VelocityBoundMovesTouchingNeighbour()
        {
            var instrument = new Instrument();
            KeyRegion key = Key(0, 127, 0, 63, 64, 127);
            instrument.Children.Add(key);
            var adapter = new ComponentSampleMapAdapter();
            adapter.SetupSampleMap(instrument.Children);
            // lower is the adapter's view of layer 0-63. Setting its Maximum writes through to
            // both project layers.
            IVelocityRegion lower = adapter.Items.First().Children[0];

            // A maximum of 99 pushes the touching upper layer's minimum to 100.
            lower.Maximum = 99;
            Assert.Equal(new[] { 99, 100 }, new[] { ((VelocityRegion)key.Children[0]).VelocityMax, ((VelocityRegion)key.Children[1]).VelocityMin });
            // 200 is beyond 0-127. The test expects 126 and 127, leaving the upper layer one
            // velocity wide at the top of the range.
            lower.Maximum = 200;
            Assert.Equal(new[] { 126, 127 }, new[] { ((VelocityRegion)key.Children[0]).VelocityMax, ((VelocityRegion)key.Children[1]).VelocityMin });
        }
    }

    public class NumericEditTests
    {
        /// <summary>
        /// A value typed into the spin box is snapped to Increment, raises NumericEdit.ValueChanged once
        /// and moves the inline bar; moving the bar moves the spin box back.
        /// </summary>
        [Fact]
        public void SpinBoxAndBarFollowEachOther()
        {
            using (var form = new Form())
            {
                // Range 0-100 with Increment 5. TrackBar mode gives the edit the inline bar that
                // is found among its child controls below.
                var edit = new NumericEdit { EditMode = NumericEditMode.TrackBar, Maximum = 100, Increment = 5, Width = 300 };
                form.Controls.Add(edit);
                form.Show();
                var values = new List<decimal>();
                edit.ValueChanged += (s, e) => values.Add(edit.Value);
                NNumericUpDown upDown = edit.Controls.OfType<NNumericUpDown>().Single();
                NTrackBar bar = edit.Controls.OfType<NTrackBar>().Single();

                // Increment 5 snaps 42 to 40. ValueChanged fires once with 40, and the bar follows
                // to 40.
                upDown.Value = 42;
                Assert.Equal(new decimal[] { 40 }, values);
                Assert.Equal(40, bar.Value);

                // Setting the bar moves the spin box to 70 and adds exactly one more ValueChanged,
                // with no extra event from the spin box echoing the value back.
                bar.Value = 70;
                Assert.Equal(70, upDown.Value);
                Assert.Equal(new decimal[] { 40, 70 }, values);
            }
        }

        /// <summary>Every drag that ends with TB_ENDTRACK raises ValueChanged once at its end.</summary>
        [Fact]
        public void TrackBarRaisesValueChangedAtEachEndOfDrag()
        {
            using (var form = new Form())
            {
                var bar = new DrivenTrackBar();
                form.Controls.Add(bar);
                form.Show();
                int count = 0;
                bar.ValueChanged += (s, e) => count++;

                // The pair 5 then 8 forms one drag and raises ValueChanged once.
                bar.Notify(5);
                bar.Notify(8);
                Assert.Equal(1, count);
                // A second drag raises it once more. The repeated 8 right after it adds nothing,
                // so count is 2.
                bar.Notify(5);
                bar.Notify(8);
                bar.Notify(8);
                Assert.Equal(2, count);
            }
        }

        /// <summary>With one decimal place a value is scaled by ten, whatever the Increment.</summary>
        [Fact]
        public void TrackBarValueIsScaledByItsDecimalPlaces()
        {
            // With DecimalPlaces 1, setting 10 reads back as 10. The setter and getter therefore
            // apply the same factor of ten in opposite directions, independent of Increment and
            // Minimum.
            var bar = new NTrackBar { DecimalPlaces = 1, Minimum = 1, Increment = 1 };

            bar.Value = 10;

            Assert.Equal(10m, bar.Value);
        }

        /// <summary>The first digit of a value above a positive Minimum can be typed.</summary>
        [Fact]
        public void NumericTextBoxTakesTheFirstDigitOfAValueAboveMinimum()
        {
            // With Minimum 10, typing '1' on its own gives 1, which is below Minimum. It is still
            // the first digit of 10-19, so the key must not be marked handled and must be let
            // through.
            var box = new NumericTextBox { Minimum = 10, Maximum = 99 };
            var key = new KeyPressEventArgs('1');

            typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { key });

            Assert.False(key.Handled);
        }
    }

    public class CommandBarTests
    {
        /// <summary>Answers each command from a fixed status table and records what it executes.</summary>
        class Target : ICommandTarget
        {
            public readonly Dictionary<string, CommandStatus> Status = new Dictionary<string, CommandStatus>();
            public readonly List<string> Executed = new List<string>();

            /// <summary>
            /// Only commands listed in Status find this target. QueryStatus indexes the table
            /// directly, so it is meant only for IDs that FindTarget accepted.
            /// </summary>
            public ICommandTarget FindTarget(Command command) { return Status.ContainsKey(command.ID) ? this : null; }
            public CommandStatus QueryStatus(Command command) { return Status[command.ID]; }
            /// <summary>
            /// Records the command's Uri. For these commands the Uri equals the ID, as the Executed
            /// assert shows.
            /// </summary>
            public bool Execute(Command command) { Executed.Add(command.Uri); return true; }
        }

        /// <summary>
        /// The tool bar is rebuilt from the commands: an unregistered tag is dropped, an invisible command
        /// is left out, the target's status sets Enabled/Checked, groups get a separator, a combo box keeps
        /// its drop-down style, and a click executes the command on the target and raises CommandExecuted.
        /// </summary>
        [Fact]
        public void ToolBarShowsStatusAndExecutesCommands()
        {
            var service = new CommandService();
            foreach (string id in new[] { "File.Save", "View.Grid", "Edit.Secret" })
            {
                // A command's name is its ID without the first five characters, e.g. Save for
                // File.Save.
                service.Commands.Add(new Command(id, id.Substring(5)));
            }
            var strip = new ToolStrip { Tag = "Tools" };
            // Tags hold command IDs: a registered command, an unregistered tag, a separator
            // (null), a second group, and a command whose status is not Visible.
            foreach (string tag in new[] { "File.Save", "Unknown", null, "View.Grid", "Edit.Secret" })
            {
                strip.Items.Add(tag == null ? (ToolStripItem)new ToolStripSeparator() : new ToolStripButton(tag) { Tag = tag });
            }
            strip.Items.Add(new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            var target = new Target();
            target.Status["File.Save"] = CommandStatus.SupportedAndEnabledAndVisible;
            target.Status["View.Grid"] = CommandStatus.Supported | CommandStatus.Visible | CommandStatus.Checked;
            target.Status["Edit.Secret"] = CommandStatus.Supported;

            using (var form = new Form())
            {
                form.Controls.Add(strip);
                form.Show();
                // FromToolStrip empties the strip. Items return only once a command target is set.
                ToolStripAdapter adapter = ToolStripAdapter.FromToolStrip(service, strip);
                Assert.Equal(0, strip.Items.Count);
                adapter.CommandTarget = target;

                // The unregistered tag and Edit.Secret (Supported, not Visible) are gone. The
                // separator stays at index 1 and the combo box sits at index 3, both with empty
                // text.
                Assert.Equal(new[] { "File.Save", "", "View.Grid", "" }, strip.Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Equal(ComboBoxStyle.DropDownList, ((ToolStripComboBox)strip.Items[3]).DropDownStyle);
                var save = (ToolStripButton)strip.Items[0];
                var grid = (ToolStripButton)strip.Items[2];
                Assert.True(save.Enabled);
                // View.Grid's status lacks Enabled, so its button is disabled but checked.
                Assert.False(grid.Enabled);
                Assert.True(grid.Checked);

                var results = new List<bool>();
                adapter.CommandExecuted += (s, e) => results.Add(e.Result);
                // PerformClick runs File.Save on the target and raises CommandExecuted with the
                // target's true result.
                save.PerformClick();
                Assert.Equal(new[] { "File.Save" }, target.Executed);
                Assert.Equal(new[] { true }, results);

                // After setting the mask to Enabled and rebuilding, the test expects Save to come
                // out disabled.
                adapter.CommandStatusMask = CommandStatus.Enabled;
                adapter.BuildUI();
                Assert.False(((ToolStripButton)strip.Items[0]).Enabled);
            }
        }

        /// <summary>A button with no tag has no command to run, so the bar is built without it.</summary>
        [Fact]
        public void ButtonWithNoTagIsLeftOut()
        {
            var service = new CommandService();
            service.Commands.Add(new Command("File.Save", "Save"));
            var strip = new ToolStrip { Tag = "Tools" };
            strip.Items.Add(new ToolStripButton("Save") { Tag = "File.Save" });
            strip.Items.Add(new ToolStripButton("Plain"));

            // The untagged Plain button yields no item, leaving only File.Save in the first group.
            var bar = new CommandBarFactory(service).CreateCommandBar(strip);
            Assert.Equal(new[] { "File.Save" }, bar.Groups[0].Items.Select(i => i.Uri));
        }

        /// <summary>Handler sees the command's parameters first, then the extended ones.</summary>
        class ModeHandler : CommandHandler
        {
            public readonly List<object> Seen = new List<object>();

            /// <summary>
            /// extended goes to the base class. It may be null, as the last assert of the binding
            /// test shows.
            /// </summary>
            public ModeHandler(IQueryCommandParameter extended) : base(extended) { }

            public override string TargetCommandID { get { return "Play"; } }

            protected override CommandStatus QueryStatusInternal(Command command, IQueryCommandParameter parameters)
            {
                // Loop exists only in the extended parameters, so this status depends on those
                // parameters being merged in.
                return parameters.ContainsParameter("Loop") ? CommandStatus.SupportedAndEnabledAndVisible : CommandStatus.None;
            }

            protected override bool ExecuteInternal(Command command, IQueryCommandParameter parameters)
            {
                // Records Mode and Loop as resolved through the merged parameters. Returning false
                // lets the test check that the handler's result is passed on.
                Seen.Add(parameters.GetParameter("Mode"));
                Seen.Add(parameters.GetParameter("Loop"));
                return false;
            }
        }

        /// <summary>
        /// A binding routes status and execution to its handler by exact command ID and raises
        /// CommandExecuted with the handler's result.
        /// </summary>
        [Fact]
        public void BindingRoutesToHandlerWithMergedParameters()
        {
            // Both sources define Mode, but only the extended set defines Loop.
            var extended = new CommandParameters { { "Mode", "ext" }, { "Loop", true } };
            var handler = new ModeHandler(extended);
            var binding = new CommandBinding(new CommandBarTests.Target(), handler);
            var command = new Command("Play", "Play");
            command.Parameters["Mode"] = "cmd";
            var results = new List<bool>();
            binding.CommandExecuted += (s, e) => results.Add(e.Result);

            // Lowercase play finds no target, so the binding matches the command ID exactly.
            Assert.Null(binding.FindTarget("play"));
            Assert.Equal(CommandStatus.SupportedAndEnabledAndVisible, binding.QueryStatus(command));
            Assert.False(binding.Execute(command));
            // Mode resolves to the command's own cmd rather than the extended ext, and Loop to the
            // extended true.
            Assert.Equal(new object[] { "cmd", true }, handler.Seen);
            Assert.Equal(new[] { false }, results);
            // A fresh binding with no extended parameters has no Loop, so it reports None.
            Assert.Equal(CommandStatus.None, new CommandBinding(binding.CommandTarget, new ModeHandler(null)).QueryStatus(command));
        }
    }
}
