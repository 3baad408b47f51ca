/*
 * Describes a named list output with an output/input flag and an ordered list of column outputs,
 * and produces deep copies of it.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Projects {
    public class ListOutput : ICloneable {
        /// <summary>
        /// имя выхода
        /// </summary>
        private String _name;

        /// <summary>
        /// выход(true) или вход(false)
        /// </summary>
        private Boolean _isOutput;

        /// <summary>
        /// список выводимых данных
        /// </summary>
        private IList<ListColumnOutput> _columnOutputs;

        public ListOutput() {
            Name = String.Empty;
            IsOutput = false;
            ColumnOutputs = new List<ListColumnOutput>();
        }

        public String Name {
            get { return this._name; }
            set { this._name = value; }
        }

        public Boolean IsOutput {
            get { return this._isOutput; }
            set { this._isOutput = value; }
        }

        public IList<ListColumnOutput> ColumnOutputs {
            get { return this._columnOutputs; }
            // The list is created once in the constructor and cannot be replaced from outside
            // because this setter is private.
            private set { this._columnOutputs = value; }
        }

        /// <summary>
        /// Copies the name with String.Copy, which throws ArgumentNullException if Name was set to
        /// null, and copies each column output through its own Clone in the same order.
        /// </summary>
        public ListOutput Clone() {
            var clone = new ListOutput();
            clone.Name = String.Copy(this.Name);
            clone.IsOutput = this.IsOutput;

            foreach(ListColumnOutput columnOutput in this.ColumnOutputs) {
                clone.ColumnOutputs.Add(columnOutput.Clone());
            }

            return clone;
        }

        Object ICloneable.Clone() {
            return this.Clone();
        }
    }
}
