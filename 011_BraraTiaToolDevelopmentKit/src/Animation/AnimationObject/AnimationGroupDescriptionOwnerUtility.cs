/*
 * Extension methods that put an animation group description, identified by name, into an owner's
 * collection. TryRegisterAnimationGroupDescription adds one only when no entry has that name.
 * TrySetAnimationGroupDescription also merges into an existing entry. When a new description is
 * added, its Owner is pointed at the owner it is added to.
 */
using System;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    using System.Linq;

    /// <summary>アニメーショングループに情報を持つオーナーに関するユーティリティです。</summary>
    public static class AnimationGroupDescriptionOwnerUtility
    {
        /// <summary>アニメーショングループに関する情報をオーナーに登録を試みます。</summary>
        /// <param name="owner">登録を行うオーナー</param>
        /// <param name="animationGroupName">登録を試みるアニメーショングループの名前</param>
        /// <param name="createHandler">アニメーショングループに関する情報を作成するハンドラ</param>
        /// <returns>アニメーショングループの情報を新たに登録した場合に <see langword="true"/> を、それ以外の場合には <see langword="false"/> を返します。 </returns>
        public static bool TryRegisterAnimationGroupDescription(this IAnimationGroupDescriptionOwner owner,
            string animationGroupName, Func<IAnimationGroupDescription> createHandler)
        {
            // Names are compared with the string == operator, so the match is exact and
            // case-sensitive.
            var containsAnimatinGroup = ListUtility.Exist(owner.AnimationGroupDescriptions, desc => desc.Name == animationGroupName);

            if (!containsAnimatinGroup)
            {
                // The handler runs only when the name is absent, so a duplicate name never creates
                // a description.
                var description = createHandler();

                description.Owner = owner;
                owner.AnimationGroupDescriptions.Add(description);

                return true;
            }

            return false;
        }

        /// <summary>アニメーショングループに関する情報をオーナーに登録を試み、登録済みの場合は情報を更新します。</summary>
        /// <param name="owner">登録を行うオーナー</param>
        /// <param name="animationGroupName">登録を試みるアニメーショングループの名前</param>
        /// <param name="createHandler">アニメーショングループに関する情報を作成するハンドラ</param>
        public static void TrySetAnimationGroupDescription(this IAnimationGroupDescriptionOwner owner,
            string animationGroupName, Func<IAnimationGroupDescription> createHandler)
        {
            // A null result falls through to the end of the method, where a new description is
            // registered just as in TryRegisterAnimationGroupDescription.
            var src = ListUtility.Find(owner.AnimationGroupDescriptions, desc => desc.Name == animationGroupName);

            if (src != null)
            {
                // On a match, the generated description serves only as a source of members. Its
                // Name and Owner are discarded and the existing entry stays in the collection.
                var generated = createHandler();

                foreach (var srcMember in generated.MemberInformationSet)
                {
                    // Members are matched by Path. Existing members whose paths the generated set
                    // lacks are left untouched. For example, existing A, B merged with generated
                    // B, C gives A, B, C.
                    var dstMember = src.MemberInformationSet.FirstOrDefault(member => member.Path == srcMember.Path);

                    if (dstMember == null)
                    {
                        // A new path is added as a clone, so the existing entry does not share
                        // member objects with the generated description.
                        var clone = srcMember.Clone() as IAnimationMemberDescription;

                        src.MemberInformationSet.Add(clone);
                    }
                    else
                    {
                        // Only the flag is carried over to a matched member. Its
                        // BlendOperationName keeps its old value.
                        dstMember.IsBinarized = srcMember.IsBinarized;
                    }
                }

                return;
            }

            var description = createHandler();

            description.Owner = owner;
            owner.AnimationGroupDescriptions.Add(description);
        }
    }
}
