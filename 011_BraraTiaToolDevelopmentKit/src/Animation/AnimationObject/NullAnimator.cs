/*
 * An IAnimator that does nothing: it has an empty read-only parameter list and no frame
 * controllers, reports itself as not updatable, and its update, set and restore methods change
 * nothing. Every instance returns the same static empty controller list.
 */
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class NullAnimator : IAnimator
    {
        /// <summary>
        /// The same static list is returned for every instance, and no code here adds to it.
        /// </summary>
        public static IEnumerable<IAnimationFrameController> EmptyControllers
        {
            get
            {
                return _EmptyControllers;
            }
        }

        private static readonly List<IAnimationFrameController> _EmptyControllers = new List<IAnimationFrameController>();
        private IList<ICurveParameterElement> _Parameters;

        public NullAnimator()
        {
            // The empty list is wrapped in ReadOnlyListDecorator. For example, HasAnimationCurve
            // on a NullAnimator gives false because there are no parameters.
            Parameters = new ReadOnlyListDecorator<ICurveParameterElement>(new List<ICurveParameterElement>());
        }

        #region IAnimator implementations

        public IList<ICurveParameterElement> Parameters
        {
            get
            {
                return _Parameters;
            }
            // The setter can replace the read-only empty list with any list, including null.
            set
            {
                _Parameters = value;
            }
        }

        public bool IsUpdatable
        {
            get
            {
                // Always false, whatever the parameters hold.
                return false;
            }
        }

        public IEnumerable<IAnimationFrameController> AnimationFrameControllers
        {
            get
            {
                return EmptyControllers;
            }
        }

        public void UpdateAll(float step)
        {
            // Do nothing.
        }

        #endregion

        #region ISetttable implementations

        public void Set(object source)
        {
            // Validates only that source is a non-null IAnimator, so null or another type fails
            // the check. Nothing is copied.
            Ensure.Argument.NotNull(source as IAnimator);
            // Do nothing.
        }

        #endregion

        public void RestoreTargetWithOriginalValue()
        {
            // Do nothing.
        }
    }
}
