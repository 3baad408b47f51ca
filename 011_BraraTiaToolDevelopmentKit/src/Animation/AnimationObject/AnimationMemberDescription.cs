/*
 * Describes one animated member by its path, its blend operation name and an IsBinarized flag. The
 * default and two-argument constructors start the flag as true, while the copy constructor takes
 * all three values from the source. Clone goes through the copy constructor. Equality compares all
 * three values, but the hash uses only the two strings.
 */
using System;
using System.Xml.Serialization;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>アニメーション対象のメンバ情報のクラスです。 </summary>
    [Serializable]
    public class AnimationMemberDescription : IAnimationMemberDescription
    {
        public AnimationMemberDescription()
        {
            IsBinarized = true;
        }

        public AnimationMemberDescription(string path, string blendOperationName)
        {
            Path = path;
            BlendOperationName = blendOperationName;
            IsBinarized = true;
        }

        /// <summary>
        /// This constructor does not chain to another one, so IsBinarized comes only from the
        /// source. A null source fails the check in Set.
        /// </summary>
        public AnimationMemberDescription(IAnimationMemberDescription source)
        {
            Set(source);
        }

        /// <summary>アニメーション対象となるメンバへのパスを取得、設定します。</summary>
        public string Path { get; set; }

        /// <summary>ブレンド方法を取得、設定します。</summary>
        public string BlendOperationName { get; set; }

        public bool IsBinarized { get; set; }

        /// <summary>
        /// A source of any other type becomes null through the as-cast and fails
        /// Ensure.Argument.NotNull.
        /// </summary>
        public virtual void Set(object source)
        {
            Set(source as IAnimationMemberDescription);
        }

        public object Clone()
        {
            return new AnimationMemberDescription(this);
        }

        public override bool Equals(object other)
        {
            return CheckClassEqualityUtil<IAnimationMemberDescription>.Equals(
                this, other, new CheckClassEqualityUtil<IAnimationMemberDescription>.TypeEquals(Equals));
        }

        /// <summary>
        /// Path must be non-null. IsBinarized is left out of the hash, so descriptions that differ
        /// only in that flag share a hash but still compare unequal.
        /// </summary>
        public override int GetHashCode()
        {
            Ensure.Operation.ObjectNotNull(Path);

            var hashCode = Path.GetHashCode();

            hashCode ^= HashCalculationUtility.TryGetHashCode(BlendOperationName);

            return hashCode;
        }

        protected void Set(IAnimationMemberDescription source)
        {
            Ensure.Argument.NotNull(source);

            Path = source.Path;
            BlendOperationName = source.BlendOperationName;
            IsBinarized = source.IsBinarized;
        }

        /// <summary>
        /// The strings are compared with ==, which compares their values, and null equals null.
        /// </summary>
        protected bool Equals(IAnimationMemberDescription other)
        {
            Ensure.Argument.NotNull(other);

            return
                Path == other.Path &&
                BlendOperationName == other.BlendOperationName &&
                IsBinarized == other.IsBinarized;
        }
    }
}
