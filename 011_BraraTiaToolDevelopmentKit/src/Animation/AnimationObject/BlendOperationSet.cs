/*
 * An observable, ordered list of blend operations with value equality over its contents. Equals
 * hands the type check to CheckClassEqualityUtil and then compares the two lists through
 * ListUtility.Equals, GetHashCode folds the element hashes together, and Set copies another set's
 * operations into this one's list.
 */
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class BlendOperationSet : IBlendOperationSet
    {
        public BlendOperationSet()
        {
            Operations = new ObservableInstanceList<IBlendOperation>();
        }

        #region IBlendOperationSet Implementations

        /// <summary>
        /// Settable, so the list created by the constructor can be replaced.
        /// </summary>
        public IList<IBlendOperation> Operations
        {
            get;
            set;
        }

        #endregion IBlendOperationSet Implementations

        #region ISettable implementations

        public virtual void Set(object source)
        {
            // A source of any other type becomes null and fails the argument check in the
            // protected overload.
            Set(source as IBlendOperationSet);
        }

        #endregion ISettable implementations

        #region Override Object methods

        public override bool Equals(object other)
        {
            return CheckClassEqualityUtil<IBlendOperationSet>.Equals(this, other, Equals);
        }

        /// <summary>
        /// Combines the hashes of the operations only, so two equal sets hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 0;
            foreach (var operation in Operations)
            {
                // XOR ignores order and cancels pairs. Example: an empty set hashes to 0, and so
                // does a set that holds the same operation twice.
                result ^= operation.GetHashCode();
            }
            return result;
        }

        #endregion Override Object methods

        protected void Set(IBlendOperationSet source)
        {
            Ensure.Argument.NotNull(source);
            // Copies from source into this set's current Operations list rather than taking over
            // the source's list.
            source.Operations.Copy(Operations);
        }

        protected bool Equals(IBlendOperationSet other)
        {
            Ensure.Argument.NotNull(other);
            return ListUtility.Equals<IBlendOperation>(Operations, other.Operations);
        }
    }
}
