/*
 * Declares observable graph info that holds a primitive animation and its type, which can both be
 * set, plus a read-only graph option.
 */
using System;
using System.ComponentModel;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    public interface IGraphInfo : INotifyPropertyChanged
    {
        IPrimitiveAnimation PrimitiveAnimation {
            get;
            set;
        }
        Type PrimitiveAnimationType {
            get;
            set;
        }

        GraphOption Option {
            get;
        }
    }
}
