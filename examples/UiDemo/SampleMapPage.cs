/*
 * Opens the bank through a DocumentService that has only the bank factory and reader, takes its
 * first instrument and builds the region map from that instrument's children. Commands are
 * registered in Commands and answered by entries of bindings. The page itself is the command
 * target of both tool strip adapters and passes each query or execution to the first binding that
 * claims the command's ID. Selection changes, adapter updates and history moves all call
 * RebuildBars, so enabled states follow the current selection and history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BraraTia.SoundFoundation;
using BraraTia.SoundFoundation.CommandHandlers;
using BraraTia.SoundFoundation.Commands;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Windows.Forms;

namespace UiDemo
{
    /// <summary>
    /// A tab page with the key/velocity region map (KeyboardControl over SampleMapCtrl) of the first
    /// instrument of a bank opened through DocumentService, and a menu and tool bar that
    /// CommandBarFactory/ToolStripAdapter build from the page's commands; the page answers their status
    /// through CommandBindings. Edits are operations of History (Edit/Undo).
    /// </summary>
    class SampleMapPage : NTabPage, ICommandTarget
    {
        public readonly SampleMapCtrl Map = new SampleMapCtrl { Dock = DockStyle.Fill };
        public readonly KeyboardControl Keyboard = new KeyboardControl { Dock = DockStyle.Top, Height = 40 };
        public readonly ComponentSampleMapAdapter Adapter;
        public readonly OperationHistory History = new OperationHistory();
        public readonly CommandService Commands = new CommandService();
        public readonly ToolStripAdapter MenuAdapter, ToolAdapter;
        private readonly List<CommandBinding> bindings = new List<CommandBinding>();

        public SampleMapPage(string bankPath) : base("Sample map")
        {
            var traits = new DocumentServiceTraits();
            traits.DocumentFactorys.Add(new BankDocumentFactoryCtr());
            traits.DocumentReaders.Add(new BankDocumentReaderCtr());
            // A bank with no instrument makes First throw, so the page cannot be built for it.
            Bank bank = ((BankDocument)new DocumentService(traits).OpenDocument(new FileResource(bankPath)).Document).Bank;
            Instrument instrument = bank.Children.OfType<Instrument>().First();
            Text = "Sample map: " + instrument.Name;

            Adapter = new ComponentSampleMapAdapter { OperationHistory = History };
            Adapter.SetupSampleMap(instrument.Children);
            // Until the keyboard first resizes, the map assumes 128 keys 4 pixels wide; after that
            // it takes its own copy of the keyboard's key widths.
            Map.Widths = Enumerable.Repeat(4, 128).ToArray();
            Map.ItemsSource = Adapter;
            Keyboard.Resize += delegate { Map.Widths = (int[])Keyboard.GetKeyboardWidthArray().Clone(); Map.UpdateInfos(); };

            // Commands must be registered before Popup and the tool buttons below, which look up
            // each command's text by ID in Commands.
            AddCommand("Edit.Undo", "Undo", c => Status(History.CanUndo()), c => History.Undo());
            AddCommand("Edit.Redo", "Redo", c => Status(History.CanRedo()), c => History.Redo());
            // DivideKey is bound through a CommandHandler instead of delegates; the handler's
            // TargetCommandID ties it to this ID.
            Commands.Commands.Add(new Command("Region.DivideKey", "Divide Key Region"));
            bindings.Add(new CommandBinding(this, new DivideKeyRegionHandler(this)));
            AddCommand("Region.DivideVelocity", "Divide Velocity Region", c => Status(Map.SelectedVelocityRegions.Length == 1),
                c => { Adapter.DivideVelocityRegion(Map.SelectedVelocityRegions[0]); return true; });

            NMenuStrip menu = new NMenuStrip { Tag = "MainMenu" };
            menu.Items.Add(Popup("&Edit", "Edit.Undo", "Edit.Redo"));
            menu.Items.Add(Popup("&Region", "Region.DivideKey", "Region.DivideVelocity"));
            ((ToolStripMenuItem)((ToolStripMenuItem)menu.Items[0]).DropDownItems[0]).ShortcutKeys = Keys.Control | Keys.Z;
            ToolStrip tools = new ToolStrip { Tag = "ToolBar" };
            foreach (string id in new[] { "Edit.Undo", "Edit.Redo", null, "Region.DivideKey", "Region.DivideVelocity" })
            {
                // A null ID gives a separator; each button carries its command ID in Tag and shows
                // only the command's text.
                tools.Items.Add(id == null ? (ToolStripItem)new ToolStripSeparator()
                    : new ToolStripButton(Commands.Commands[id].Text) { Tag = id, DisplayStyle = ToolStripItemDisplayStyle.Text });
            }

            MenuAdapter = ToolStripAdapter.FromToolStrip(Commands, menu);
            ToolAdapter = ToolStripAdapter.FromToolStrip(Commands, tools);
            // With the page as CommandTarget, the adapters reach the bindings through FindTarget,
            // QueryStatus and Execute below.
            MenuAdapter.CommandTarget = this;
            ToolAdapter.CommandTarget = this;
            Map.SelectChanged += delegate { RebuildBars(); };
            Adapter.Updated += delegate { RebuildBars(); };
            History.CurrentItemChanged += delegate { RebuildBars(); };

            // WinForms docks the last added control first, so the menu lands on top, with the tool
            // bar, then the keyboard below it, and the map fills the rest.
            Controls.Add(Map);
            Controls.Add(Keyboard);
            Controls.Add(tools);
            Controls.Add(menu);
        }

        /// <summary>Asks the command target again for every status.</summary>
        public void RebuildBars()
        {
            MenuAdapter.BuildUI();
            ToolAdapter.BuildUI();
        }

        /// <summary>
        /// A disabled command stays Supported and Visible without Enabled, so its item is still
        /// shown.
        /// </summary>
        private static CommandStatus Status(bool enabled)
        {
            return enabled ? CommandStatus.SupportedAndEnabledAndVisible : CommandStatus.Supported | CommandStatus.Visible;
        }

        private void AddCommand(string id, string text, CommandBinding.QueryStatusHandler status, CommandBinding.ExecuteHandler execute)
        {
            Commands.Commands.Add(new Command(id, text));
            // Each delegate-bound command refreshes the map through Map.UpdateInfos; the DivideKey
            // handler does this itself in ExecuteInternal.
            bindings.Add(new CommandBinding(this, id, status, execute, delegate { Map.UpdateInfos(); }));
        }

        private ToolStripMenuItem Popup(string text, params string[] ids)
        {
            // The Tag is '@' plus the caption without its mnemonic ampersand: '&Region' gives
            // '@Region'.
            var popup = new ToolStripMenuItem(text) { Tag = "@" + text.TrimStart('&') };
            popup.DropDownItems.AddRange(ids.Select(id => new ToolStripMenuItem(Commands.Commands[id].Text) { Tag = id }).ToArray());
            return popup;
        }

        private CommandBinding Binding(Command command)
        {
            // Bindings are tried in the order added; the result is null when none claims the ID.
            return bindings.FirstOrDefault(b => b.FindTarget(command.ID) != null);
        }

        public ICommandTarget FindTarget(Command command)
        {
            return Binding(command) != null ? this : null;
        }

        public CommandStatus QueryStatus(Command command)
        {
            // QueryStatus and Execute expect a command that FindTarget accepted; for an unknown
            // ID, Binding returns null.
            return Binding(command).QueryStatus(command);
        }

        public bool Execute(Command command)
        {
            return Binding(command).Execute(command);
        }

        /// <summary>Divides the one selected key region in two.</summary>
        class DivideKeyRegionHandler : CommandHandler
        {
            private readonly SampleMapPage page;

            public DivideKeyRegionHandler(SampleMapPage page) { this.page = page; }

            public override string TargetCommandID { get { return "Region.DivideKey"; } }

            protected override CommandStatus QueryStatusInternal(Command command, IQueryCommandParameter parameters)
            {
                // Enabled only with exactly one selected key region, which the index 0 in
                // ExecuteInternal relies on.
                return Status(page.Map.SelectedKeyRegions.Length == 1);
            }

            protected override bool ExecuteInternal(Command command, IQueryCommandParameter parameters)
            {
                page.Adapter.DivideKeyRegion(page.Map.SelectedKeyRegions[0]);
                page.Map.UpdateInfos();
                return true;
            }
        }
    }
}
