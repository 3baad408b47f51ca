/*
 * Declares the graph view model. It holds graph events, an observable list of graph items, an
 * updating status, frame and value snap modes, and key frame and key value properties. The key
 * frame and key value can be written either through their properties or through the Set methods.
 * Curve parameters are changed by passing a target and a primitive animation to
 * DoCurveParameterOperation.
 */
using BraraTia.CreativeStudio.Foundation.Windows;
using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    public interface IGraphViewModel
    {
        GraphEvents Events {
            get;
            set;
        }
        ObservableList<IGraphItem> Items {
            get;
        }

        GraphUpdatingStatus UpdatingStatus {
            get;
        }

        FrameSnapMode FrameSnapMode {
            get;
            set;
        }
        ValueSnapMode ValueSnapMode {
            get;
            set;
        }

        float KeyValue {
            get;
            set;
        }
        float KeyFrame {
            get;
            set;
        }

        void SetKeyFrame( float value );
        void SetKeyValue( float value );
        void DoCurveParameterOperation( ICurveParameter target , IPrimitiveAnimation value );

    }
}
