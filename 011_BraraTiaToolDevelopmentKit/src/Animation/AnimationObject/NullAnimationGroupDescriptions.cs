/*
 * An observable description list with zero slots, so any Add or Insert on it fails because no
 * empty slot exists.
 */
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class NullAnimationGroupDescriptions : ObservableFixedSizeList<IAnimationGroupDescription>
    {
        public NullAnimationGroupDescriptions()
            : base(0)
        {
        }
    }
}
