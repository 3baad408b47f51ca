/*
 * Public facade over three internal helpers, reached through the Util, ID and Clear aliases, so
 * callers outside the assembly can fill null members, null out empty members or fetch a component
 * curve by index.
 */
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    using Util = GraphPrimitiveUtilityFill;
    using ID = GraphPrimitiveUtilityID;
    using Clear = GraphPrimitiveUtilityClear;

    public static class GraphPrimitiveUtility
    {
        public static void FillNullMember(IPrimitiveAnimation target)
        {
            Util.FillNullMember(target);
        }

        public static void SetNullEmptyMember(ref IPrimitiveAnimation target)
        {
            Clear.SetNullEmptyMember(ref target);
        }

        public static IAnimationCurve GetElementByElementID(IPrimitiveAnimation source,int id)
        {
            return ID.GetElementByElementID(source,id);
        }
    }
}
