/*
 * Abstract base for command bar entries, keyed by a uri and carrying width, enable and visible
 * flags and a free tag. Subclasses supply Text and can override FindItems to expose nested items.
 * Items start enabled and visible.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

namespace BraraTia.SoundFoundation.Windows.CommandBars
{
  public abstract class CommandBarItem
  {
    private string uri;
    private int width;

    private bool enable = true;
    private bool visible = true;
    private object tag;

    public CommandBarItem(string uri)
    {
      // A null uri is stored as an empty string, so Uri never returns null.
      this.uri = (uri != null) ? uri : string.Empty;
    }

    public string Uri
    {
      get { return this.uri; }
    }

    public int Width
    {
      get { return this.width; }
      set { this.width = value; }
    }

    public bool Enable
    {
      get { return this.enable; }
      set { this.enable = value; }
    }

    public bool Visible
    {
      get { return this.visible; }
      set { this.visible = value; }
    }

    public object Tag
    {
      get { return this.tag; }
      set { this.tag = value; }
    }

    public abstract string Text { get; set; }

    /// <summary>
    /// This is an iterator, so the base version yields no items; subclasses override it to return
    /// their nested items.
    /// </summary>
    public virtual IEnumerable<CommandBarItem> FindItems(string uri)
    {
      yield break;
    }
  }
}
