/*
 * Event arguments that carry a Type together with the Cancel flag inherited from CancelEventArgs,
 * which a handler can set; the one-argument constructor starts Cancel as false.
 */
using System;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public class TypeFilterEventArgs : CancelEventArgs
    {
        private Type _targetType;

        public TypeFilterEventArgs(Type targetType)
            : this(targetType, false)
        {
        }

        public TypeFilterEventArgs(Type targetType, bool cancel)
            : base(cancel)
        {
            Ensure.Argument.NotNull(targetType);
            _targetType = targetType;
        }

        public Type TargetType
        {
            get { return _targetType; }
        }
    }
}
