/*
 * Holds the objects to be animated and reads or writes a property on each through the group's
 * MemberAccessInfoSet. Entry i of that set applies to Members[i], so each accessor first checks
 * that the two arrays have the same length and that the index is in range. A write uses the
 * PropertyInfo setter when the property can be written, and otherwise uses ISettable on the
 * property's current value. A copy creates fresh instances of each member's runtime type.
 */
using System;
using BraraTia.ToolDevelopmentKit.Animation.Member;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    [Serializable]
    public class AnimationTarget : IAnimationTarget
    {
        /// <summary>
        /// Leaves Members null, and MemberCount and the accessors need it assigned before use.
        /// </summary>
        public AnimationTarget()
        {
        }

        /// <summary>
        /// The array is copied, so later changes to the caller's array do not reach this target,
        /// though the element objects are shared.
        /// </summary>
        public AnimationTarget(object[] members)
        {
            Ensure.Argument.NotNull(members);
            Members = new object[members.Length];
            members.CopyTo(Members, 0);
        }

        public AnimationTarget(IAnimationTarget source)
        {
            Set(source);
        }

        public int MemberCount
        {
            get { return Members.Length; }
        }

        public object[] Members { get; set; }

        /// <summary>
        /// The index must lie between 0 and Members.Length - 1. With 3 members, for example,
        /// indices 0 to 2 are accepted.
        /// </summary>
        public virtual void SetValue(IAnimationGroup animationGroup, int index, object newValue)
        {
            Ensure.Argument.NotNull(animationGroup);
            Ensure.Argument.True(animationGroup.MemberAccessInfoSet.Length == Members.Length);
            Ensure.Argument.True(IntUtility.Contains(index, 0, (Members.Length - 1)));

            var information = animationGroup.MemberAccessInfoSet[index].Information;

            // For a read-only property, the object the property returns is updated in place
            // through ISettable. If that object is not ISettable, the write is dropped without
            // error.
            if (!information.CanWrite)
            {
                var target = information.GetValue(Members[index], null) as ISettable;

                if (target != null)
                {
                    target.Set(newValue);
                }
            }
            else
            {
                // The null index argument means a non-indexed property is set directly.
                information.SetValue(Members[index], newValue, null);
            }
        }

        public virtual object GetValue(IAnimationGroup animationGroup, int index)
        {
            Ensure.Argument.NotNull(animationGroup);
            Ensure.Argument.True(animationGroup.MemberAccessInfoSet.Length == Members.Length);
            Ensure.Argument.True(IntUtility.Contains(index, 0, (Members.Length - 1)));

            var information = animationGroup.MemberAccessInfoSet[index].Information;

            return information.GetValue(Members[index], null);
        }

        /// <summary>
        /// Returns a fresh instance of the member's runtime type, not a copy of its values. The
        /// getter looks up MemberAccessInfoSet[index] on each call, so it reads from the group as
        /// it is at that moment.
        /// </summary>
        public AnimationGroupMember CloneBuffer(IAnimationGroup animationGroup, int index)
        {
            Ensure.Argument.NotNull(animationGroup);
            Ensure.Argument.True(animationGroup.MemberAccessInfoSet.Length == Members.Length);
            Ensure.Argument.True(IntUtility.Contains(index, 0, (Members.Length - 1)));

            AnimationGroupMember.GetValueMethod getValueMethod = (member) =>
            {
                var information = animationGroup.MemberAccessInfoSet[index].Information;

                return information.GetValue(member, null);
            };

            return new AnimationGroupMember(TypeUtility.CreateInstance(Members[index].GetType()), getValueMethod);
        }

        public virtual object Clone()
        {
            return new AnimationTarget(this);
        }

        public void Set(object source)
        {
            Set(source as IAnimationTarget);
        }

        /// <summary>
        /// A non-target or null other becomes null through the as-cast and then fails
        /// Ensure.Argument.NotNull in the typed Equals, rather than returning false.
        /// </summary>
        public override bool Equals(object other)
        {
            return Equals(other as IAnimationTarget);
        }

        public override int GetHashCode()
        {
            // Hashes over the same Members array that ArrayUtility.Equals compares.
            int result = ArrayUtility.GetHashCode(Members);

            return result;
        }

        private bool Equals(IAnimationTarget other)
        {
            Ensure.Argument.NotNull(other);

            return ArrayUtility.Equals(Members, other.Members);
        }

        /// <summary>
        /// Every source member must be non-null, because GetType is called on each one.
        /// </summary>
        private void Set(IAnimationTarget source)
        {
            Ensure.Argument.NotNull(source);

            Members = new object[source.MemberCount];

            for (var i = 0; i < Members.Length; i++)
            {
                // Each slot gets a new instance of the source member's runtime type. Only
                // ISettable members receive the source's values, and the others stay as freshly
                // created objects.
                Members[i] = TypeUtility.CreateInstance(source.Members[i].GetType());

                if (Members[i] is ISettable)
                {
                    (Members[i] as ISettable).Set(source.Members[i]);
                }
            }
        }
    }
}
