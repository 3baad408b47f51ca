/*
 * Stores a 2D point with two positions: a raw position that collects drag translations, and an
 * adjusted position that is the raw one fitted to the move's snap grid. X, Y, GetPosition and hit
 * testing read the adjusted position. Setting coordinates writes the adjusted position and copies
 * it into the raw one, so the two agree outside a drag. A move runs PreMove, Move and PostMove,
 * refitting after every translation. OnEndMove snaps once more and then collapses the raw position
 * onto the adjusted one.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphPoint : GraphBase
    {
        /// <summary>
        /// Receives each drag translation unsnapped, so small moves add up across calls instead of
        /// being lost in each snap.
        /// </summary>
        private readonly GraphVector2 position = new GraphVector2();
        /// <summary>
        /// Recomputed from position by FitToGrid during a drag; this is the value exposed as X and
        /// Y.
        /// </summary>
        private readonly GraphVector2 adjustedPosition = new GraphVector2();

        private readonly GraphVector2 snapSize = new GraphVector2(1, 1);

        public GraphPoint()
        {
        }

        public GraphPoint(GraphPoint source)
        {
            Set(source);
        }

        public GraphPoint(float x, float y)
        {
            this.position.Set(x, y);
            this.adjustedPosition.Set(x, y);
        }

        public float X
        {
            get
            {
                return this.adjustedPosition.X;
            }

            set
            {
                // Writes the adjusted value and then overwrites the raw position with it,
                // discarding any unsnapped offset left over from a drag.
                this.adjustedPosition.X = value;
                UpdatePosition();
            }
        }

        public float Y
        {
            get
            {
                return this.adjustedPosition.Y;
            }

            set
            {
                this.adjustedPosition.Y = value;
                UpdatePosition();
            }
        }

        public GraphVector2 Position
        {
            get { return this.position; }
        }

        public GraphVector2 AdjustedPosition
        {
            get { return this.adjustedPosition; }
        }

        internal GraphVector2 SnapSize
        {
            get { return this.snapSize; }
        }

        public GraphVector2 GetPosition()
        {
            // Returns a new vector built from the adjusted coordinates rather than the stored
            // field.
            return new GraphVector2(X, Y);
        }

        public virtual void Set(float x, float y)
        {
            this.adjustedPosition.Set(x, y);
            UpdatePosition();
        }

        public void Set(GraphVector2 position)
        {
            this.adjustedPosition.Set(position);
            UpdatePosition();
        }

        /// <summary>
        /// Outside the rectangle, a plain select clears the point, while an additional select
        /// leaves it as it was. Inside, a plain select selects it and an additional select toggles
        /// it. The return value is always the resulting selection state.
        /// </summary>
        public override bool TryToSelect(GraphArgsSelect args)
        {
            GraphVector2 position = GetPosition();

            if (!args.Rectangle.Contains(position))
            {
                if (!args.IsAdditional)
                {
                    IsSelected = false;
                    return false;
                }

                return IsSelected;
            }

            if (!args.IsAdditional)
            {
                IsSelected = true;
                return true;
            }

            if (!IsSelected)
            {
                IsSelected = true;
                return true;
            }

            IsSelected = false;
            return false;
        }

        public override void MoveSelection(GraphArgsMove args)
        {
            PreMove(args);
            Move(args);
            PostMove(args);
        }

        public override void OnEndMove(GraphArgsMove args)
        {
            // Snaps with the final arguments, then copies the adjusted position into the raw one,
            // so the next drag starts from the snapped spot rather than from the unsnapped sum.
            AdjustPositionToSnap(args);
            UpdatePosition();
        }

        public override string ToString()
        {
            return string.Format(
                "[{0}, {1}, {2}]",
                X,
                Y,
                base.ToString());
        }

        public override GraphRectangle GetBoundingBox()
        {
            // A zero-size rectangle at the adjusted position.
            return new GraphRectangle(GetPosition(), 0, 0);
        }

        public override void Set(object source)
        {
            // Anything that is not a GraphPoint arrives as null, and the first step of
            // Set(GraphPoint) is the null check.
            Set(source as GraphPoint);
        }

        public override object Clone()
        {
            return new GraphPoint(this);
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

            if (other.GetType() != GetType())
            {
                return false;
            }

            return Equals(other as GraphPoint);
        }

        public override int GetHashCode()
        {
            // Combines by XOR the base hash with the three vectors that Equals compares.
            return base.GetHashCode() ^
                this.Position.GetHashCode() ^
                this.SnapSize.GetHashCode() ^
                this.AdjustedPosition.GetHashCode();
        }

        public virtual void Set(GraphPoint source)
        {
            Ensure.Argument.NotNull(source);

            base.Set(source);

            // The raw position is copied as well as the adjusted one, so a copy made mid-drag
            // keeps the unsnapped offset.
            this.Position.Set(source.Position);
            this.AdjustedPosition.Set(source.AdjustedPosition);
            this.SnapSize.Set(source.SnapSize);
        }

        protected bool Equals(GraphPoint other)
        {
            Ensure.Argument.NotNull(other);

            if (!base.Equals(other))
            {
                return false;
            }

            if (!other.Position.Equals(this.Position))
            {
                return false;
            }

            if (!other.AdjustedPosition.Equals(this.AdjustedPosition))
            {
                return false;
            }

            if (!other.SnapSize.Equals(this.SnapSize))
            {
                return false;
            }

            return true;
        }

        private void PreMove(GraphArgsMove args)
        {
        }

        private void Move(GraphArgsMove args)
        {
            // Translations add to the raw position. For example, three drags of 0.4 move it 1.2 in
            // total, even if no single step alone would reach a grid line.
            this.position.Set(
                this.position + args.Translate);
        }

        private void PostMove(GraphArgsMove args)
        {
            AdjustPositionToSnap(args);
        }

        private void UpdatePosition()
        {
            this.position.Set(this.adjustedPosition);
        }

        private void AdjustPositionToSnap(GraphArgsMove args)
        {
            // The adjusted position is rebuilt from the raw position each time, not from its
            // previous snapped value, using whatever args.Snap holds.
            this.adjustedPosition.Set(this.position);
            this.adjustedPosition.FitToGrid(args.Snap);
        }
    }
}
