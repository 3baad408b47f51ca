/*
 * Represents one node in a tree of animation curves for a graph view, and reports how that node
 * should look. Each node finds out whether it or any node below it holds curve data. From that it
 * derives its kind, font weight and visibility. The constructor subscribes to the graph object's
 * Info, so when Info's PrimitiveAnimation changes, the node finds its element by ID and refreshes.
 * NotifyAnimationChanged walks up the parent chain so that ancestors, whose state depends on their
 * subtree, raise change notifications too. UpdateFromOriginalData copies the CurveParameter
 * animation into Info, which is the change the subscription reacts to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.ComponentModel;
namespace BraraTia.ToolDevelopmentKit.Windows
{
    public class GraphItem : ObservableObject, IGraphItem
    {
        /// <summary>
        /// Combines two facts: whether the node is a leaf (no children) or a branch, and whether
        /// HasCurveRecursively finds data in it or below it.
        /// </summary>
        public enum Kind
        {
            BranchDisabled,
            BranchEnabled,
            LeafDisabled,
            LeafEnabled
        }
        public static readonly Color DefaultColor = Colors.Black;
        private readonly GraphOption option = new GraphOption();
        private readonly IGraphObject graphObject;
        private string name = string.Empty;
        /// <summary>
        /// Backing list for Children; Add is the only member here that appends to it.
        /// </summary>
        private List<IGraphItem> children = new List<IGraphItem>();
        private IAnimationCurve animationCurve;
        private Color color;
        private IGraphItem parent;
        private Type animationCurveType;
        private int primitiveAnimationElementID;
        /// <summary>
        /// Leaves the graph object unset and subscribes to no animation changes.
        /// </summary>
        public GraphItem()
        {
        }
        public GraphItem(IAnimationCurve curve, string name, Color color, Type animationCurveType, IGraphObject graphObject, int id)
        {
            this.Name = name;
            this.animationCurve = curve;
            this.color = color;
            this.AnimationCurveType = animationCurveType;
            this.graphObject = graphObject;
            this.PrimitiveAnimationElementID = id;
            // Needs a non-null graphObject with a non-null Info. Keeps AnimationCurve following
            // whatever animation Info holds.
            this.graphObject.Info.PropertyChanged += new PropertyChangedEventHandler(this.OnPrimitiveAnimationChanged);
        }
        public FontWeight FontWeight
        {
            get
            {
                // A node with no curve of its own is still bold if any descendant has data.
                if (this.HasCurveRecursively())
                {
                    return FontWeights.Bold;
                }
                return FontWeights.Normal;
            }
        }
        public IAnimationCurve AnimationCurve
        {
            get
            {
                return this.animationCurve;
            }
            set
            {
                this.animationCurve = value;
                // FontWeight and ItemKind are derived from the curve, so bindings are told they
                // changed; Visibility is raised only by NotifyAnimationChanged.
                this.OnPropertyChanged(() => this.FontWeight);
                this.OnPropertyChanged(() => this.ItemKind);
            }
        }
        public Kind ItemKind
        {
            get
            {
                // For example, a childless node whose bool curve has two keys is LeafEnabled, and
                // a node with children but no data anywhere below is BranchDisabled.
                if (this.Children.IsEmpty)
                {
                    if (this.HasCurveRecursively())
                    {
                        return Kind.LeafEnabled;
                    }
                    else
                    {
                        return Kind.LeafDisabled;
                    }
                }
                if (this.HasCurveRecursively())
                {
                    return Kind.BranchEnabled;
                }
                return Kind.BranchDisabled;
            }
        }
        public Visibility Visibility
        {
            get
            {
                // The root is always shown. Other nodes are shown only when they or a descendant
                // hold data, so empty subtrees collapse.
                if (this.Parent == null)
                {
                    return Visibility.Visible;
                }
                if (this.ItemKind == Kind.LeafEnabled || this.ItemKind == Kind.BranchEnabled)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }
        public GraphOption Option
        {
            get
            {
                return this.option;
            }
        }
        public IGraphObject GraphObject
        {
            get
            {
                return this.graphObject;
            }
        }
        public Type AnimationCurveType
        {
            get
            {
                return this.animationCurveType;
            }
            set
            {
                this.animationCurveType = value;
            }
        }
        public int PrimitiveAnimationElementID
        {
            get
            {
                return this.primitiveAnimationElementID;
            }
            set
            {
                this.primitiveAnimationElementID = value;
            }
        }
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                // Null is turned into an empty string, so DisplayText and ToString never return
                // null.
                if (this.name == null)
                {
                    this.name = string.Empty;
                }
            }
        }
        public string DisplayText
        {
            get
            {
                return this.name;
            }
        }
        public ICollectionView Children
        {
            get
            {
                // Returns the WPF default view of the list. IsEmpty on this view is what separates
                // leaves from branches.
                return CollectionViewSource.GetDefaultView(this.children);
            }
        }
        public IGraphItem Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }
        public Color Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }
        public bool CanHaveCurve()
        {
            // A node with no curve type set is a pure grouping node that cannot hold a curve.
            return this.AnimationCurveType != null;
        }
        public void NotifyAnimationChanged()
        {
            // Ancestors are notified first, because their bold state, kind and visibility depend
            // on this node's subtree.
            if (this.Parent != null)
            {
                this.Parent.NotifyAnimationChanged();
            }
            this.OnPropertyChanged(() => this.FontWeight);
            this.OnPropertyChanged(() => this.ItemKind);
            this.OnPropertyChanged(() => this.Visibility);
        }
        public bool HasCurveRecursively()
        {
            var segmentsFloatCurve = this.AnimationCurve as ISegmentsFloatCurve;
            // Only a non-empty segment curve or a non-empty bool curve counts as data; a curve of
            // any other type never does.
            if (segmentsFloatCurve != null && segmentsFloatCurve.Segments.Count != 0)
            {
                return true;
            }
            var boolCurve = this.AnimationCurve as IBoolCurve;
            if (boolCurve != null && boolCurve.Keys.Count != 0)
            {
                return true;
            }
            if (this.Children == null)
            {
                return false;
            }
            // Depth-first search that stops at the first descendant with data.
            foreach (IGraphItem child in this.Children)
            {
                if (child.HasCurveRecursively())
                {
                    return true;
                }
            }
            return false;
        }
        public void Add(IGraphItem child)
        {
            this.children.Add(child);
            // Sets the back-link used by NotifyAnimationChanged and Visibility. Adding a child
            // raises no notifications itself.
            child.Parent = this;
        }
        public override string ToString()
        {
            return this.Name;
        }
        public void UpdateFromOriginalData()
        {
            // Info already holds the same instance as the source, so there is nothing to copy.
            if (object.ReferenceEquals(this.GraphObject.Info.PrimitiveAnimation, this.GraphObject.CurveParameter.Animation))
            {
                return;
            }
            if (this.GraphObject.CurveParameter.Animation == null)
            {
                // A cleared source clears Info as well.
                this.GraphObject.Info.PrimitiveAnimation = null;
                return;
            }
            // If Clone returns something that is not an IPrimitiveAnimation, the 'as' cast yields
            // null.
            var clonedPrimitiveAnimation = this.GraphObject.CurveParameter.Animation.Clone() as IPrimitiveAnimation;
            GraphPrimitiveUtility.FillNullMember(clonedPrimitiveAnimation);
            this.GraphObject.Info.PrimitiveAnimation = clonedPrimitiveAnimation;
        }
        private void OnPrimitiveAnimationChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other Info property are ignored.
            if (e.PropertyName != "PrimitiveAnimation")
            {
                return;
            }
            // Picks out this node's own element from the new animation by its ID. The
            // AnimationCurve setter then raises FontWeight and ItemKind.
            this.AnimationCurve = GraphPrimitiveUtility.GetElementByElementID(this.GraphObject.Info.PrimitiveAnimation, this.PrimitiveAnimationElementID);
        }
    }
}
