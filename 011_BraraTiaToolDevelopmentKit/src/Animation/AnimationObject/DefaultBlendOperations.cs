/*
 * A name-keyed registry of blend operations. The static constructor fills it with one shared
 * instance of each built-in operation, keyed by that instance's Name. FindByName is the lookup
 * that AnimationGroupFactory uses to resolve a member's operation, and Register adds further
 * operations only under names not yet taken.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public static class DefaultBlendOperations
    {
        public static readonly IBlendOperation BoolBlendOperation        = new BoolBlendOperation();
        public static readonly IBlendOperation FloatBlendOperation       = new FloatBlendOperation();
        public static readonly IBlendOperation IntBlendOperation         = new IntBlendOperation();
        public static readonly IBlendOperation Vector2BlendOperation     = new Vector2BlendOperation();
        public static readonly IBlendOperation Vector3BlendOperation     = new Vector3BlendOperation();
        public static readonly IBlendOperation TransformBlendOperation   = new TransformBlendOperation();
        public static readonly IBlendOperation RgbaColorBlendOperation   = new RgbaColorBlendOperation();

        private static readonly IDictionary<string, IBlendOperation> _NameBlendOperationMap =
            new Dictionary<string, IBlendOperation>();

        /// <summary>
        /// Static field initializers run before this static constructor, so each instance exists by
        /// the time it is registered.
        /// </summary>
        static DefaultBlendOperations()
        {
            Register(BoolBlendOperation);
            Register(FloatBlendOperation);
            Register(IntBlendOperation);
            Register(Vector2BlendOperation);
            Register(Vector3BlendOperation);
            Register(TransformBlendOperation);
            Register(RgbaColorBlendOperation);
        }

        public static bool Register(IBlendOperation operation)
        {
            // Registers under the operation's own Name, such as "Float" for FloatBlendOperation.
            return Register(operation.Name, operation);
        }

        public static bool Register(string name, IBlendOperation operation)
        {
            // The first registration of a name wins. A duplicate returns false and leaves the
            // existing operation in place.
            if (FindByName(name) == null)
            {
                _NameBlendOperationMap.Add(name, operation);
                return true;
            }
            else
            {
                return false;
            }
        }

        public static IBlendOperation FindByName(string name)
        {
            IBlendOperation operation;
            // TryGetValue leaves operation null when the name is missing, which is what callers
            // test against. A null name makes Dictionary throw ArgumentNullException.
            _NameBlendOperationMap.TryGetValue(name, out operation);
            return operation;
        }

        public static bool Contains(string name)
        {
            return FindByName(name) != null;
        }
    }
}
