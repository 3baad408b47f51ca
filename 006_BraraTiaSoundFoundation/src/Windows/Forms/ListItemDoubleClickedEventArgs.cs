/*
 * Reports a double-click on a list item, with the name identifying the part that was clicked. Both
 * values are stored as given and only exposed for reading.
 */
using System;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ListItemDoubleClickedEventArgs : EventArgs
    {
        private IListItem item;
        private string name;

        public ListItemDoubleClickedEventArgs(IListItem item,string name)
        {
            this.item = item;
            this.name = name;
        }

        public IListItem Item
        {
            get { return this.item; }
        }

        public string Name
        {
            get { return this.name; }
        }
    } //ListItemDoubleClickedEventArgs

} //BraraTia.SoundFoundation.Windows.Forms
