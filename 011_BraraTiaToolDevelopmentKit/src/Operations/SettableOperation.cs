/*
 * Undoable assignment of a value to ISettable objects that also implement ICloneable. Each target
 * gets its own clone of the value. Execute swaps state between each target and its clone, so the
 * clones then hold the old states and the next Execute restores them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraraTia.ToolDevelopmentKit.Operations
{
    public sealed class SettableOperation<TObject> : ISettableOperation
        where TObject : ISettable
    {
        private readonly IEnumerable<TObject> _targets;

        private readonly TObject[] _values;

        public SettableOperation(TObject target, TObject data)
            : this(targets: new[] { target }, data: data)
        {
        }

        public SettableOperation(IEnumerable<TObject> targets, TObject data)
        {
            Ensure.Argument.NotNull(targets);
            Ensure.Argument.NotNull(data);

            var cloneable = data as ICloneable;
            Ensure.Operation.ObjectNotNull(cloneable);

            _targets = targets;
            // Targets are enumerated here and again in each Execute, and the n-th target is paired
            // with the n-th clone by position.
            _values = new TObject[_targets.Count()];

            for (var index = 0; index < _values.Length; index++)
            {
                _values[index] = (TObject)cloneable.Clone();
            }
        }

        private SettableOperation(IEnumerable<TObject> targets, TObject[] values)
        {
            Ensure.Argument.NotNull(targets);
            Ensure.Argument.NotNull(values);

            _targets = targets;
            _values = values;
        }

        public IOperation Execute()
        {
            try
            {
                var index = 0;

                foreach (var target in _targets)
                {
                    var cloneable = target as ICloneable;
                    Ensure.Operation.ObjectNotNull(cloneable);

                    // The snapshot is taken before Set because Set overwrites the target, and the
                    // old state is what goes back into the stored value.
                    var value = (TObject)cloneable.Clone();

                    target.Set(_values[index]);
                    _values[index].Set(value);

                    index++;
                }
            }
            catch (Exception exception)
            {
                // Any failure in the loop is reported through Ensure.Operation with the type name
                // and the original message. Targets already set in this pass stay set.
                var message = string.Format("Error in SettableOperation :Type=[{0}] : {1}",
                    typeof(TObject).Name,
                    exception.Message);
                Ensure.Operation.True(false, message);
            }

            return this;
        }

        public bool CanIntegrate(IOperation other)
        {
            Ensure.Argument.NotNull(other);

            var temp = other as SettableOperation<TObject>;

            if (temp == null)
            {
                return false;
            }

            // Can merge only with another SettableOperation of the same type whose targets match
            // these one by one, by reference and in the same order.
            var targetArray = _targets.ToArray();
            var sourceArray = temp._targets.ToArray();

            if (targetArray.Length != sourceArray.Length)
            {
                return false;
            }

            for (var i = 0; i < targetArray.Length; i++)
            {
                if (!ReferenceEquals(targetArray[i], sourceArray[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public IOperation Integrate(IOperation other)
        {
            Ensure.Operation.True(CanIntegrate(other));
            // The merged operation shares this instance's targets and _values array rather than
            // copies of them; the other operation's stored values are not used.
            return new SettableOperation<TObject>(_targets, _values);
        }
    }
}
