/*
 * Names a command bar and holds its item groups. FindFirstItem searches the groups in collection
 * order and returns the first item that FindItems yields for a uri, or null when no group matches.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;

namespace BraraTia.SoundFoundation.Windows.CommandBars
{
  public class CommandBar
  {
    private string name = string.Empty;
    private CommandBarItemGroupCollection itemGroups = new CommandBarItemGroupCollection();

    public CommandBar(string name)
    {
      // The name is required here, unlike the item uri in CommandBarItem, where a null uri becomes
      // empty.
      if (name == null)
      {
        throw new ArgumentNullException("name");
      }
      this.name = name;
    }

    public string Name
    {
      get { return this.name; }
    }

    public CommandBarItemGroupCollection Groups
    {
      get { return this.itemGroups; }
    }

    public CommandBarItem FindFirstItem(string uri)
    {
      // The query is lazy, so the search stops at the first match instead of asking every group.
      return this.itemGroups.Cast<CommandBarItemGroup>().SelectMany(
        itemGroup => itemGroup.FindItems(uri).Cast<CommandBarItem>(),
        (itemGroup, item) => item).FirstOrDefault();
    }
  }
}
