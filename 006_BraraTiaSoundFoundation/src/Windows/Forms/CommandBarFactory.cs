/*
 * Converts a Windows Forms ToolStrip into a CommandBar tree by walking its items and mapping each
 * one to a command bar item. Each item's Tag string serves as a command URI. CreateCommand
 * resolves that URI against the CommandService, and ShouldCreateBarItem decides whether the item
 * is kept. A handler chosen by the item's exact type then builds the bar item. Separators split
 * items into CommandBarItemGroup instances, while menu items with children and drop-down buttons
 * recurse back into CreateGroups. Menu items can also register key bindings on the service, so
 * building a bar can change the service's bindings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Commands;
using BraraTia.SoundFoundation.Windows.CommandBars;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// An instance holds only the service and the handler table, and neither changes after
    /// construction, so one factory can convert several tool strips.
    /// </summary>
    public class CommandBarFactory
    {
        #region Fields

        private readonly CommandService m_CommandService;
        /// <summary>
        /// Maps an exact ToolStripItem runtime type to the method that builds its bar item. Types
        /// not listed here produce no bar item; this includes separators and subclasses of listed
        /// types.
        /// </summary>
        private readonly Dictionary<Type, CreateItemHandler> m_Handlers =
            new Dictionary<Type, CreateItemHandler>();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new instance of <see cref="CommandBarFactory"/>.
        /// </summary>
        /// <param name="commandService">The command service instance to use to
        /// create the new command bar instances.</param>
        /// <exception cref="ArgumentNullException"/>
        public CommandBarFactory(CommandService commandService)
        {
            if (commandService == null)
            {
                throw new ArgumentNullException("commandService");
            }

            m_CommandService = commandService;

            // Dictionary.Add throws on a duplicate key, so each item type can be registered only
            // once.
            m_Handlers.Add(typeof(ToolStripMenuItem), CreateMenuItem);
            m_Handlers.Add(typeof(ToolStripButton), CreateButton);
            m_Handlers.Add(typeof(ToolStripLabel), CreateLabel);
            m_Handlers.Add(typeof(ToolStripDropDownButton), CreateDropDownButton);
            m_Handlers.Add(typeof(ToolStripComboBox), CreateComboBox);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a <see cref="CommandBar"/> instance from a Windows Forms
        /// <see cref="ToolStrip"/> instance.
        /// </summary>
        /// <param name="toolStrip">The <see cref="ToolStrip"/> instance from
        /// which to copy the items.</param>
        /// <returns>A new instance of <see cref="CommandBar"/>.</returns>
        /// <exception cref="ArgumentNullException"/>
        public CommandBar CreateCommandBar(ToolStrip toolStrip)
        {
            if (toolStrip == null)
            {
                throw new ArgumentNullException("toolStrip");
            }

            // A Tag that is not a string passes null to the CommandBar constructor.
            var commandBar = new CommandBar(toolStrip.Tag as string);

            // Groups keep the item order of the tool strip.
            var groups = CreateGroups(toolStrip.Items);
            for (int i = 0; i < groups.Length; i++)
            {
                var group = groups[i];
                commandBar.Groups.Add(group);
            }

            return commandBar;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Splits items into groups at separators and builds each admitted item through its type's
        /// handler. A separator reached while no group is open is not treated as a boundary: it
        /// falls through like any other item and opens a new group.
        /// </summary>
        private CommandBarItemGroup[] CreateGroups(IEnumerable items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            var groups = new List<CommandBarItemGroup>();

            CommandBarItemGroup group = null;

            // The foreach casts each element to ToolStripItem, so a collection holding other types
            // throws InvalidCastException.
            foreach (ToolStripItem item in items)
            {
                if (item is ToolStripSeparator && group != null)
                {
                    groups.Add(group);
                    group = null;
                    continue;
                }

                // A missing or non-string Tag becomes an empty URI, which ShouldCreateBarItem
                // always admits.
                var uri = item.Tag as string ?? string.Empty;
                var command = CreateCommand(uri);

                // Skips items whose URI names no registered command and contains no "@", and
                // buttons left with no command to run.
                if (!ShouldCreateBarItem(uri, command) || (command == null && item is ToolStripButton))
                {
                    continue;
                }

                if (group == null)
                {
                    // The group takes its ID from the command of the first admitted item; when
                    // that item has no command, the ID is empty.
                    var id = command != null ? command.ID : string.Empty;
                    group = new CommandBarItemGroup(id);
                }

                // Admitted items whose type has no handler are dropped, even though they may
                // already have opened the group above.
                if (m_Handlers.ContainsKey(item.GetType()))
                {
                    var createItem = m_Handlers[item.GetType()];
                    group.Items.Add(createItem(item, uri, command));
                }
            }

            // The last group has no closing separator, so it is added here; a trailing separator
            // has already added it and left group null.
            if (group != null)
            {
                groups.Add(group);
            }

            return groups.ToArray();
        }

        /// <summary>
        /// Returns null when the parsed ID is empty; otherwise looks the command up by full URI,
        /// then by bare ID. When the parsed Uri differs from the ID, it returns a fresh Command
        /// under the full URI, copying name, text, shortcut text and image from any command found.
        /// That copy is not added to the service here.
        /// </summary>
        private Command CreateCommand(string uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            var commandUri = new CommandUri(uri);

            if (commandUri.ID.Length == 0)
            {
                return null;
            }

            Command command = null;

            // The full URI is tried first, so a command registered under it wins over one
            // registered under the bare ID.
            if (m_CommandService.Commands.Contains(commandUri.Uri))
            {
                command = m_CommandService.Commands[commandUri.Uri];
            }
            else if (m_CommandService.Commands.Contains(commandUri.ID))
            {
                command = m_CommandService.Commands[commandUri.ID];
            }

            // In this case the registered command itself (or null) is returned, so later edits
            // such as ShortcutKeyText in CreateMenuItem change that shared instance.
            if (commandUri.ID == commandUri.Uri)
            {
                return command;
            }

            // set up a new instance of Command to make modifications to
            var name = command != null ? command.Name : string.Empty;
            // With no command found, the copy has an empty name and nothing else is copied into
            // it.
            var newCommand = new Command(commandUri.Uri, name);

            if (command != null)
            {
                newCommand.Text = command.Text;
                newCommand.ShortcutKeyText = command.ShortcutKeyText;
                newCommand.Image = command.Image;
            }

            return newCommand;
        }

        /// <summary>
        /// Admits an item when its URI is empty, contains "@", or resolved to a command. A
        /// non-empty URI with no match and no "@" is rejected, and a null URI is rejected outright.
        /// </summary>
        private bool ShouldCreateBarItem(string uri, Command command)
        {
            if (uri == null)
            {
                return false;
            }

            return uri.Length == 0 ||
                uri.Contains("@") ||
                command != null;
        }

        /// <summary>
        /// Builds a menu item for a resolved command, or a popup submenu when the item has children
        /// or no command. The item's shortcut keys are registered as key bindings on the service
        /// and written to the command's ShortcutKeyText.
        /// </summary>
        private CommandBarItem CreateMenuItem(
            ToolStripItem item, string uri, Command command)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (!(item is ToolStripMenuItem))
            {
                throw new ArgumentException(
                    "invalid tool strip item type.");
            }

            CommandBarItem barItem = null;
            var menuItem = item as ToolStripMenuItem;

            // Children take priority: a menu item that has both a command and drop-down items
            // still becomes a popup, and its command is not used.
            if (menuItem.DropDownItems.Count > 0 || command == null)
            {
                return SetupSubMenu(uri, menuItem);
            }

            barItem = new CommandBarMenuItem(command.Uri, command);

            // Only non-empty item text overrides the bar item's text.
            if (menuItem.Text.Length > 0)
            {
                barItem.Text = menuItem.Text;
            }

            if (menuItem.Image != null)
            {
                ((CommandBarMenuItem)barItem).Image = menuItem.Image;
            }

            // ShortcutKeys wins over ShortcutKeyDisplayString; the display string is parsed only
            // when no real shortcut is set.
            if (menuItem.ShortcutKeys != Keys.None)
            {
                m_CommandService.AddKeyBinding(
                    KeysEx.ToKeyStroke(menuItem.ShortcutKeys), command);

                command.ShortcutKeyText = KeysEx.ToShortcutKeyText(menuItem.ShortcutKeys);
            }
            else if (!string.IsNullOrEmpty(menuItem.ShortcutKeyDisplayString))
            {
                Keys[] keys = KeysEx.ParseKeys(menuItem.ShortcutKeyDisplayString);

                // Only one or two parsed keys are bound; an empty parse or three or more keys
                // leave the command without a new binding.
                if (keys.Length > 0 && keys.Length < 3)
                {
                    var strokes = KeysEx.ToKeyStroke(keys);

                    // An ArgumentException in this block is swallowed before the ShortcutKeyText
                    // update, so an unusable display string leaves the command's text as it was.
                    try
                    {
                        switch (strokes.Length)
                        {
                            case 1:
                                m_CommandService.AddKeyBinding(strokes[0], command);
                                break;
                            case 2:
                                m_CommandService.AddKeyBinding(strokes[0], strokes[1], command);
                                break;
                            default:
                                throw new Exception("expected error");
                        }

                        command.ShortcutKeyText = KeysEx.ToShortcutKeyText(keys);
                    }
                    catch (ArgumentException)
                    {
                        // it is possible that the shortcut key is invalid
                    }
                }
            }

            return barItem;
        }

        /// <summary>
        /// Builds a popup whose groups come from the item's drop-down items through a recursive
        /// call to CreateGroups, so nested menus convert to any depth.
        /// </summary>
        private CommandBarPopupItem SetupSubMenu(string uri, ToolStripDropDownItem menuItem)
        {
            if (menuItem == null)
            {
                throw new ArgumentNullException("menuItem");
            }

            var barItem = new CommandBarPopupItem(uri);
            barItem.Text = menuItem.Text;

            // Visibility is copied only for the URI "@hidden", compared case-insensitively through
            // ToLower; other popups keep the CommandBarPopupItem's own Visible value.
            if (uri != null && uri.ToLower() == "@hidden")
            {
                barItem.Visible = menuItem.Visible;
            }

            var groups = CreateGroups(menuItem.DropDownItems);
            for (int i = 0; i < groups.Length; i++)
            {
                var group = groups[i];
                barItem.Groups.Add(group);
            }

            return barItem;
        }

        /// <summary>
        /// Requires a command; CreateGroups already skips buttons without one, so this check is not
        /// reached from there.
        /// </summary>
        private CommandBarItem CreateButton(
            ToolStripItem item, string uri, Command command)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            CommandBarButton barButton;

            if (item is ToolStripButton)
            {
                barButton = new CommandBarButton(uri, command)
                {
                    Text = item.Text,
                    Width = item.Width
                };

                // Maps the display style to the bar button style; ToolStripItemDisplayStyle.None
                // falls to the default branch.
                switch (item.DisplayStyle)
                {
                    case ToolStripItemDisplayStyle.Text:
                        barButton.Style = CommandBarButtonStyle.TextOnly;
                        break;

                    case ToolStripItemDisplayStyle.Image:
                        barButton.Style = CommandBarButtonStyle.ImageOnly;
                        break;

                    case ToolStripItemDisplayStyle.ImageAndText:
                    default:
                        // ImageAndText with TextImageRelation Overlay, ImageAboveText or
                        // TextAboveImage sets no style, so the button keeps its initial one.
                        if (item.TextImageRelation ==
                            TextImageRelation.TextBeforeImage)
                        {
                            barButton.Style = CommandBarButtonStyle.TextBeforeImage;
                        }
                        else if (item.TextImageRelation ==
                            TextImageRelation.ImageBeforeText)
                        {
                            // ImageBeforeText maps to TextAfterImage, since the text then sits
                            // after the image.
                            barButton.Style = CommandBarButtonStyle.TextAfterImage;
                        }
                        break;
                }
            }
            else
            {
                throw new ArgumentException(
                    "invalid tool strip item type.");
            }

            return barButton;
        }

        /// <summary>
        /// Labels keep only URI, text and width; the command argument is ignored.
        /// </summary>
        private CommandBarItem CreateLabel(
            ToolStripItem item, string uri, Command command)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            CommandBarLabel barLabel;

            if (item is ToolStripLabel)
            {
                barLabel = new CommandBarLabel(uri)
                {
                    Text = item.Text,
                    Width = item.Width
                };
            }
            else
            {
                throw new ArgumentException(
                    "invalid tool strip item type.");
            }

            return barLabel;
        }

        /// <summary>
        /// Ignores the command; the drop-down's children are converted recursively into the
        /// button's groups.
        /// </summary>
        private CommandBarItem CreateDropDownButton(
            ToolStripItem item, string uri, Command command)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            CommandBarDropDownButton barButton;

            if (item is ToolStripDropDownButton)
            {
                barButton = new CommandBarDropDownButton(uri)
                {
                    Text = item.Text,
                    Width = item.Width
                };

                var groups = CreateGroups(
                    ((ToolStripDropDownButton)item).DropDownItems);
                
                for (int i = 0; i < groups.Length; i++)
                {
                    var group = groups[i];
                    barButton.Groups.Add(group);
                }
            }
            else
            {
                throw new ArgumentException(
                    "invalid tool strip item type.");
            }

            return barButton;
        }

        /// <summary>
        /// Copies only width and drop-down style; the combo box's items and text are not carried
        /// over.
        /// </summary>
        private CommandBarItem CreateComboBox(
            ToolStripItem item, string uri, Command command)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            CommandBarComboBox barComboBox;

            if (item is ToolStripComboBox)
            {
                var comboBox = (ToolStripComboBox)item;

                barComboBox = new CommandBarComboBox(uri)
                {
                    Width = comboBox.Width
                };

                // ComboBoxStyle.Simple has no counterpart and maps to DropDown through the default
                // branch.
                switch (comboBox.DropDownStyle)
                {
                    case ComboBoxStyle.DropDownList:
                        barComboBox.DropDownStyle = CommandBarComboBoxStyle.DropDownList;
                        break;
                    case ComboBoxStyle.DropDown:
                    default:
                        barComboBox.DropDownStyle = CommandBarComboBoxStyle.DropDown;
                        break;
                }
            }
            else
            {
                throw new ArgumentException(
                    "invalid tool strip item type.");
            }

            return barComboBox;
        }

        #endregion

        #region Types

        /// <summary>
        /// Common signature of every entry in m_Handlers: the item, its URI from Tag (empty when
        /// missing) and the resolved command, which may be null.
        /// </summary>
        private delegate CommandBarItem CreateItemHandler(
            ToolStripItem item, string uri, Command command);

        #endregion
    }
}
