/*
 * Exposes one parameter provider as a list row. Reads of a named parameter return either the
 * stored value or a fresh ParameterEditor. Each editor's ValueChanged sends the new value through
 * the Adapter's SetValue, so the row never writes to the provider itself. The collection subclass
 * narrows ToArray to this row type.
 */
using System;
using System.Collections.Generic;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// A row of ParameterListAdapter over a parameter provider (a ComponentReference); edits go back
    /// through the adapter, like ComponentListItem (CompList.cs) does for components.
    /// </summary>
    public class ParameterListItem : IListItem
    {
        public ParameterListItem(IParameterProvider target)
        {
            this.Target = target;
            this.Length = 16;
        }

        public IParameterProvider Target { get; set; }

        public ParameterListAdapter Adapter { get; set; }

        public int Length { get; set; }

        public bool Enabled { get { return true; } }

        public bool CanEdit { get { return true; } }

        /// <summary>
        /// A null target or an unknown name gives null rather than throwing. Otherwise every call
        /// builds a new editor and subscribes OnValueChanged to it, so each returned editor reports
        /// back to this row.
        /// </summary>
        public IParameterValue GetValue(string name)
        {
            if (this.Target == null || !this.Target.Parameters.ContainsKey(name))
            {
                return null;
            }
            ParameterEditor editor = new ParameterEditor(name, this.Target.Parameters[name]);
            editor.ValueChanged += this.OnValueChanged;
            return editor;
        }

        /// <summary>
        /// Returns the provider's own stored value with no editor around it, so reading it
        /// subscribes nothing.
        /// </summary>
        public IConstParameterValue GetConstValue(string name)
        {
            if (this.Target == null || !this.Target.Parameters.ContainsKey(name))
            {
                return null;
            }
            return this.Target.Parameters[name];
        }

        private void OnValueChanged(object sender, ParameterEventArgs e)
        {
            ParameterEditor editor = (ParameterEditor)sender;
            // Adapter must be assigned before any editor changes its value. The edit goes through
            // it with the target and the editor's parameter name.
            this.Adapter.SetValue(this.Target, editor.Name, editor.Value);
        }
    }

    public class ParameterListItemCollection : ComponentListItemCollection
    {
        public new ParameterListItem[] ToArray()
        {
            List<ParameterListItem> items = new List<ParameterListItem>();
            foreach (IListItem item in this)
            {
                // Casts each entry, so any IListItem of another type in the collection makes
                // ToArray throw InvalidCastException.
                items.Add((ParameterListItem)item);
            }
            return items.ToArray();
        }
    }
}
