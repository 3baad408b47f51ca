/*
 * Tracks, for each list item, whether the row is selected and which named sub-parts are selected.
 * Mutating calls create an entry on first use through GetState, while the Selected and SubSelected
 * queries never add entries. Clone and Compare let callers take a copy of the selection and later
 * test whether it changed. Items are keys by reference equality unless IListItem defines its own
 * equality.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Core.ComponentModel;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ListItemSelectedDictionary : Dictionary<IListItem, ListItemSelectedState>,ICloneable
    {
        /// <summary>
        /// Creates new state objects but keeps the same item references as keys. Later changes to
        /// either dictionary's states do not affect the other.
        /// </summary>
        public Object Clone()
        {
            ListItemSelectedDictionary dictionary = null;
            ListItemSelectedState      state      = null;

            dictionary = new ListItemSelectedDictionary();
            foreach(IListItem item in this.Keys)
            {
                state = this[item];
                state = state.Clone() as ListItemSelectedState;

                dictionary.Add(item, state);
            }
            return dictionary;
        }

        /// <summary>
        /// Checks the counts first, then checks that each key exists in the other dictionary and
        /// has an equal state. With equal counts, this means both hold the same keys. The argument
        /// must not be null.
        /// </summary>
        public bool Compare(ListItemSelectedDictionary dictionary)
        {
            ListItemSelectedState state;

            if(dictionary.Count != this.Count)
            {
                return false;
            }

            foreach(IListItem item in this.Keys)
            {
                state = this[item];
                if(!dictionary.ContainsKey(item))
                {
                    return false;
                }
                // ListItemSelectedState.Compare looks only at sub-selected names, so two
                // selections that differ only in a row's Selected flag compare as equal here.
                if(!state.Compare(dictionary[item]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Creates an entry when the item is unknown, so even deselecting a new item adds it to the
        /// dictionary.
        /// </summary>
        public void Select(IListItem item,bool selected)
        {
            ListItemSelectedState state = GetState(item);
            state.Selected = selected;
        }

        /// <summary>
        /// Example: for an item not yet present, GetState adds a state whose Selected is false, and
        /// the toggle makes it true.
        /// </summary>
        public void ToggleSelect(IListItem item)
        {
            ListItemSelectedState state = GetState(item);
            state.Selected = !state.Selected;
        }

        /// <summary>
        /// Adds or removes one name from the item's set. Adding a name already present, or removing
        /// one that is absent, leaves the set unchanged.
        /// </summary>
        public void SubSelect(IListItem item, string name, bool selected)
        {
            ListItemSelectedState state = null;

            state = GetState(item);
            if(selected)
            {
                if(!state.SubSelected.Contains(name))
                {
                    state.SubSelected.Add(name);
                }
            }
            else
            {
                if(state.SubSelected.Contains(name))
                {
                    state.SubSelected.Remove(name);
                }
            }
        }

        /// <summary>
        /// Adds the name when it is missing and removes it when present. The entry for the item is
        /// created first if needed.
        /// </summary>
        public void ToggleSubSelect(IListItem item, string name)
        {
            ListItemSelectedState state = GetState(item);
            if(state.SubSelected.Contains(name))
            {
                state.SubSelected.Remove(name);
            }
            else
            {
                state.SubSelected.Add(name);
            }
        }

        /// <summary>
        /// Returns false for unknown items without adding them, unlike the mutating methods.
        /// </summary>
        public bool Selected(IListItem item)
        {
            if(ContainsKey(item))
            {
                return this[item].Selected;
            }
            return false;
        }

        public bool SubSelected(IListItem item, string name)
        {
            if((ContainsKey(item)))
            {
                if((this[item].SubSelected.Contains(name)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the existing state, or inserts a fresh unselected state with no sub-selections.
        /// Callers can therefore modify the result directly.
        /// </summary>
        protected ListItemSelectedState GetState(IListItem item)
        {
            ListItemSelectedState state = null;

            if(ContainsKey(item))
            {
                state = this[item];
            }
            else
            {
                state = new ListItemSelectedState();
                this[item] = state;
            }

            return state;
        }
    } //ListItemSelectedDictionary

} //BraraTia.SoundFoundation.Windows.Forms
