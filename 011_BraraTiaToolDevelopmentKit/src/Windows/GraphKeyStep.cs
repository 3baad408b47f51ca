/*
 * A key whose outgoing segment is drawn as a step, and whose selection uses its own rectangle hit
 * test instead of the base one. Handles still take priority over the key when selecting.
 */
using System;
using System.Windows;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphKeyStep : GraphKey
    {
        #region Constructors

        public GraphKeyStep()
        {
        }

        public GraphKeyStep(float x, float y) : base(x, y)
        {
        }

        public GraphKeyStep(GraphKeyStep source)
        {
            this.Set(source);
        }

        #endregion Constructors

        #region Methods

        public override void RebuildInterval()
        {
            this.Interval = new GraphIntervalStep(this, this.NextKey);
        }

        public void Set(GraphKeyStep source)
        {
            base.Set(source);
        }

        public override object Clone()
        {
            return new GraphKeyStep(this);
        }

        public override bool TryToSelect(GraphArgsSelect args)
        {
            if (this.IsSelected)
            {
                // Only one handle is tried: the in handle when the previous key is Hermite,
                // otherwise the out handle when the next key is Hermite.
                if (this.PrevKey is GraphKeyHermite)
                {
                    this.InHandle.TryToSelect(args);
                }
                else if (this.NextKey is GraphKeyHermite)
                {
                    this.OutHandle.TryToSelect(args);
                }
            }

            if (this.IsChildSelected)
            {
                return true;
            }

            // Inside the rectangle, additive selection turns a selected key off and returns false.
            // Outside it, additive selection keeps the current state and plain selection clears
            // it.
            if (args.Rectangle.Contains(this.GetPosition()))
            {
                if (args.IsAdditional && this.IsSelected)
                {
                    this.IsSelected = false;
                    return false;
                }

                this.IsSelected = true;
            }
            else
            {
                if (args.IsAdditional)
                {
                    return this.IsSelected;
                }

                this.IsSelected = false;
            }

            // Handles are repositioned for the view only while the key stays selected.
            if (this.IsSelected)
            {
                this.InHandle.AdjustPosition(args.ViewTransform);
                this.OutHandle.AdjustPosition(args.ViewTransform);
            }

            return this.IsSelected;
        }

        public override bool Equals(object other)
        {
            if (other == this)
            {
                return true;
            }

            if (other == null || other.GetType() != GetType())
            {
                return false;
            }

            return this.Equals(other as GraphKeyStep);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        protected bool Equals(GraphKeyStep other)
        {
            return base.Equals(other);
        }

        #endregion Methods
    }
}
