/*
 * Acts as a hub of graph-editor events: callers raise each event through its matching Run method,
 * and each Run method invokes its delegate only when something has subscribed. Most Run methods
 * pass their argument through unchanged. RunGraphSelectionChanged is the exception: it reduces a
 * list of selected graph items to at most one item before raising GraphSelectionChanged. The class
 * keeps no state beyond the subscriber lists. Call order does not matter.
 */
using System;
using System.Collections.Generic;

using System.Linq;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    public class GraphEvents
    {
        /// <summary>
        /// Receives the untyped object given to RunContentSelectionChanged, exactly as passed.
        /// </summary>
        public event Action<object> ContentSelectionChanged;
        /// <summary>
        /// Subscribers always get one item or null, never the list; RunGraphSelectionChanged does
        /// that reduction.
        /// </summary>
        public event Action<IGraphItem> GraphSelectionChanged;

        public event Action ReFreshEvent;
        public event Action UnionTangentEvent;
        public event Action BreakTangentEvent;
        public event Action FlattenKeySlopeEvent;
        public event Action ChangeSelectedKeyLinear;
        public event Action ChangeSelectedKeyStep;
        public event Action ChangeSelectedKeyHermite;
        /// <summary>
        /// ChangeKeyValue, ChangeKeyFrame and the two slope events carry a single float, forwarded
        /// as given by their Run methods.
        /// </summary>
        public event Action<float> ChangeKeyValue;
        public event Action<float> ChangeKeyFrame;
        public event Action<float> ChangeKeyInSlopeEvent;
        public event Action<float> ChangeKeyOutSlopeEvent;

        public void RunContentSelectionChanged(object arg)
        {
            // The null check makes raising an event with no subscribers a no-op instead of a
            // NullReferenceException; every Run method follows the same pattern.
            if (ContentSelectionChanged != null)
            {
                ContentSelectionChanged(arg);
            }
        }

        public void RunGraphSelectionChanged(IList<IGraphItem> arg)
        {
            // Returning here first means arg is never inspected when nobody listens, so a null
            // list causes no work.
            if (ReferenceEquals(null, GraphSelectionChanged))
            {
                return;
            }

            // A null list and an empty list are treated the same: subscribers receive null.
            if ((ReferenceEquals(null, arg)) || (0 == arg.Count))
            {
                GraphSelectionChanged(null);
            }
            else
            {
                // Only the first item is forwarded; with three selected items, subscribers get
                // arg[0] and the other two are dropped.
                GraphSelectionChanged(arg[0]);
            }
        }

        public void RunRefreshEvent()
        {
            if (ReFreshEvent != null)
            {
                ReFreshEvent();
            }
        }

        public void RunUnionTangentEvent()
        {
            if (UnionTangentEvent != null)
            {
                UnionTangentEvent();
            }
        }

        public void RunBreakTangentEvent()
        {
            if (BreakTangentEvent != null)
            {
                BreakTangentEvent();
            }
        }

        public void RunFlattenKeySlopeEvent()
        {
            if (FlattenKeySlopeEvent != null)
            {
                FlattenKeySlopeEvent();
            }
        }

        public void RunChangeSelectedKeyLinear()
        {
            if (ChangeSelectedKeyLinear != null)
            {
                ChangeSelectedKeyLinear();
            }
        }

        public void RunChangeSelectedKeyStep()
        {
            if (ChangeSelectedKeyStep != null)
            {
                ChangeSelectedKeyStep();
            }
        }

        public void RunChangeSelectedKeyHermite()
        {
            if (ChangeSelectedKeyHermite != null)
            {
                ChangeSelectedKeyHermite();
            }
        }

        public void RunChangeKeyValue(float arg)
        {
            if (ChangeKeyValue != null)
            {
                ChangeKeyValue(arg);
            }
        }

        public void RunChangeKeyFrame(float arg)
        {
            if (ChangeKeyFrame != null)
            {
                ChangeKeyFrame(arg);
            }
        }

        public void RunChangeKeyInSlopeEvent(float arg)
        {
            if (ChangeKeyInSlopeEvent != null)
            {
                ChangeKeyInSlopeEvent(arg);
            }
        }

        public void RunChangeKeyOutSlopeEvent(float arg)
        {
            if (ChangeKeyOutSlopeEvent != null)
            {
                ChangeKeyOutSlopeEvent(arg);
            }
        }
    }
}
