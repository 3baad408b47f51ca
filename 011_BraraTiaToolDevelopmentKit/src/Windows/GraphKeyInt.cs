/*
 * A step key whose value is held as a whole number.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphKeyInt : GraphKeyStep
    {
        #region Constructors

        public GraphKeyInt()
        {
        }

        /// <summary>
        /// The base stores y unrounded first; Set then rounds it.
        /// </summary>
        public GraphKeyInt(float x, float y) : base(x, y)
        {
            this.Set(x, y);
        }

        public GraphKeyInt(GraphKeyInt source)
        {
            this.Set(source);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Math.Round rounds halves to the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4; X is
        /// stored unchanged.
        /// </summary>
        public override void Set(float x, float y)
        {
            this.X = x;
            this.Y = (int)Math.Round(y);
        }

        public override object Clone()
        {
            return new GraphKeyInt(this);
        }
        #endregion Methods
    }
}
