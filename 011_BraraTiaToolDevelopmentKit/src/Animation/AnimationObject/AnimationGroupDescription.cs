/*
 * Holds one animation group's name, its owner and a list of member descriptions, and supports
 * copying, equality and hashing over those three values. The copy constructor and Clone both fill
 * the new object through the typed Set. Set keeps the same list instance and refills it. Equals
 * passes the protected typed Equals to CheckClassEqualityUtil as its comparison callback.
 */
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    using System;
    using System.Collections.Generic;

    /// <summary>アニメーショングループに関する情報のクラスです。</summary>
    [Serializable]
    public class AnimationGroupDescription : IAnimationGroupDescription
    {
        public AnimationGroupDescription()
        {
            MemberInformationSet = new List<IAnimationMemberDescription>();
        }

        /// <summary>
        /// Chaining to this() creates MemberInformationSet first, because the typed Set calls Clear
        /// on it and would fail on a null list.
        /// </summary>
        public AnimationGroupDescription(IAnimationGroupDescription source)
            : this()
        {
            Set(source);
        }

        /// <summary>アニメーショングループの名前を取得、設定します。</summary>
        public string Name { get; set; }

        /// <summary>このアニメーショングループに関する情報を持つオーナーを取得、設定します。</summary>
        public IAnimationGroupDescriptionOwner Owner { get; set; }

        /// <summary>アニメーション対象となるメンバに関する情報を持つコレクションを取得します。</summary>
        public IList<IAnimationMemberDescription> MemberInformationSet { get; private set; }

        public virtual object Clone()
        {
            return new AnimationGroupDescription(this);
        }

        /// <summary>
        /// A source that is not an IAnimationGroupDescription becomes null through the as-cast and
        /// then fails the Ensure.Argument.NotNull check in the typed Set.
        /// </summary>
        public virtual void Set(object source)
        {
            Set(source as IAnimationGroupDescription);
        }

        public override bool Equals(object other)
        {
            return CheckClassEqualityUtil<IAnimationGroupDescription>.Equals(
                this, other, new CheckClassEqualityUtil<IAnimationGroupDescription>.TypeEquals(Equals));
        }

        /// <summary>
        /// Name must be non-null here. The name hash, the owner hash and the member-list hash are
        /// combined with XOR.
        /// </summary>
        public override int GetHashCode()
        {
            Ensure.Operation.ObjectNotNull(Name);

            var hashCode = Name.GetHashCode();

            hashCode ^= HashCalculationUtility.TryGetHashCode(Owner);
            hashCode ^= ListUtility.GetHashCode(MemberInformationSet);

            return hashCode;
        }

        protected bool Equals(IAnimationGroupDescription other)
        {
            Ensure.Argument.NotNull(other);

            // Owner is compared by reference, and the member lists element by element.
            return
                Name == other.Name &&
                Owner == other.Owner &&
                ListUtility.Equals(MemberInformationSet, other.MemberInformationSet);
        }

        /// <summary>
        /// The list object itself is kept, since its setter is private. Clearing it before the copy
        /// means the result holds only the source's members, not a merge with the old ones.
        /// </summary>
        protected void Set(IAnimationGroupDescription source)
        {
            Ensure.Argument.NotNull(source);

            Name = source.Name;
            Owner = source.Owner;

            MemberInformationSet.Clear();
            ListUtility.Copy(source.MemberInformationSet, MemberInformationSet);
        }
    }
}
