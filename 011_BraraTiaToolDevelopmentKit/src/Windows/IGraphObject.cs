/*
 * Declares a named graph object that has graph info, a settable curve parameter and an updated
 * flag.
 */
using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    public interface IGraphObject : INamedObject
    {
        IGraphInfo Info {
            get;
        }
        ICurveParameter CurveParameter {
            get;
            set;
        }
        bool IsUpdated {
            get;
            set;
        }
    }
}
