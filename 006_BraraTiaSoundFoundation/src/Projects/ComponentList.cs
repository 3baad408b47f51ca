/*
 * Keeps a component's children in order and adds reordering to the base collection's Add, Insert
 * and Remove. Storage is a KeyedCollection keyed by each component itself, so a component can
 * appear only once. Every Move overload reduces to the private Move(index, targetIndex,
 * raiseEvent), which takes the item out and reinserts it. Single moves raise a Move event, while
 * batch moves and Sort raise one Reset. The IReadOnlyCollection<IEventRoutable> view is the same
 * list cast to that interface.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Collections;


namespace BraraTia.SoundFoundation.Projects
{

    public class ComponentList : TreeObjectCollectionBase<Component>, ICollection<Component>, Core.Collections.IReadOnlyCollection<IEventRoutable>
    {

        #region class InnerCollectionImpl

        /// <summary>
        /// Because each item is its own key, Add throws ArgumentException when the same component
        /// is added a second time.
        /// </summary>
        private class InnerCollectionImpl : KeyedCollection<Component, Component>
        {
            protected override Component GetKeyForItem(Component item)
            {
                return item;
            }
        }

        #endregion


        /// <summary>
        /// Not readonly because Sort replaces it with a newly ordered list.
        /// </summary>
        private InnerCollectionImpl innerCollection = new InnerCollectionImpl();


        public ComponentList(Component owner)
            : base(owner)
        {
        }


        protected override IList<Component> InnerCollection
        {
            get { return innerCollection; }
        }



        /// <summary>
        /// Moves item so that it ends up at targetIndex; item must be a child of this list, which
        /// is checked through its parent's Children.
        /// </summary>
        public void Move(Component item, int targetIndex)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            else if (item.Parent == null || this != item.Parent.Children)
            {
                throw new ArgumentException("item's parant is invalid.");
            }

            Move(IndexOf(item), targetIndex, true);
        }
        public void Move(Component item, Component targetItem)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            else if (targetItem == null)
            {
                throw new ArgumentNullException("targetItem");
            }
            else if (targetItem.Parent == null || this != targetItem.Parent.Children)
            {
                throw new ArgumentException("targetItem's parant is invalid.");
            }

            // The item takes the target's position. Moving forward puts it after the target and
            // moving backward puts it before: in [A,B,C], moving A onto C gives [B,C,A], and
            // moving C onto A gives [C,A,B].
            Move(IndexOf(item), IndexOf(targetItem), true);
        }
        public void Move(int index, Component targetItem)
        {
            if (targetItem == null)
            {
                throw new ArgumentNullException("targetItem");
            }
            else if (targetItem.Parent == null || this != targetItem.Parent.Children)
            {
                throw new ArgumentException("targetItem's parant is invalid.");
            }

            Move(index, IndexOf(targetItem), true);
        }
        public void Move(int index, int targetIndex)
        {
            Move(index, targetIndex, true);
        }

        /// <summary>
        /// Places the items next to each other starting at targetIndex, in enumeration order. In
        /// [A,B,C,D,E], moving {D,E} to 1 first moves D to 1, giving [A,D,B,C,E], then E to 2,
        /// giving [A,D,E,B,C].
        /// </summary>
        public void Move(IEnumerable<Component> items, int targetIndex)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // The individual moves raise no events; one Reset is raised at the end, and only if at
            // least one item actually moved.
            var resetEvent = false;
            var insertIndex = targetIndex;

            foreach (var item in items)
            {
                if (item.Parent == null || this != item.Parent.Children)
                {
                    throw new ArgumentException("item's parant is invalid.");
                }

                var index = IndexOf(item);
                // Taking out an item from before the previous one moves that one back by one, so
                // this item goes to the previous one's former position, just after it.
                if (insertIndex > targetIndex && index < insertIndex)
                {
                    insertIndex--;
                }

                // An item already at the insert position is left there and the insert position
                // moves past it.
                if (index == insertIndex)
                {
                    insertIndex++;
                    continue;
                }

                Move(index, insertIndex, false);

                insertIndex++;

                resetEvent = true;
            }

            if (resetEvent)
            {
                OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
            }
        }
        public void Move(IEnumerable<Component> items, Component targetItem)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            else if (targetItem == null)
            {
                throw new ArgumentNullException("targetItem");
            }
            else if (targetItem.Parent == null || this != targetItem.Parent.Children)
            {
                throw new ArgumentException("targetItem's parant is invalid.");
            }

            Move(items, IndexOf(targetItem));
        }
        /// <summary>
        /// OrderBy is a stable sort, so components with equal keys keep their relative order; the
        /// sorted copy replaces the list and one Reset is raised.
        /// </summary>
        public void Sort<TKey>(Func<Component, TKey> keySelector)
        {
            if (keySelector == null)
            {
                throw new ArgumentNullException("keySelector");
            }

            var newInnerCollection = new InnerCollectionImpl();
            foreach (var item in innerCollection.OrderBy(keySelector))
            {
                newInnerCollection.Add(item);
            }

            this.innerCollection = newInnerCollection;

            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
        /// <summary>
        /// A non-Component becomes null before the lookup.
        /// </summary>
        bool Core.Collections.IReadOnlyCollection<IEventRoutable>.Contains(IEventRoutable item)
        {
            return this.Contains(item as Component);
        }
        IEnumerator<IEventRoutable> IEnumerable<IEventRoutable>.GetEnumerator()
        {
            return this.InnerCollection.Cast<IEventRoutable>().GetEnumerator();
        }



        /// <summary>
        /// Both indexes must be below Count before the removal; after the removal, targetIndex
        /// still fits because Insert accepts positions up to the new Count. With [A,B,C,D], index 0
        /// and targetIndex 2 give [B,C,A,D].
        /// </summary>
        private void Move(int index, int targetIndex, bool raiseEvent)
        {
            if (InnerCollection.Count <= index)
            {
                throw new ArgumentException("index must be less than Count.");
            }
            else if (InnerCollection.Count <= targetIndex)
            {
                throw new ArgumentException("targetIndex must be less than Count.");
            }
            else if (index == targetIndex)
            {
                return;
            }

            var removeItem = this[index];

            // Removes by item rather than by index; the keyed list holds each component once, so
            // this is the same element that was read at index.
            InnerCollection.Remove(removeItem);
            InnerCollection.Insert(targetIndex, removeItem);

            if (raiseEvent)
            {
                OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Move, removeItem, index, targetIndex));
            }
        }

    }

}
