/*
 * Records, per list item, a set of sub-item names marked for dash-line drawing. Lookups create
 * entries on demand.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Core.ComponentModel;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// Each name appears at most once, because HashSet ignores duplicate adds.
    /// </summary>
    public class ListSubItemDashLineState : HashSet<string>
    {
    } //ListSubItemDashLineState

    public class ListItemDashLineDictionary : Dictionary<IListItem, ListSubItemDashLineState>
    {
        /// <summary>
        /// Marking the same name twice has no further effect.
        /// </summary>
        public void Mark(IListItem item, string name)
        {
            ListSubItemDashLineState state = GetState(item);
            state.Add(name);
        }

        /// <summary>
        /// Goes through GetState, so even a query adds an empty entry for an unseen item and
        /// increases Count.
        /// </summary>
        public bool IsMark(IListItem item, string name)
        {
            ListSubItemDashLineState state = GetState(item);
            return state.Contains(name);
        }

        /// <summary>
        /// Returns the existing set, or stores and returns a new empty set for the item.
        /// </summary>
        protected ListSubItemDashLineState GetState(IListItem item)
        {
            ListSubItemDashLineState state = null;

            if(ContainsKey(item))
            {
                state = this[item];
            }
            else
            {
                state = new ListSubItemDashLineState();
                this[item] = state;
            }

            return state;
        }

    } //ListItemDashLineDictionary
} //BraraTia.SoundFoundation.Windows.Forms
