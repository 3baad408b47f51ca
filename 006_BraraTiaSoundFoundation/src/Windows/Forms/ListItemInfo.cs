/*
 * A mutable record that pairs a list item with an index and a Y value. ListCollisionResult reads
 * the Item from it. All three members are plain read-write properties with no checks.
 */
using System;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Core.ComponentModel;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ListItemInfo : IListItemInfo
    {
        private IListItem item;
        private int      index;
        /// <summary>
        /// The field is stored exactly as set, and no property checks its range or keeps it in step
        /// with index.
        /// </summary>
        private int      y;

        public IListItem Item
        { 
            get { return item;  }
            set { this.item = value; }
        }

        public int Index
        {
            get { return index; }
            set { this.index = value; }
        }

        public int Y
        {
            get { return y; }
            set { this.y = value; }
        }

    } //ListItemInfo

} //BraraTia.SoundFoundation.Windows.Forms
