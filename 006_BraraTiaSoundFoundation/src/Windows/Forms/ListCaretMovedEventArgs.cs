/*
 * Reports that the list caret moved, naming the item and the column name under it. This is a plain
 * class and does not derive from EventArgs.
 */
using System;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ListCaretMovedEventArgs
    {
        private IListItem item;
        /// <summary>
        /// Replaced by whatever name a constructor receives, so Name can still be null if a caller
        /// passes null.
        /// </summary>
        private string    name  = String.Empty;
        private bool      moved;

        public ListCaretMovedEventArgs(IListItem item, string name, bool moved)
        {
            this.item  = item;
            this.name  = name;
            this.moved = moved;
        }

        /// <summary>
        /// Defaults Moved to true, so only the three-argument form can report a caret that did not
        /// move.
        /// </summary>
        public ListCaretMovedEventArgs(IListItem item, string name)
            : this(item, name, true)
        {
        }

        public IListItem Item
        {
            get { return this.item; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public bool Moved
        {
            get { return this.moved; }
        }
    } //ListCaretMovedEventArgs

} //BraraTia.SoundFoundation.Windows.Forms
