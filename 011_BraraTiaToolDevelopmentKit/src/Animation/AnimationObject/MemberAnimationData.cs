/*
 * Pairs a member's property path with its primitive animation and a compression flag, raising a
 * property-changed notification on each set. Clone creates an empty instance and fills it through
 * Set, which copies the flag and path and clones the animation.
 */
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// The animation of one member, found by its property path.
    /// </summary>
    public class MemberAnimationData : ObservableObject, IMemberAnimationData
    {
        private bool compressEnable;
        private string path;
        private IPrimitiveAnimation animation;

        public bool CompressEnable
        {
            get { return this.compressEnable; }
            set { this.compressEnable = value; OnPropertyChanged("CompressEnable"); }
        }

        public string Path
        {
            get { return this.path; }
            set { this.path = value; OnPropertyChanged("Path"); }
        }

        public IPrimitiveAnimation Animation
        {
            get { return this.animation; }
            set { this.animation = value; OnPropertyChanged("Animation"); }
        }

        public object Clone()
        {
            var clone = new MemberAnimationData();
            clone.Set(this);
            return clone;
        }

        /// <summary>
        /// The animation is cloned, so the copy can be edited alone.
        /// </summary>
        public void Set(object source)
        {
            // A source that is not an IMemberAnimationData yields null from the cast and fails
            // this check.
            var data = source as IMemberAnimationData;
            Ensure.Argument.NotNull(data);
            CompressEnable = data.CompressEnable;
            Path = data.Path;
            Animation = CloneableUtility.Clone(data.Animation);
        }
    }
}
