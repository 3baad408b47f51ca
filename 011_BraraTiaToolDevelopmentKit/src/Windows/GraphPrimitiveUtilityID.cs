/*
 * Maps an integer component index to one curve of a primitive animation. GetElementByElementID
 * finds the animation kind by interface test and hands off to a per-kind getter, which casts and
 * selects by index. An index outside a kind's range, an unmatched kind or a null source gives
 * null. Transform indices are split into three groups of three and passed on to the Vector3
 * getter.
 */
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal static class GraphPrimitiveUtilityID
    {
        public static IAnimationCurve GetElementByElementID(IPrimitiveAnimation source,int id)
        {
            if(source == null)
            {
                return null;
            }
            // The tests run in this order and the first match wins, so an object implementing
            // several of these interfaces is treated as the earliest one listed, for example as
            // Vector3 rather than Vector2.
            if(source is IRgbaColorAnimation)
            {
                return GetRgbaColorAnimation(source,id);
            }
            if(source is IVector3Animation)
            {
                return GetVec3Animation(source,id);
            }
            if(source is IVector2Animation)
            {
                return GetVec2Animation(source,id);
            }
            if(source is IFloatAnimation)
            {
                return GetFloatAnimation(source,id);
            }
            if(source is IIntAnimation)
            {
                return GetIntAnimation(source,id);
            }
            if(source is IBoolAnimation)
            {
                return GetBoolAnimation(source,id);
            }
            if(source is ITransformAnimation)
            {
                return GetTransformAnimation(source,id);
            }
            return null;
        }
        private static IAnimationCurve GetFloatAnimation(IPrimitiveAnimation _source, int _id)
        {
            IFloatAnimation floatAnimation = _source as IFloatAnimation;
            // Single-curve kinds (float, int and bool) accept only index 0.
            if(_id == 0)
            {
                return floatAnimation.Curve;
            }
            return null;
        }
        private static IAnimationCurve GetIntAnimation(IPrimitiveAnimation _source, int _id)
        {
            IIntAnimation intAnimation = _source as IIntAnimation;
            if(_id == 0)
            {
                return intAnimation.Curve;
            }
            return null;
        }
        private static IAnimationCurve GetBoolAnimation(IPrimitiveAnimation _source, int _id)
        {
            IBoolAnimation boolAnimation = _source as IBoolAnimation;
            if(_id == 0)
            {
                return boolAnimation.Curve;
            }
            return null;
        }
        private static IAnimationCurve GetVec2Animation(IPrimitiveAnimation _source, int _id)
        {
            IVector2Animation vec = _source as IVector2Animation;
            // Index 0 selects X and 1 selects Y.
            switch(_id)
            {
                case 0:
                    return vec.XCurve;
                case 1:
                    return vec.YCurve;
            }
            return null;
        }
        private static IAnimationCurve GetVec3Animation(IPrimitiveAnimation _source, int _id)
        {
            IVector3Animation vec = _source as IVector3Animation;
            // Indices 0, 1 and 2 select X, Y and Z.
            switch(_id)
            {
                case 0:
                    return vec.XCurve;
                case 1:
                    return vec.YCurve;
                case 2:
                    return vec.ZCurve;
            }
            return null;
        }
        private static IAnimationCurve GetRgbaColorAnimation(IPrimitiveAnimation _source, int _id)
        {
            IRgbaColorAnimation rgb = _source as IRgbaColorAnimation;
            // Indices 0 to 3 follow R, G, B, A order.
            switch(_id)
            {
                case 0:
                    return rgb.RCurve;
                case 1:
                    return rgb.GCurve;
                case 2:
                    return rgb.BCurve;
                case 3:
                    return rgb.ACurve;
            }
            return null;
        }
        private static IAnimationCurve GetTransformAnimation(IPrimitiveAnimation _source, int _id)
        {
            ITransformAnimation transform = _source as ITransformAnimation;
            // Indices 0-2 go to Scale, 3-5 to Rotate and 6-8 to Translate, each rebased to 0-2.
            // For example, 7 becomes Translate with 1, giving its YCurve. A negative index falls
            // into this first branch and gets null from the Vector3 switch.
            if(_id < 3)
            {
                return GetVec3Animation(transform.Scale,_id);
            }
            if(_id < 6)
            {
                return GetVec3Animation(transform.Rotate,_id-3);
            }
            if(_id < 9)
            {
                return GetVec3Animation(transform.Translate,_id-6);
            }
            return null;
        }
    }
}
