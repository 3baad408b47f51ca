/*
 * Implements a curve key with linear interpolation. RebuildInterval pairs this key with NextKey in
 * a GraphIntervalLinear. Copying goes through Set and the copy constructor, which Clone relies on.
 * TryToSelect decides key and handle selection from a selection rectangle and an additive flag.
 * Tangent handles are hit-tested only when a neighbouring key is Hermite.
 */
using System.Linq;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphKeyLinear : GraphKey
    {
        public GraphKeyLinear()
        {
            return;
        }

        public GraphKeyLinear(float x, float y)
            : base(x, y)
        {
            return;
        }

        /// <summary>
        /// Runs the parameterless base constructor and then copies every base state from source via
        /// Set.
        /// </summary>
        public GraphKeyLinear(GraphKeyLinear source)
        {
            Set(source);
            return;
        }

        public override void RebuildInterval()
        {
            // Replaces any previous Interval with a new one spanning this key to NextKey.
            Interval = new GraphIntervalLinear(this, NextKey);
            return;
        }

        public void Set(GraphKeyLinear source)
        {
            base.Set(source);
            return;
        }

        public override object Clone()
        {
            // Returns a copy of the same runtime type, so cloning a linear key never yields a
            // plain GraphKey.
            return new GraphKeyLinear(this);
        }

        public override bool TryToSelect(GraphArgsSelect args)
        {
            GraphVector2 position = default(GraphVector2);

            // Handles are tested only on an already selected key. The in-handle is tried when the
            // previous key is Hermite, otherwise the out-handle when the next key is Hermite. If
            // both neighbours are Hermite, only the in-handle is tested.
            if (IsSelected == true)
            {
                if (PrevKey is GraphKeyHermite)
                {
                    InHandle.TryToSelect(args);
                }
                else if (NextKey is GraphKeyHermite)
                {
                    OutHandle.TryToSelect(args);
                }
            }

            // While IsChildSelected is true, the key reports itself selected without testing its
            // own position or changing IsSelected.
            if (IsChildSelected)
            {
                return true;
            }

            position = GetPosition();
            if (args.Rectangle.Contains(position))
            {
                // An additive selection over a key that is already selected toggles it off and
                // reports false.
                if ((args.IsAdditional == true) && (IsSelected == true))
                {
                    // Already selected
                    IsSelected = false;
                    return false;
                }

                // The first press
                IsSelected = true;
            }
            else
            {
                // An additive selection that misses the key leaves its state as it was.
                if (args.IsAdditional == true)
                {
                    return IsSelected;
                }

                // A non-additive selection that misses the key clears it.
                IsSelected = false;
            }

            if (IsSelected == true)
            {
                // Handles are repositioned against the current view only while the key ends up
                // selected.
                InHandle.AdjustPosition(args.ViewTransform);
                OutHandle.AdjustPosition(args.ViewTransform);
            }

            return IsSelected;
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Requires an exact type match, so an instance of a subclass never equals a
            // GraphKeyLinear.
            if (ReferenceEquals(other.GetType(), GetType()) == false)
            {
                return false;
            }
            return Equals(other as GraphKeyLinear);
        }

        /// <summary>
        /// Delegates to the base to stay consistent with Equals, which also compares only base
        /// state.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        protected bool Equals(GraphKeyLinear other)
        {
            return base.Equals(other);
        }
    }
}
