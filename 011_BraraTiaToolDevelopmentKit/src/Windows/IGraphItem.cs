/*
 * Declares an observable graph tree node. It can carry an animation curve and its type, a graph
 * object, and display attributes such as name, text, color and font weight. Items link upward
 * through a settable Parent and downward through Add and a Children view.
 */
using System.ComponentModel;
using System.Windows.Media;
using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;
using BraraTia.ToolDevelopmentKit.Animation.Curve;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    public interface IGraphItem : INotifyPropertyChanged
    {
        IAnimationCurve AnimationCurve {
            get;
            set;
        }

        GraphOption Option {
            get;
        }
        System.Type AnimationCurveType {
            get;
            set;
        }
        IGraphObject GraphObject {
            get;
        }

        /// <summary>
        /// Children is exposed as an ICollectionView, so that views can sort, filter or group the
        /// child items without changing the underlying collection.
        /// </summary>
        ICollectionView Children {
            get;
        }

        string Name {
            get;
            set;
        }
        string DisplayText {
            get;
        }
        int PrimitiveAnimationElementID {
            get;
            set;
        }
        Color Color {
            get;
            set;
        }
        System.Windows.FontWeight FontWeight {
            get;
        }

        IGraphItem Parent {
            get;
            set;
        }

        /// <summary>
        /// This tree-wide check is kept separate from CanHaveCurve, which asks about this item
        /// alone.
        /// </summary>
        bool HasCurveRecursively();
        bool CanHaveCurve();
        void UpdateFromOriginalData();
        void NotifyAnimationChanged();

        void Add( IGraphItem child );
    }
}
