/*
 * A step key whose value is kept at 0 or 1. During a drag, Y is only clamped to the 0 to 1 range.
 * When the move ends, Y snaps to the nearer end, with 0.5 going to 1. Set(float, float), and the
 * GraphPoint and bool overloads that call it, snap the same way.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphKeyBool : GraphKeyStep
    {
        #region Constructors

        public GraphKeyBool()
        {
        }

        /// <summary>
        /// The base gets 0 first; Set then stores 1 for true and 0 for false.
        /// </summary>
        public GraphKeyBool(float x, bool value) : base(x, 0)
        {
            this.Set(x, value);
        }

        public GraphKeyBool(float x, float y)
        {
            this.Set(x, y);
        }

        public GraphKeyBool(GraphKeyBool source)
        {
            this.Set(source);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Clamps only, so a dragged key can pass through values between 0 and 1; for example, 1.3
        /// becomes 1 and -0.2 becomes 0.
        /// </summary>
        public override void MoveSelection(GraphArgsMove args)
        {
            base.MoveSelection(args);

            if (this.Y < 0.0f)
            {
                this.Y = 0.0f;
                return;
            }

            if (1.0f < this.Y)
            {
                this.Y = 1.0f;
                return;
            }
        }

        /// <summary>
        /// Snaps after the base handling: 0.5 and above become 1 and anything lower becomes 0, so
        /// 0.49 becomes 0.
        /// </summary>
        public override void OnEndMove(GraphArgsMove args)
        {
            base.OnEndMove(args);

            if (0.5 <= this.Y)
            {
                this.Y = 1.0f;
            }
            else
            {
                this.Y = 0.0f;
            }
        }

        public override void RebuildInterval()
        {
            this.Interval = new GraphIntervalStep(this, this.NextKey);
        }

        public void Set(GraphKeyBool source)
        {
            base.Set(source);
        }

        public override void Set(GraphPoint source)
        {
            this.Set(source.X, source.Y);
        }

        public void Set(float x, bool value)
        {
            if (value)
            {
                this.Set(x,1);
            }
            else
            {
                this.Set(x, 0);
            }
        }

        /// <summary>
        /// Stores through the base and then snaps Y, so 0.7 is kept as 1.
        /// </summary>
        public override void Set(float x, float y)
        {
            base.Set(x, y);
            this.adjustY();
        }

        public override object Clone()
        {
            return new GraphKeyBool(this);
        }

        /// <summary>
        /// Equal only to another GraphKeyBool; the comparison itself is the base one.
        /// </summary>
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

            return this.Equals(other as GraphKeyBool);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        protected bool Equals(GraphKeyBool other)
        {
            return base.Equals(other);
        }

        #region Tool method

        private void adjustY()
        {
            if (0.5f <= this.Y)
            {
                this.Y = 1.0f;
            }
            else
            {
                this.Y = 0.0f;
            }
        }

        #endregion Tool method

        #endregion Methods
    }
}
