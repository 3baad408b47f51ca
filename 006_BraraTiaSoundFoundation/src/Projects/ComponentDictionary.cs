/*
 * Groups components by name so that several components can share one name. ComponentDictionary
 * exposes the read side: all names, names held by more than one component, lookup and membership.
 * ComponentDictionaryImpl backs it with a map from each name to a list. Add appends to a name's
 * list, the two Remove methods drop entries, and Rename sorts components between keys by the Name
 * each one carries when it runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Projects
{
    public abstract class ComponentDictionary
    {
        #region - Properties

        public abstract string[] Names
        {
            get;
        }

        public abstract string[] DuplicatedNames
        {
            get;
        }

        public abstract Component[] this[string name]
        {
            get;
        }

        #endregion

        #region - Methods

        public abstract bool Contains(string name);

        #endregion
    }

    public class ComponentDictionaryImpl : ComponentDictionary
    {
        #region - Properties

        public int Count { get { return this.dictionary.Count; } }

        /// <summary>
        /// The array is new, but its lists are the live ones stored in the dictionary.
        /// </summary>
        public List<Component>[] Values
        {
            get
            {
                var result = new List<List<Component>>();
                foreach (var i in this.dictionary.Values)
                {
                    result.Add(i);
                }
                return result.ToArray();
            }
        }

        public override string[] Names
        {
            get { return this.dictionary.Keys.ToArray(); }
        }

        /// <summary>
        /// A name counts as duplicated when its list holds two or more components; a name whose
        /// list is empty is not included.
        /// </summary>
        public override string[] DuplicatedNames
        {
            get
            {
                List<Component> components = null;
                var result = new List<string>();
                foreach (var i in this.dictionary.Keys)
                {
                    if (this.dictionary.TryGetValue(i, out components) == false)
                    {
                        continue;
                    }
                    if (components.Count <= 1)
                    {
                        continue;
                    }
                    result.Add(i);
                }
                return result.ToArray();
            }
        }

        public override Component[] this[string name]
        {
            get
            {
                // TryGetValue replaces the new list with null when the name is missing, so the
                // null check returns an empty array instead; a list that is found is copied.
                List<Component> components = new List<Component>();
                this.dictionary.TryGetValue(name, out components);
                return components == null ? new Component[0] : components.ToArray();
            }
        }

        #endregion

        #region - Methods

        public ComponentDictionaryImpl()
        {
            this.dictionary = new Dictionary<string, List<Component>>();
        }

        public override bool Contains(string name)
        {
            return this.dictionary.ContainsKey(name);
        }

        /// <summary>
        /// The first Add for a name creates its list, and later calls append to it, even when the
        /// component is already there.
        /// </summary>
        public void Add(string name, Component component)
        {
            List<Component> list = null;
            if (this.dictionary.TryGetValue(name, out list) == false)
            {
                list = new List<Component>();
                this.dictionary.Add(name, list);
            }
            list.Add(component);
        }

        /// <summary>
        /// Keeps only the components whose Name no longer equals the key and stores them as a new
        /// list, and the key stays even when that list ends up empty.
        /// </summary>
        public void Remove(string name)
        {
            List<Component> list = null;
            if (this.dictionary.TryGetValue(name, out list) == false)
            {
                return;
            }
            var newList = new List<Component>();
            foreach (var i in list)
            {
                if (name == i.Name)
                {
                    continue;
                }
                newList.Add(i);
            }
            this.dictionary[name] = newList;
        }

        /// <summary>
        /// The component is looked up under its current Name, and the key is deleted once its list
        /// is empty; a component renamed since Add is not found here.
        /// </summary>
        public void Remove(Component component)
        {
            var name = component.Name;
            List<Component> list = null;
            if (this.dictionary.TryGetValue(name, out list) == false)
            {
                return;
            }
            list.Remove(component);
            if (list.Count == 0)
            {
                this.dictionary.Remove(name);
            }
        }

        public void Rename(string oldName, string newName)
        {
            List<Component> list = null;
            if (this.dictionary.TryGetValue(oldName, out list) == false)
            {
                return;
            }

            // Components still named oldName stay, those now named newName move, and any with a
            // third name are dropped; for example, if key A holds x named A and y named B,
            // Rename(A, B) leaves A with x and appends y to the list for B.
            var newList = new List<Component>();
            var remainList = new List<Component>();
            foreach (var i in list)
            {
                if (oldName == i.Name)
                {
                    remainList.Add(i);
                    continue;
                }
                if (newName == i.Name)
                {
                    newList.Add(i);
                    continue;
                }
            }

            // The old key is removed first and is added back only when some component still
            // carries the old name.
            this.dictionary.Remove(oldName);

            List<Component> tmpList = null;

            if (remainList.Count > 0)
            {
                if (this.dictionary.TryGetValue(oldName, out tmpList) == false)
                {
                    this.dictionary.Add(oldName, remainList);
                }
                else
                {
                    tmpList.AddRange(remainList);
                }
            }

            if (newList.Count > 0)
            {
                if (this.dictionary.TryGetValue(newName, out tmpList) == false)
                {
                    this.dictionary.Add(newName, newList);
                    return;
                }
                tmpList.AddRange(newList);
            }
        }

        #endregion

        #region - Records

        private Dictionary<string, List<Component>> dictionary;

        #endregion
    }
}
