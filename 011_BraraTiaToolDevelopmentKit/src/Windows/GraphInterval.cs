/*
 * Holds the two endpoint points of one curve segment, plus the selection state inherited from
 * GraphBase, and hands drawing to GraphDrawingObj. Set, Equals and GetHashCode each cover the base
 * state and both endpoints together. Two intervals compare equal only when their runtime types
 * match exactly and both endpoints and the base state agree. GraphKey.RebuildInterval creates
 * these segments from a key to its next key.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphInterval : GraphBase
    {
        #region Constructors

        public GraphInterval(GraphPoint p0, GraphPoint p1)
        {
            this._p0 = p0;
            this._p1 = p1;
        }

        /// <summary>
        /// Copies only IsSelected from obj; no other base state is taken.
        /// </summary>
        public GraphInterval(GraphPoint p0, GraphPoint p1, GraphBase obj)
        {
            this._p0 = p0;
            this._p1 = p1;
            this.IsSelected = obj.IsSelected;
        }

        /// <summary>
        /// The new interval shares the source's endpoint objects rather than copies of them, and
        /// Set then copies the base state.
        /// </summary>
        public GraphInterval(GraphInterval source)
        {
            Ensure.Argument.NotNull(source);

            this._p0 = source.P0;
            this._p1 = source.P1;
            this.Set(source);
        }

        #endregion Constructors

        #region Properties

        public GraphPoint P0
        {
            get { return this._p0; }
        }

        public GraphPoint P1
        {
            get { return this._p1; }
        }

        /// <summary>
        /// Horizontal span from P0 to P1, negative when P1 lies left of P0; for example, P0.X 2 and
        /// P1.X 5 give 3.
        /// </summary>
        public float Width
        {
            get { return (this.P1.X - this.P0.X); }
        }

        #endregion Properties

        #region Fields

        private readonly GraphPoint _p0;
        private readonly GraphPoint _p1;

        #endregion Fields

        #region Methods

        public override string ToString()
        {
            return String.Format("[{0}, {1}, {2}]", this.P0.ToString(), this.P1.ToString(), base.ToString());
        }

        /// <summary>
        /// A source that is not a GraphInterval becomes null here and is passed to the argument
        /// check in the typed overload.
        /// </summary>
        public override void Set(object source)
        {
            this.Set(source as GraphInterval);
        }

        public override void Draw(GraphArgsDraw args)
        {
            GraphDrawingObj.DrawGeInterval(args, this);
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

            return this.Equals(other as GraphInterval);
        }

        /// <summary>
        /// XOR of the same three parts that Equals compares, so equal intervals hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (base.GetHashCode() ^ this.P0.GetHashCode() ^ this.P1.GetHashCode());
        }

        protected bool Equals(GraphInterval other)
        {
            Ensure.Argument.NotNull(other);

            if (!base.Equals(other))
            {
                return false;
            }

            if (other.P0 != this.P0)
            {
                return false;
            }

            if (other.P1 != this.P1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies into the existing endpoint objects rather than replacing them, so anything else
        /// holding those points sees the new values.
        /// </summary>
        protected virtual void Set(GraphInterval source)
        {
            Ensure.Argument.NotNull(source);

            base.Set(source);

            this.P0.Set(source.P0);
            this.P1.Set(source.P1);
        }

        #endregion Methods
    }
}
