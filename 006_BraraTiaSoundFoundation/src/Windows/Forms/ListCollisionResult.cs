/*
 * Describes what a hit test on the list found: the item info, the part, a name, an in-position
 * value and a selected flag. Each constructor fills only some of these fields, and the rest keep
 * their defaults. The name-based constructors leave InPosition at its enum default. The
 * in-position constructor leaves Name empty and Selected false.
 */
using System;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ListCollisionResult
    {
        private IListItemInfo    info;
        private IListPart        part;
        private ListItemInPosition inPosition;
        private string             name       = String.Empty;
        private bool               selected;

        /// <summary>
        /// Passes nulls for info and part, so Item is null and Selected is false.
        /// </summary>
        public ListCollisionResult()
            : this(null, null, String.Empty)
        {
        }

        public ListCollisionResult(IListItemInfo info, IListPart part,string name)
            :this(info,part,name,false)
        {
        }

        /// <summary>
        /// Sets no name, so Name stays String.Empty from its initializer.
        /// </summary>
        public ListCollisionResult(IListItemInfo info,IListPart part,ListItemInPosition inPosition)
        {
            this.info       = info;
            this.part       = part;
            this.inPosition = inPosition;
        }

        public ListCollisionResult(IListItemInfo info, IListPart part, string name, bool selected)
        {
            this.info     = info;
            this.part     = part;
            this.name     = name;
            this.selected = selected;
        }

        public IListItemInfo Info
        {
            get { return this.info; }
        }

        /// <summary>
        /// Returns null when info is null, as with the parameterless constructor, instead of
        /// dereferencing it. Otherwise it returns the item held in the info.
        /// </summary>
        public IListItem Item
        {
            get
            {
                if(this.info == null)
                {
                    return null;
                }
                return info.Item;
            }
        }

        public IListPart Part
        {
            get { return this.part; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public ListItemInPosition InPosition
        {
            get { return this.inPosition; }
        }

        public bool Selected
        {
            get { return this.selected; }
        }
    } //ListCollisionResult

} //namespace BraraTia.SoundFoundation.Windows.Forms
