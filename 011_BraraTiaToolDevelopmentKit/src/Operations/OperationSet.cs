/*
 * Groups operations into one undoable unit. Execute runs each child in insertion order and gathers
 * what each returns into a new set, reversed by default. Executing that returned set therefore
 * replays the inverse operations last-first. Its own Execute returns another reversed set, so undo
 * and redo alternate.
 */
using System;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Collections;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    public sealed class OperationSet : ObservableObject, IOperationSet
    {
        private readonly IList<IOperation> _operations = new ObservableList<IOperation>();

        /// <summary>
        /// Set by the constructor; the parameterless constructor, which is also used for every set
        /// Execute returns, sets it to true.
        /// </summary>
        private bool _isReversalOperations;

        public OperationSet()
            : this(true)
        {
        }

        public OperationSet(bool reversal)
        {
            _isReversalOperations = reversal;
        }

        /* ------------------------------------------------------------ */
        /* Properties                                                   */
        /* ------------------------------------------------------------ */
        public IList<IOperation> Operations
        {
            // Exposes the live list, so operations added through it skip the null check in Add.
            get
            {
                return this._operations;
            }
        }

        /* ------------------------------------------------------------ */
        /* Public methods - [IOperationSet] Members                     */
        /* ------------------------------------------------------------ */
        public void Reverse()
        {
            var count = _operations.Count;

            // Swaps mirrored pairs up to the middle. With 5 entries it swaps 0 with 4 and 1 with 3
            // and leaves 2 in place; with 0 or 1 entries nothing is swapped.
            for (var index = 0; index < count / 2; index++)
            {
                var operation = _operations[index];
                _operations[index] = _operations[count - index - 1];
                _operations[count - index - 1] = operation;
            }
        }

        public void Add(IOperation operation)
        {
            Ensure.Argument.NotNull(operation);

            _operations.Add(operation);
        }

        public IOperation Execute()
        {
            var operation = new OperationSet();

            foreach (var each in _operations)
            {
                operation.Add(each.Execute());
            }

            // Reverse for playback
            if (_isReversalOperations)
            {
                operation.Reverse();
            }

            return operation;
        }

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
