/*
 * A header control bound to one ListCtrl that passes file-drop checks and drops on to that list.
 * The target is cast to IListItem on the way.
 */
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Core.ComponentModel;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ListHeaderCtrl : HeaderCtrl
    {
        private ListCtrl list;

        /// <summary>
        /// The given list is stored without a check, and both overrides later dereference it.
        /// </summary>
        public ListHeaderCtrl(ListCtrl listCtrl)
        {
            this.list = listCtrl;
        }

        protected override bool CanDropFiles(string[] filePaths, object dropTarget)
        {
            // The explicit cast throws InvalidCastException if the target is not an IListItem. A
            // null target passes through unchanged.
            return list.CanDropFiles(filePaths, (IListItem)dropTarget);
        }

        protected override bool DropFiles(string[] filePaths, object dropTarget)
        {
            return list.DropFiles(filePaths, (IListItem)dropTarget);
        }
    } //ListHeaderCtrl

} //BraraTia.SoundFoundation.Windows.Forms
