/*
 * Holds one list item's selection state: a row-selected flag and a set of selected sub-part names.
 * Clone copies both into new objects.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ListItemSelectedState : ICloneable
    {
        #region フィールド

        /// <summary>
        /// Created once and exposed only through a getter, so callers change the set's contents but
        /// never replace it.
        /// </summary>
        private HashSet<string> subSelected = new HashSet<string>();
        private bool            selected;

        #endregion

        #region プロパティ

        public bool Selected
        {
            get { return this.selected; }
            set { this.selected = value; }
        }

        public HashSet<string> SubSelected
        {
            get { return this.subSelected; }
        }

        #endregion

        #region Clone,Compareメソッド

        /// <summary>
        /// Copies the names into a new HashSet, so changes to the clone's set do not reach this
        /// instance.
        /// </summary>
        public Object Clone()
        {
            ListItemSelectedState state = null;

            state = new ListItemSelectedState();
            state.Selected = this.Selected;
            foreach (string name in this.SubSelected)
            {
                state.SubSelected.Add(name);
            }

            return state;
        }

        /// <summary>
        /// Returns true when both sets have the same count and every name here is in the other set,
        /// that is, equal sets. The Selected flag is not compared, and a null argument throws.
        /// </summary>
        public bool Compare(ListItemSelectedState state)
        {
            if(state.SubSelected.Count != this.SubSelected.Count)
            {
                return false;
            }

            foreach(string name in this.SubSelected)
            {
                if(!state.SubSelected.Contains(name))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

    } //ListItemSelectedState

} //BraraTia.SoundFoundation.Windows.Forms
