/*
 * Pairs a member path with the PropertyInfo used to reach that member.
 */
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>アニメーション対象のメンバにアクセスするための情報を保持するクラスです。 </summary>
    public sealed class AnimationMemberAccessInfo
    {
        public AnimationMemberAccessInfo(string path, PropertyInfo information)
        {
            Path = path;
            Information = information;
        }

        /// <summary>アニメーション対象となるメンバのパスを取得、設定します。</summary>
        public string Path { get; set; }

        /// <summary>アニメーション対象となるメンバのプロパティ情報を取得、設定します。</summary>
        public PropertyInfo Information { get; set; }

        /// <summary>
        /// Anything that is not an AnimationMemberAccessInfo, including null, becomes null through
        /// the as-cast and compares unequal.
        /// </summary>
        public override bool Equals(object other)
        {
            return Equals(other as AnimationMemberAccessInfo);
        }

        /// <summary>
        /// Both parts are hashed through TryGetHashCode and XORed together, matching the two fields
        /// that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCalculationUtility.TryGetHashCode(Path) ^
                   HashCalculationUtility.TryGetHashCode(Information);
        }

        private bool Equals(AnimationMemberAccessInfo other)
        {
            if (other == null)
            {
                return false;
            }

            // Information must be the same PropertyInfo object, not merely one describing the same
            // property.
            return (Path == other.Path) &&
                   ReferenceEquals(Information, other.Information);
        }
    }
}
