namespace BraraTia.SoundFoundation.Windows.Forms
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using BraraTia.SoundFoundation.Commands;
    using BraraTia.SoundFoundation.Windows.CommandBars;
    
    /// ----------------------------------------------------------------------------
    /// <summary>
    /// A class that builds UI associated with the CommandBar model with ToolStitp/MenuStrip 
    /// components.
    /// </summary>
    /// ----------------------------------------------------------------------------
    public class ToolStripAdapter
    {
        ///--------------------------------------------------------------------------
        /// <summary>
        /// Data members and methods for internal processing
        /// </summary>
        /// ------------------------------------------------------------------------- 
        ToolStrip toolStrip;
        CommandBar commandBar;
        ICommandTarget commandTarget;
        CommandStatus commandStatusMask;
        
        /// <summary>
        /// One creation handler per exact CommandBarItem type. Types not listed here are never
        /// shown.
        /// </summary>
        Dictionary<Type, CreateItemHandler> createItemHandlers = new Dictionary<Type, CreateItemHandler>(); 

        private delegate ToolStripItem CreateItemHandler(CommandBarItem item, CommandStatus status, ICommandTarget target);

        #region Methods
        /// <summary>
        /// Create an instance from the ToolStrip instance that tree structure has already
        /// been created.
        /// </summary>
        /// <param name="toolStrip">A ToolStrip instance to be allocated command user interfaces</param>
        public ToolStripAdapter(ToolStrip toolStrip)
        {
            if (toolStrip == null)
            {
                throw new ArgumentNullException("toolStrip");
            }

            this.toolStrip = toolStrip;

            // MenuStrip control does not use standard visible property.
            if (toolStrip is MenuStrip)
            {
                var menuStrip = toolStrip as MenuStrip;
                menuStrip.MenuActivate += this.OnMenuActivate;
                menuStrip.MenuDeactivate += this.OnMenuDeactivate;
            }

            // add handler concrete class
            this.createItemHandlers.Add(typeof(CommandBarMenuItem), this.CreateMenuItem);
            this.createItemHandlers.Add(typeof(CommandBarPopupItem), this.CreatePopupItem);
            this.createItemHandlers.Add(typeof(CommandBarButton), this.CreateButton);
            this.createItemHandlers.Add(typeof(CommandBarLabel), this.CreateLabel);
            this.createItemHandlers.Add(typeof(CommandBarDropDownButton), this.CreateDropDownItem);
            this.createItemHandlers.Add(typeof(CommandBarComboBox), this.CreateComboBox);
        }
        #endregion

        #region Interfaces

        /// <summary>
        /// Gets the associated ToolStrip.
        /// </summary>
        public ToolStrip ToolStrip
        {
            get { return toolStrip; }
        }

        /// <summary>
        /// Gets or sets the associated command bar.
        /// </summary>
        public CommandBar CommandBar
        {
            get
            {
                return commandBar;
            }

            set
            {
                // Assigning the current value again does not rebuild.
                if (commandBar == value)
                {
                    return;
                }

                commandBar = value;
                BuildUI();
            }
        }

        /// <summary>
        /// Gets or sets the associated command target.
        /// </summary>
        public ICommandTarget CommandTarget
        {
            get
            {
                return commandTarget;
            }

            set
            {
                // Assigning the current target again does not rebuild.
                if (commandTarget == value)
                {
                    return;
                }

                commandTarget = value;
                BuildUI();
            }
        }

        /// <summary>
        /// Gets or sets the command status mask.
        /// </summary>
        public CommandStatus CommandStatusMask
        {
            get
            {
                return commandStatusMask;
            }
            set
            {
                commandStatusMask = value;
            }
        }
          
        /// <summary>
        /// Occurs when the command is executed.
        /// </summary>
        public event CommandEventHandler CommandExecuted;

        /// <summary>
        /// Create ToolStripAdapter from the specified toolstrip and associate it to the
        /// specified command service.
        /// </summary>
        /// <param name="commandService">The CommandService instance created by the framework</param>
        /// <param name="toolStrip">A ToolStrip instance to be allocated command user interfaces</param>
        /// <returns>ToolStripAdapter instance created by the parameters</returns>
        public static ToolStripAdapter FromToolStrip(CommandService commandService, ToolStrip toolStrip)
        {
            // CommandBar is assigned in the initializer, so its BuildUI runs while CommandTarget
            // is still null and only clears the strip. Items appear once a target is assigned.
            return new ToolStripAdapter(toolStrip) 
                       {
                           CommandBar = new CommandBarFactory(commandService).CreateCommandBar(toolStrip)
                       };
        }

        /// <summary>
        /// Re-build all ToolStrip user interface from the associated command bar and command target
        /// </summary>
        public void BuildUI()
        {
            // if ResumeBuildUI is not called, put off re-builduing the UI  
            if (buildUIIsSuspended)
            {
                requestBuildUIWhileSuspending = true;
                return;
            }

            // cleanup toolstrip if aleady building UIs
            toolStrip.SuspendLayout();
            // Clearing detaches the items from the strip only. Cached instances in the model
            // items' Tag are re-added by the handlers below.
            toolStrip.Items.Clear();

            // If either the command bar or the target is missing, the strip is left empty rather
            // than partly built.
            if (commandBar != null && commandTarget != null)
            {
                // re-build UI
                CreateItems(toolStrip.Items, commandBar.Groups, commandTarget);
            }

            // re-layout toolstrip items
            toolStrip.ResumeLayout(true);

            // finish bulding UIs
            requestBuildUIWhileSuspending = false;
        }

        bool buildUIIsSuspended;    // inidicate whether building Uis is suspended
        bool requestBuildUIWhileSuspending;    // requested while UI building is suspended

        /// <summary>
        /// Suspend automatic building of user intefaces.
        /// </summary>
        public void SuspendBuildUI()
        {
            // Suspension is a single flag, not a count. One ResumeBuildUI undoes any number of
            // SuspendBuildUI calls.
            this.buildUIIsSuspended = true;
        }

        /// <summary>
        /// Resume automatic building of user intefaces, and rebuild it if already 
        /// requested while suspending.
        /// </summary>
        public void ResumeBuildUI()
        {
            // resume automatic building while suspending UIs
            if (this.buildUIIsSuspended)
            {
                this.buildUIIsSuspended = false;

                // re-build user interface if requested while suspending
                if (requestBuildUIWhileSuspending)
                {
                    BuildUI();
                }
            }
        }
        #endregion

        #region Create Items
        /// <summary>
        /// 各継承クラスで実装するもので、種類ごとに TooStripItem を生成して返します。
        /// このメソッドでは、親子関係などは構築しないでください。
        /// </summary>
        /// <param name="item">CommandBar アイテムです。</param>
        /// <returns>生成した ToolStripItem を返します。</returns>
        protected virtual ToolStripDropDownItem CreateDropDownItem(CommandBarItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return new ToolStripMenuItem(item.Text);
        }

        /// <summary>
        /// 各継承クラスで実装するもので、種類ごとに TooStripItem を生成して返します。
        /// このメソッドでは、親子関係などは構築しないでください。
        /// </summary>
        /// <param name="item">CommandBar アイテムです。</param>
        /// <returns>生成した ToolStripItem を返します。</returns>
        protected virtual ToolStripItem CreateItem(CommandBarItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return new ToolStripMenuItem(item.Text);
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Execute command for the associated command target
        /// </summary>
        /// <param name="sender">ToolStripItem instance that raises this event.</param>
        /// <param name="e">EventArgs</param>
        protected void OnExecuteCommand(object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripItem;

            if (menuItem == null)
            {
                throw new Exception("item must be ToolStripItem.");
            }

            // Only menu items and buttons subscribe to Click and set their Tag to the model item.
            // Labels, combo boxes and drop-downs never reach this handler.
            var executableItem = menuItem.Tag as CommandBarExecutableItem;

            if (executableItem == null)
            {
                throw new Exception("item must refer CommandBarItem.");
            }

            ExecuteCommand(executableItem.Command);
        }

        /// <summary>
        /// Raise CommandExecuted event to notify an executing command
        /// </summary>
        /// <param name="e">Data for the CommandExecuted event.</param>
        protected void OnCommandExecuted(CommandEventArgs e)
        {
            if (CommandExecuted != null)
            {
                CommandExecuted(this, e);
            }
        }

        /// <summary>
        /// Execute the specified command.
        /// </summary>
        /// <param name="command">A command to be executed</param>
        /// <returns>true if the command is successfully executed; otherwise, false</returns>
        private bool ExecuteCommand(Command command) 
        {
            if (command == null) 
            {
                throw new ArgumentNullException("command");
            }

            if (commandTarget == null) 
            {
                throw new Exception("command target not selected.");
            }

            // The target is resolved again at click time from the current CommandTarget, not
            // reused from when the item was built.
            ICommandTarget target = commandTarget.FindTarget(command);

            if (target == null) 
            {
                throw new Exception("command target not found.");
            }

            // If Execute throws, CommandExecuted is not raised. The event fires only after Execute
            // returns, and it carries the result.
            bool result = target.Execute(command);
            OnCommandExecuted(new CommandEventArgs(command, result));
            return result;            
        }

        private void CreateItems(ToolStripItemCollection items, IEnumerable<CommandBarItemGroup> groups, ICommandTarget target)
        {
            if (groups == null)
            {
                throw new ArgumentNullException("groups");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            bool first = true;
            bool separatorAdded = false;

            foreach (CommandBarItemGroup group in groups)
            {
                // create items that are included in this group
                foreach (CommandBarItem item in group.Items)
                {
                    // ignore items that are not visible
                    if (!item.Visible)
                    {
                        continue;
                    }

                    // test whether concrete class is registered in this Tool Strip adapter class
                    if (!createItemHandlers.ContainsKey(item.GetType()))
                    {
                        continue;
                    }

                    // get command status 
                    Command command = GetCommand(item);
                    // Items without a command, or whose command has no target, get this default
                    // status. They are shown enabled and visible. The visibility filter below
                    // applies only when a target is found.
                    CommandStatus status = CommandStatus.SupportedAndEnabledAndVisible;

                    if (command != null)
                    {
                        // find command target that supports the command embeded in the item
                        ICommandTarget commandTarget = target.FindTarget(command);

                        if (commandTarget != null)
                        {
                            status = GetCommandStatus(commandTarget, command);

                            // ignore items whose commands are not visible 
                            if (status.IsVisible() == false)
                            {
                                continue;
                            }
                        }
                    }

                    // create ToolStripItem and other objects embeded in the model by using virtual methods
                    ToolStripItem item2 = createItemHandlers[item.GetType()].Invoke(item, status, target); 

                    // ignore if item is not created.
                    if (item2 == null)
                    {
                        continue;
                    }

                    // disable item if the model item is disabled.
                    if (!item.Enable)
                    {
                        item2.Enabled = false;
                    }

                    // put separator between groups
                    if (!separatorAdded && !first)
                    {
                        items.Add(CreateSeparator());
                        separatorAdded = true;
                    }

                    items.Add(item2);
                }

                // This tests the whole collection, not just this group. So first stays true until
                // some group has contributed an item.
                if (items.Count > 0)
                {
                    first = false;
                }

                separatorAdded = false;
            }
        }

        private Command GetCommand(CommandBarItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            return item is CommandBarExecutableItem ? (item as CommandBarExecutableItem).Command : null;
        }

        private CommandStatus GetCommandStatus(ICommandTarget target, Command command)
        {
            if (target == null)
            {
                throw new ArgumentNullException("commandTaret");
            }

            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Bits set in CommandStatusMask are removed from every queried status, so a masked
            // flag reads as unset for every item. A mask with no bits set leaves the status
            // unchanged. Changing the mask does not rebuild; it takes effect on the next BuildUI.
            return target.QueryStatus(command) & (~commandStatusMask); 
        }

        private ToolStripMenuItem CreateMenuItem(CommandBarItem item, CommandStatus status, ICommandTarget target)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (item is CommandBarMenuItem)
            {
                CommandBarMenuItem item2 = item as CommandBarMenuItem;

                // Reuse ToolStripItems when users re-build ToolStrip items
                // if this item has already been created and stored to Tag property of item object
                ToolStripMenuItem menu = item.Tag as ToolStripMenuItem;

                // update menu item text and command status 
                if (menu != null)
                {
                    menu.Text = item.Text;

                    menu.Image = item2.Image;
                }
                else
                {
                    // first creation of ToolStripItem object
                    menu = new ToolStripMenuItem(item.Text, item2.Image);
                    // Click is subscribed only when the instance is first created. Reused
                    // instances keep their one handler, so a rebuild never makes a click execute
                    // twice.
                    item.Tag = menu;

                    // set event handler
                    menu.Click += this.OnExecuteCommand;
                }

                // set attributes and command status
                menu.ShortcutKeyDisplayString = item2.ShortcutKeyText;
                // The back-reference is reset on every build, so the item always points at the
                // model item it was last built from.
                menu.Tag = item;
                // For items with no resolvable target, the default status above makes these
                // enabled and visible.
                menu.Enabled = status.IsEnabled();
                menu.Visible = status.IsVisible();
                menu.Checked = status.IsChecked();

                return menu;
            }

            throw new ArgumentException("invalid item model type.");
        }

        private ToolStripMenuItem CreatePopupItem(CommandBarItem item, CommandStatus status, ICommandTarget target) 
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (item is CommandBarPopupItem)
            {
                // create ToolStripItem
                ToolStripMenuItem menu = new ToolStripMenuItem(item.Text);

                // create items recursive
                this.CreateItems(menu.DropDownItems, (item as CommandBarPopupItem).Groups, target);

                // give up building popup item if it does not have any items.
                if (menu.DropDownItems.Count == 0)
                {
                    // Returning null makes CreateItems skip this item. An empty popup neither
                    // appears nor causes a separator.
                    return null;
                }

                // disable menu if all items are disabled
                menu.Enabled = !this.IsAllDisabled(menu.DropDownItems);

                return menu;
            }

            throw new ArgumentException("invalid item model type.");
        }

        private ToolStripButton CreateButton(CommandBarItem item, CommandStatus status, ICommandTarget target) 
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (item is CommandBarButton)
            {
                CommandBarButton item2 = item as CommandBarButton;

                // Reuse ToolStripItems when users re-build ToolStrip items
                // if this item has already been created and stored to Tag property of item object
                ToolStripButton button = item.Tag as ToolStripButton;

                // update menu item text and command status 
                if (button != null)
                {
                    button.Text = item.Text;

                    button.Image = item2.Image;
                }
                else
                {
                    // first creation of ToolStripItem object
                    button = new ToolStripButton(item2.Text, item2.Image);

                    // store created item to Tag for reusing
                    item.Tag = button;

                    // set event handler
                    button.Click += this.OnExecuteCommand;
                }

                // set attributes and command status
                button.Tag = item;
                button.Enabled = status.IsEnabled();
                button.Visible = status.IsVisible();
                button.Checked = status.IsChecked();
                button.Width = item.Width;
                // A width of zero or less means size to content. A positive width is fixed and
                // turns AutoSize off.
                button.AutoSize = (item.Width <= 0);

                switch (item2.Style)
                {
                    case CommandBarButtonStyle.TextOnly:
                        button.DisplayStyle = ToolStripItemDisplayStyle.Text;
                        break;

                    case CommandBarButtonStyle.ImageOnly:
                        button.DisplayStyle = ToolStripItemDisplayStyle.Image;
                        break;

                    case CommandBarButtonStyle.TextBeforeImage:
                        button.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                        button.TextImageRelation = TextImageRelation.TextBeforeImage;
                        break;

                    case CommandBarButtonStyle.TextAfterImage:
                        button.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                        button.TextImageRelation = TextImageRelation.ImageBeforeText;
                        break;

                    default:
                        break;
                }

                return button;
            }

            throw new ArgumentException("invalid item model type.");
        }

        private ToolStripLabel CreateLabel(CommandBarItem item, CommandStatus status, ICommandTarget target) 
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (item is CommandBarLabel)
            {
                // Reuse ToolStripItems when users re-build ToolStrip items
                // if this item has already been created and stored to Tag property of item object 
                ToolStripLabel label = item.Tag as ToolStripLabel;

                // update menu item text and command status 
                if (label != null)
                {
                    label.Text = item.Text;
                }
                else
                {
                    // first creation of ToolStripItem object
                    label = new ToolStripLabel(item.Text);

                    // store created item to Tag for reusing
                    item.Tag = label;
                }

                // set attributes
                label.Width = item.Width;
                // Zero or negative width turns on auto sizing, as for buttons.
                label.AutoSize = (item.Width <= 0);

                return label;
            }

            throw new ArgumentException("invalid item model type.");
        }

        private ToolStripDropDownButton CreateDropDownItem(CommandBarItem item, CommandStatus status, ICommandTarget target) 
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (item is CommandBarDropDownButton)
            {
                // Reuse ToolStripItems when users re-build ToolStrip items
                // if this item has already been created and stored to Tag property of item object
                ToolStripDropDownButton button = item.Tag as ToolStripDropDownButton;

                // update menu item text and command status 
                if (button != null)
                {
                    button.Text = item.Text;
                }
                else
                {
                    // first creation of ToolStripItem object
                    button = new ToolStripDropDownButton(item.Text);

                    // store created item to Tag for reusing
                    item.Tag = button;
                }

                // set attributes
                button.Width = item.Width;
                button.AutoSize = (item.Width <= 0);

                CreateItems(button.DropDownItems, (item as CommandBarPopupItem).Groups, target);

                // give up building drop down if it does not have any items.
                if (button.DropDownItems.Count == 0)
                {
                    // Same rule as popups: a drop-down with no visible children is left out
                    // entirely.
                    return null;
                }

                // disable drop down if all items are disabled
                button.Enabled = !this.IsAllDisabled(button.DropDownItems);

                return button;
            }

            throw new ArgumentException("invalid item model type.");
        }

        private ToolStripComboBox CreateComboBox(CommandBarItem item, CommandStatus status, ICommandTarget target)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (item is CommandBarComboBox)
            {
                ToolStripComboBox combo = item.Tag as ToolStripComboBox;

                if (combo == null)
                {
                    combo = new ToolStripComboBox();
                    item.Tag = combo;
                }

                // set attributes that can be changed dinamically
                combo.Width = item.Width;
                combo.AutoSize = (item.Width <= 0);
                ComboBoxStyle style = (item as CommandBarComboBox).DropDownStyle == CommandBarComboBoxStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;

                switch (style)
                {
                    case ComboBoxStyle.DropDownList:
                        combo.DropDownStyle = ComboBoxStyle.DropDownList;
                        break;

                    case ComboBoxStyle.DropDown:
                    default:
                        combo.DropDownStyle = ComboBoxStyle.DropDown;
                        break;
                }

                return combo;
            }

            throw new ArgumentException("invalid item model type.");
        }

        private ToolStripSeparator CreateSeparator()
        {
            return new ToolStripSeparator();
        }

        bool IsAllDisabled(ToolStripItemCollection items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            foreach (var item in items)
            {
                if ((item as ToolStripItem).Enabled)
                {
                    return false;
                }
            }

            // An empty collection counts as all disabled. Callers check Count first so this never
            // hides an empty case.
            return true;
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Event handler for MenuStrip's MenuActivate event that controls user intefaces to make
        /// 'get into a mode that expects shortcuts'.
        /// </summary>
        /// <param name="sender">MenuStrip that raised this event</param>
        /// <param name="e">EventArgs</param>
        void OnMenuActivate(object sender, EventArgs e)
        {
            // While a menu is open, rebuild requests are only recorded, so the items under the
            // open menu are not cleared and replaced.
            SuspendBuildUI();
        }
        
        /// <summary>
        /// Event handler for MenuStrip's MenuDectivate event that controls user intefaces to make
        /// 'resume the preceeding mode'.
        /// </summary>
        /// <param name="sender">MenuStrip that raised this event</param>
        /// <param name="e">EventArgs</param>
        void OnMenuDeactivate(object sender, EventArgs e)
        {
            // post request to ToolStrip's message queue for running after other messages such as 
            // processing shortcut.
            this.toolStrip.BeginInvoke(new MethodInvoker(DelayedResumeBuildUI));
        }

        void DelayedResumeBuildUI()
        {
            ResumeBuildUI();
        }
        #endregion
    }
}
