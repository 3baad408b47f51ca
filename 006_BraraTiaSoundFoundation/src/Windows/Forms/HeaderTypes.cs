/*
 * Defines the contracts of header columns. Each item has a name, text, a settable length with
 * minimum and maximum lengths, visibility, a fixed or free position type and a list of sort
 * orders. The item collection is a list that raises change notifications and supports bulk adds. A
 * source exposes the items, the current sort item and sort order, and an Updated event.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    // Header control types, used by HeaderCtrl, ComponentHeaderAdapter and CompList.cs.

    public enum HeaderItemType { LeftFixed, Free, RightFixed }

    public interface IHeaderItem
    {
        string Name { get; }
        string Text { get; }
        int Length { get; set; }
        bool Visible { get; set; }
        HeaderItemType Type { get; set; }
        HorizontalAlignment Alignment { get; }
        int MaximumLength { get; }
        int MinimumLength { get; }
        /// <summary>
        /// SortOrders is get-only, but the returned List&lt;SortOrder&gt; itself can be modified.
        /// </summary>
        List<SortOrder> SortOrders { get; }
    }

    public interface IHeaderItemCollection : IList<IHeaderItem>, INotifyCollectionChanged
    {
        void AddRange(IEnumerable<IHeaderItem> collection);
    }

    public interface IHeaderSource
    {
        event EventHandler Updated;
        IHeaderItemCollection Items { get; }
        IHeaderItem SortItem { get; set; }
        SortOrder SortOrder { get; set; }
    }
}
