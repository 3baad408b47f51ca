/*
 * Holds the animation shown in a graph, its Type, and a GraphOption instance. It raises
 * property-change notifications through ObservableObject when the animation or the type is
 * replaced. The Option instance is created in the constructor, and because its setter is private,
 * no code outside this class can swap it.
 */
using System;

using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    public class GraphInfo : ObservableObject, IGraphInfo
    {
        private Animation.Primitive.IPrimitiveAnimation _primitiveAnimation;

        private Type _primitiveAnimationType;

        private GraphOption _option;

        public GraphInfo()
        {
            // The only assignment of Option; every GraphInfo starts with its own fresh
            // GraphOption.
            Option = new GraphOption();
        }

        public Animation.Primitive.IPrimitiveAnimation PrimitiveAnimation
        {
            get
            {
                return _primitiveAnimation;
            }
            set
            {
                // Comparison is by reference, so assigning the same instance raises no
                // notification, while assigning a different but equal object does.
                if (ReferenceEquals(_primitiveAnimation, value))
                {
                    return;
                }
                _primitiveAnimation = value;
                OnPropertyChanged(() => PrimitiveAnimation);
            }
        }

        public Type PrimitiveAnimationType
        {
            get
            {
                return _primitiveAnimationType;
            }
            set
            {
                // The same reference test applies to Type objects: assigning the same Type
                // instance again is silent.
                if (ReferenceEquals(_primitiveAnimationType, value))
                {
                    return;
                }
                _primitiveAnimationType = value;
                OnPropertyChanged(() => PrimitiveAnimationType);
            }
        }

        public GraphOption Option
        {
            get { return _option; }
            private set { _option = value; }
        }
    }
}
