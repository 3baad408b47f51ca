using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.ComponentModel;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// Base for blenders that hold a list of child animation objects, an animation group and a
    /// blend context. Frame updates go to every child and animation queries ask the children, while
    /// the actual blending is left to subclasses through the abstract three-argument Evaluate. Set
    /// copies another blender by cloning its group and context and copying its children into this
    /// blender's list. Equals and GetHashCode work on the same four values: the side-effect flag,
    /// the child list, the context and the group.
    /// </summary>
    public abstract class AnimationBlender : IAnimationBlender
    {
        #region IAnimationBlender members

        #region Properties

        public IAnimationFrameController AnimationFrameController
        {
            get { return null; }
        }

        public IAnimationData AnimationData
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// アニメーショングループ
        /// </summary>
        public IAnimationGroup AnimationGroup
        {
            get { return animationGroup; }
            set { animationGroup = value; }
        }

        /// <summary>
        /// アニメーションオブジェクト
        /// </summary>
        public IList<IAnimationObject> AnimationObjects
        {
            get { return animationObjects; }
            set { animationObjects = value; }
        }

        /// <summary>
        /// アニメーションブレンドコンテキスト
        /// </summary>
        public IAnimationBlendContext Context
        {
            get { return context; }
            set { context = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// A source that is not an IAnimationBlender becomes null through the as cast, so the null
        /// check in Set(IAnimationBlender) rejects it just as it rejects a null source.
        /// </summary>
        public virtual void Set(object source)
        {
            Set(source as IAnimationBlender);
        }

        public void UpdateCache()
        {
            // なにもしない
        }

        public void UpdateFrame()
        {
            // Forwards the frame update to each child in list order; an empty list does nothing.
            foreach (var animObj in AnimationObjects)
            {
                animObj.UpdateFrame();
            }
        }

        /// <summary>
        /// Passes null as the context argument, so subclass implementations of the three-argument
        /// overload must accept a null context when called this way.
        /// </summary>
        public void Evaluate(IAnimationTarget target, IAnimationTarget original)
        {
            Evaluate(target, original, null);
        }

        public bool HasAnimation(int memberIndex)
        {
            // Any stops at the first child that reports animation for the member, so children
            // answering false, true skip any third child; an empty list gives false.
            return AnimationObjects.Any(animObj => animObj.HasAnimation(memberIndex));
        }

        #endregion

        #endregion

        public abstract bool HasSideEffect { get; }

        IAnimationGroup animationGroup;

        IList<IAnimationObject> animationObjects;

        IAnimationBlendContext context;

        public AnimationBlender(IAnimationBlendContext context)
        {
            // Starting with an empty list lets UpdateFrame and HasAnimation run on a new blender
            // before any children are added.
            AnimationObjects = new ObservableInstanceList<IAnimationObject>();
            Context = context;
        }

        public abstract object Clone();

        public abstract void Evaluate(IAnimationTarget target, IAnimationTarget originalTarget, IAnimationBlendContext context);

        public override bool Equals(object other)
        {
            return CheckClassEqualityUtil<IAnimationBlender>.Equals(this, other, Equals);
        }

        public override int GetHashCode()
        {
            // Hashes the same four values that Equals compares, so equal blenders hash alike; the
            // bool contributes 1 for true and 0 for false before the XORs.
            int hash = HasSideEffect.GetHashCode();
            hash ^= ListUtility.GetHashCode(AnimationObjects);
            hash ^= HashCalculationUtility.TryGetHashCode(Context);
            hash ^= HashCalculationUtility.TryGetHashCode(AnimationGroup);
            return hash;
        }

        protected void Set(IAnimationBlender source)
        {
            Ensure.Argument.NotNull(source);

            // Group and context are cloned rather than shared, and the children are copied into
            // this blender's existing list instead of replacing it, so the list instance created
            // in the constructor stays in place.
            AnimationGroup = CloneableUtility.Clone(source.AnimationGroup);
            ListUtility.CloneCopy(source.AnimationObjects, AnimationObjects);
            Context = CloneableUtility.Clone(source.Context);
        }

        protected bool Equals(IAnimationBlender other)
        {
            // HasSideEffect is compared first, so blenders that differ in it are unequal without
            // the list being compared.
            return HasSideEffect == other.HasSideEffect
                    && ListUtility.Equals(AnimationObjects, other.AnimationObjects)
                    && CheckClassEqualityUtil<IAnimationBlendContext>.Equals(Context, other.Context, (context) => Context.Equals(context))
                    && CheckClassEqualityUtil<IAnimationGroup>.Equals(AnimationGroup, other.AnimationGroup, (group) => AnimationGroup.Equals(group));
        }
    }
}
