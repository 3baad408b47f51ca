/*
 * Base for undoable edits of one dictionary key. It stores the dictionary, key and value once, and
 * each Execute passes them to the subclass's Redo or Undo, alternating and starting with Redo. A
 * subclass therefore only defines the two opposite actions. Execute returns the same instance,
 * which serves as its own inverse.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    public abstract class DictionaryItemEditOperation<TKey, TValue> : IOperation
    {
        private readonly IDictionary<TKey, TValue> _tartet;

        private readonly TKey _key;

        private readonly TValue _value;

        /// <summary>
        /// False until the first Execute, so the first call runs Redo; it flips after every call.
        /// </summary>
        private bool _isUndo;

        protected DictionaryItemEditOperation(IDictionary<TKey, TValue> target, TKey key, TValue data)
        {
            _tartet = target;
            _key = key;
            _value = data;
        }

        protected abstract void Undo(IDictionary<TKey, TValue> target, TKey key, TValue data);
        protected abstract void Redo(IDictionary<TKey, TValue> target, TKey key, TValue data);

        /* ------------------------------------------------------------ */
        /* Public methods - [IOperation] Members                        */
        /* ------------------------------------------------------------ */
        public virtual IOperation Execute()
        {
            if (_isUndo)
            {
                Undo(_tartet, _key, _value);
            }
            else
            {
                Redo(_tartet, _key, _value);
            }

            _isUndo = !_isUndo;

            return this;
        }

        /// <summary>
        /// These edits never merge with other operations, so Integrate is not meant to be reached.
        /// </summary>
        public bool CanIntegrate(IOperation other)
        {
            return false;
        }

        public IOperation Integrate(IOperation other)
        {
            throw new NotImplementedException();
        }
    }
}
