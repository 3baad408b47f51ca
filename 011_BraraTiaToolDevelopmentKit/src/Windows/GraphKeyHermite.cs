/*
 * A key whose outgoing segment is a cubic Hermite curve, shaped by its out slope and the next
 * key's in slope. Its type also controls handle visibility: GraphKey.DrawHandle draws a key's in
 * handle only after a Hermite key, and its out handle only on a Hermite key that has a next key.
 * Clone and Equals keep the exact type.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphKeyHermite : GraphKey
    {
        #region Constructors

        public GraphKeyHermite()
        {
        }

        public GraphKeyHermite(float x, float y) : base(x, y)
        {
        }

        public GraphKeyHermite(GraphKeyHermite source)
        {
            this.Set(source);
        }

        public GraphKeyHermite(float x, float y, float inSlope, float outSlope) : base(x, y, inSlope, outSlope)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Call again whenever NextKey changes, because the segment holds the two keys it was built
        /// from.
        /// </summary>
        public override void RebuildInterval()
        {
            this.Interval = new GraphIntervalHermite(this, this.NextKey);
        }

        public void Set(GraphKeyHermite source)
        {
            base.Set(source);
        }

        public override object Clone()
        {
            return new GraphKeyHermite(this);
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

            return this.Equals(other as GraphKeyHermite);
        }

        /// <summary>
        /// ハッシュコードを返します。
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 値が指すオブジェクトと現在のオブジェクトが同じ値を持つかどうかを判断します。
        /// </summary>
        protected bool Equals(GraphKeyHermite other)
        {
            return base.Equals(other);
        }

        #endregion Methods
    }
}
