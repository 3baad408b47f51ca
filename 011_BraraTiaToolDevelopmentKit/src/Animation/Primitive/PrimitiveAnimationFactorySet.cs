/*
 * Holds the pair of factories used to create primitive animations and animation curves, either
 * default ones built by the parameterless constructor or ones supplied by the caller. Both
 * constructors assign through the properties, so the null check in each setter also applies to
 * constructor arguments.
 */
using BraraTia.ToolDevelopmentKit.Animation.Curve;

namespace BraraTia.ToolDevelopmentKit.Animation.Primitive
{
    /// <summary>
    /// PrimitiveAnimationFactorySet.
    /// </summary>
    public class PrimitiveAnimationFactorySet : IPrimitiveAnimationFactorySet
    {
        IPrimitiveAnimationFactory primitiveAnimationFactory;
        IAnimationCurveFactory animationCurveFactory;

        /// <summary>
        /// PrimitiveAnimationFactorySet コンストラクタ
        /// </summary>
        public PrimitiveAnimationFactorySet()
        {
            // Defaults are the concrete PrimitiveAnimationFactory and AnimationCurveFactory, so
            // both properties hold instances from the start.
            PrimitiveAnimationFactory = new PrimitiveAnimationFactory();
            AnimationCurveFactory = new AnimationCurveFactory();
        }

        /// <summary>
        /// PrimitiveAnimationFactorySet コンストラクタ
        /// </summary>
        public PrimitiveAnimationFactorySet(IPrimitiveAnimationFactory primitiveAnimationFactory,
            IAnimationCurveFactory animationCurveFactory)
        {
            PrimitiveAnimationFactory = primitiveAnimationFactory;
            AnimationCurveFactory = animationCurveFactory;
        }

        /// <summary>
        /// プリミティブのアニメーションを生成するファクトリ
        /// </summary>
        public IPrimitiveAnimationFactory PrimitiveAnimationFactory
        {
            get
            {
                return this.primitiveAnimationFactory;
            }
            
            set
            {
                // Replacing a factory later goes through the same null check as construction.
                Ensure.Argument.NotNull(value);
                this.primitiveAnimationFactory = value;
            }
        }

        /// <summary>
        /// アニメーションカーブを生成するファクトリ
        /// </summary>
        public IAnimationCurveFactory AnimationCurveFactory
        {
            get
            {
                return this.animationCurveFactory;
            }

            set
            {
                Ensure.Argument.NotNull(value);
                this.animationCurveFactory = value;
            }
        }
    }
}
