/*
 * Models a tangent handle that belongs to a key and stores a slope and an In or Out direction.
 * Before hit testing, its point is recomputed from these so that it sits a fixed screen distance
 * from its parent key at any zoom. Dragging moves the point and then derives a new slope from the
 * arm between key and handle. Drawing happens only while the parent key is selected. Slopes are
 * clamped to plus or minus GraphSettings.MaxSlope, and NaN becomes 0.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphHandle : GraphPoint
    {
        /// <summary>
        /// Null when the handle is built from a direction or from another handle. AdjustPosition,
        /// Draw and MoveSelection dereference it, so it must be assigned through Parent before any
        /// of them is called.
        /// </summary>
        private GraphKey parent;
        private float slope;
        private DirectionMode direction;

        public GraphHandle(GraphKey parent, DirectionMode direction)
        {
            this.parent = parent;
            this.direction = direction;
        }

        public GraphHandle(DirectionMode direction)
        {
            this.direction = direction;
        }

        public GraphHandle(GraphHandle source)
        {
            Set(source);
        }

        public DirectionMode Direction
        {
            get { return this.direction; }
        }

        public float Slope
        {
            get
            {
                return this.slope;
            }

            set
            {
                // NaN is stored as 0 directly; any other value goes through ClampSlope.
                if (float.IsNaN(value))
                {
                    this.slope = 0;
                    return;
                }

                this.slope = value;
                ClampSlope();
            }
        }

        public GraphKey Parent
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

        /// <summary>
        /// The arm is converted to screen size, scaled there to GraphStyles.HermiteHandleLength,
        /// and converted back to world size. This keeps the on-screen length constant while the
        /// direction follows the slope as it appears on screen.
        /// </summary>
        public void AdjustPosition(GraphViewTransformCore viewTransform)
        {
            GraphVector2 keyPosition = new GraphVector2(this.parent.GetPosition());

            GraphVector2 armVector = GetNormalizedArm();
            armVector = GraphTransformer.DoWorldToScreenOnlySize(viewTransform, armVector);

            // Normalizing again after the conversion is needed because unequal X and Y scales
            // stretch the unit arm.
            armVector.Normalize();
            armVector *= GraphStyles.HermiteHandleLength;

            armVector = GraphTransformer.DoScreenToWorldOnlySize(viewTransform, armVector);

            // The result is written as the adjusted position, anchored at the parent's displayed
            // position.
            Set(keyPosition + armVector);
        }

        public override void Draw(GraphArgsDraw args)
        {
            if (!this.parent.IsSelected)
            {
                return;
            }

            // The arm is drawn before the handle point, and its style depends on whether the
            // parent key's handles are unioned.
            GraphInterval arm = GetHandleArm();

            GraphDrawingObj.DrawHandleArm(args, arm, this.parent.IsHandleUnioned);
            GraphDrawingObj.DrawHandlePoint(args, this);
        }

        public override void MoveSelection(GraphArgsMove args)
        {
            // After the drag is applied, the slope is recomputed from the new arm. For example, a
            // handle that ends 2 to the right of its key and 1 up gets slope 1/2 = 0.5. When the
            // arm's X is nearly zero, the division is skipped and the old slope is kept, although
            // the point itself has already moved.
            GraphVector2 translate = new GraphVector2(args.Translate);
            Set(GetPosition() + translate);

            GraphVector2 arm = GetPosition() - this.parent.GetPosition();

            if (GraphMath.NearlyEqualZero(arm.X))
            {
                return;
            }

            this.Slope = arm.Y / arm.X;
        }

        public override bool TryToSelect(GraphArgsSelect args)
        {
            // The point depends on the zoom and on where the parent key is now, so it is refreshed
            // before the rectangle test.
            AdjustPosition(args.ViewTransform);

            return base.TryToSelect(args);
        }

        public override string ToString()
        {
            return string.Format(
                "[{0}, Slope = {1}, Direction = {2}]",
                base.ToString(),
                Slope,
                Direction);
        }

        public void Set(GraphHandle source)
        {
            // The point data is copied first, then direction and slope. The slope goes through the
            // property so that NaN handling and clamping apply. Parent is not copied, which is why
            // the copy constructor leaves it null.
            Ensure.Argument.NotNull(source);

            base.Set(source);

            this.direction = source.Direction;
            this.Slope = source.Slope;
        }

        public GraphVector2 GetNormalizedArm()
        {
            GraphVector2 vector = new GraphVector2();

            // (1, Slope) is normalized and then negated for In handles. For example, slope 1 gives
            // about (0.707, 0.707) for Out and (-0.707, -0.707) for In, so In handles lie to the
            // left of the key and Out handles to the right.
            vector.Set(1, Slope);
            vector.Normalize();
            vector *= GetInOutDirection();

            return vector;
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(other, this))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // An exact type match is required, so instances of different classes are never equal,
            // even with the same values.
            if (other.GetType() != GetType())
            {
                return false;
            }

            return Equals(other as GraphHandle);
        }

        public override int GetHashCode()
        {
            // XOR covers the same fields that Equals compares, so equal handles produce equal
            // hashes.
            return base.GetHashCode() ^
                this.Direction.GetHashCode() ^
                this.Slope.GetHashCode();
        }

        protected bool Equals(GraphHandle other)
        {
            Ensure.Argument.NotNull(other);

            if (!base.Equals(other))
            {
                return false;
            }

            if (other.Direction != Direction)
            {
                return false;
            }

            // Slopes are compared exactly, with no tolerance.
            if (other.Slope != Slope)
            {
                return false;
            }

            return true;
        }

        private GraphInterval GetHandleArm()
        {
            GraphInterval interval = new GraphInterval(this.parent, this, this);
            return interval;
        }

        private float GetInOutDirection()
        {
            if (this.direction == DirectionMode.In)
            {
                // In mirrors the arm with -1; Out, the only other value, keeps it with 1.
                return -1;
            }

            return 1;
        }

        private void ClampSlope()
        {
            this.slope = FloatUtility.Clamp(this.slope, -GraphSettings.MaxSlope, GraphSettings.MaxSlope);
        }

        public enum DirectionMode
        {
            In,
            Out,
        }
    }
}
