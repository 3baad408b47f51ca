/*
 * Models the items of command bars (menus and toolbars) as a tree. A group holds items, and a
 * popup item holds groups. FindItems walks this tree depth-first, returning each matching item
 * before the matches inside it. Executable items require a Command and fall back to its text and
 * image until their own values are set, while the shortcut text always comes from the command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using BraraTia.SoundFoundation.Commands;

namespace BraraTia.SoundFoundation.Windows.CommandBars
{
  public class CommandBarItemCollection : Collection<CommandBarItem>
  {
  }

  /// <summary>
  /// Items shown together; ToolStripAdapter puts a separator between groups.
  /// </summary>
  public class CommandBarItemGroup
  {
    private readonly CommandBarItemCollection items = new CommandBarItemCollection();

    public CommandBarItemGroup(string id)
    {
      // A null id is stored as "", so ID is never null.
      this.ID = id ?? string.Empty;
    }

    public string ID { get; private set; }

    public CommandBarItemCollection Items
    {
      get { return this.items; }
    }

    /// <summary>
    /// Items whose URI equals the given one, then the matches inside each item, in order.
    /// </summary>
    public IEnumerable<CommandBarItem> FindItems(string uri)
    {
      // Each item is tested before its descendants. If item A (uri x) contains B (uri x), the
      // results are A, then B.
      foreach (CommandBarItem item in this.items)
      {
        if (item.Uri == uri)
        {
          yield return item;
        }

        foreach (CommandBarItem child in item.FindItems(uri))
        {
          yield return child;
        }
      }
    }
  }

  public class CommandBarItemGroupCollection : Collection<CommandBarItemGroup>
  {
  }

  /// <summary>
  /// An item holding groups of child items (a sub menu).
  /// </summary>
  public class CommandBarPopupItem : CommandBarItem
  {
    private readonly CommandBarItemGroupCollection groups = new CommandBarItemGroupCollection();

    public CommandBarPopupItem(string uri) : base(uri)
    {
      // Text starts as "" rather than null.
      this.Text = string.Empty;
    }

    public override string Text { get; set; }

    public CommandBarItemGroupCollection Groups
    {
      get { return this.groups; }
    }

    public override IEnumerable<CommandBarItem> FindItems(string uri)
    {
      // SelectMany is lazy: groups are searched in order, and only as the results are enumerated.
      return this.groups.SelectMany(group => group.FindItems(uri));
    }
  }

  public class CommandBarDropDownButton : CommandBarPopupItem
  {
    public CommandBarDropDownButton(string uri) : base(uri)
    {
    }
  }

  /// <summary>
  /// An item that executes a command. Text, image and shortcut text come from the command until set.
  /// </summary>
  public abstract class CommandBarExecutableItem : CommandBarItem
  {
    private string text;
    private Image image;

    protected CommandBarExecutableItem(string uri, Command command) : base(uri)
    {
      // A null command throws, which is why the Text and Image getters can read Command without a
      // check.
      if (command == null)
      {
        throw new ArgumentNullException("command");
      }
      this.Command = command;
    }

    public Command Command { get; private set; }

    public override string Text
    {
      // A null override falls back to the command, and setting null restores that fallback. An
      // explicit "" overrides it and shows empty text.
      get { return this.text ?? this.Command.Text; }
      set { this.text = value; }
    }

    public Image Image
    {
      get { return this.image ?? this.Command.Image; }
      set { this.image = value; }
    }

    public string ShortcutKeyText
    {
      // This value has no override and always reflects the command.
      get { return this.Command.ShortcutKeyText; }
    }
  }

  public class CommandBarMenuItem : CommandBarExecutableItem
  {
    public CommandBarMenuItem(string uri, Command command) : base(uri, command)
    {
    }
  }

  public enum CommandBarButtonStyle
  {
    ImageOnly,
    TextOnly,
    TextBeforeImage,
    TextAfterImage,
  }

  public class CommandBarButton : CommandBarExecutableItem
  {
    public CommandBarButton(string uri, Command command) : base(uri, command)
    {
    }

    /// <summary>
    /// The default is ImageOnly, the enum's zero value.
    /// </summary>
    public CommandBarButtonStyle Style { get; set; }
  }

  public class CommandBarLabel : CommandBarItem
  {
    public CommandBarLabel(string uri) : base(uri)
    {
      this.Text = string.Empty;
    }

    public override string Text { get; set; }
  }

  public enum CommandBarComboBoxStyle
  {
    DropDown,
    DropDownList,
  }

  public class CommandBarComboBox : CommandBarItem
  {
    public CommandBarComboBox(string uri) : base(uri)
    {
      this.Text = string.Empty;
    }

    public override string Text { get; set; }

    /// <summary>
    /// The default is DropDown, the enum's zero value.
    /// </summary>
    public CommandBarComboBoxStyle DropDownStyle { get; set; }
  }
}
