namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    //------------------------------------------------------------------
    /// <summary>
    /// Provides a representation of a hermite segment with two keys.
    /// </summary>
    public class HermiteFloatSegment :
        FloatSegment,
        IHermiteFloatSegment
    {
        //==================================================================
        #region Member fields

        private readonly IHermiteFloatKeyCollection mKeys   = new HermiteFloatKeyCollection();
        #endregion

        //==================================================================
        #region Constructors and destructor
        //------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="HermiteFloatSegment"/> class.
        /// </summary>
        public HermiteFloatSegment()
        {
            // Empty.
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="HermiteFloatSegment"/> class.
        /// </summary>
        /// <param name="source">
        /// The clone source.
        /// </param>
        public HermiteFloatSegment( IHermiteFloatSegment source )
        {
            // The copy is made through Set, so a clone goes through the same path as assigning one
            // segment to another.
            Set( source );
        }
        #endregion

        //==================================================================
        #region Properties

        //------------------------------------------------------------------
        /// <summary>
        /// Gets the collection of float keys that are associated with the animation segment.
        /// </summary>
        public override IFloatKeyCollection Keys
        {
            // Keys and HermiteKeys return the same collection, so an edit through either one is
            // seen by both.
            get { return mKeys; }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Gets the collection of hermite float keys associated with the animation segment.
        /// </summary>
        public IHermiteFloatKeyCollection HermiteKeys
        {
            get { return mKeys; }
        }
        #endregion

        //==================================================================
        #region Methods

        //------------------------------------------------------------------
        /// <summary>
        /// Create a deep copy of the object.
        /// </summary>
        /// <returns>
        /// The newly created deep copy.
        /// </returns>
        public override object Clone()
        {
            return new HermiteFloatSegment( this );
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Sets the data that is compatible with the source object.
        /// </summary>
        /// <param name="source">
        /// The object that is going to be copy from.
        /// </param>
        public override void Set( object source )
        {
            Set( source as IFloatSegment );
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Sets the data that is compatible with the source object.
        /// </summary>
        /// <param name="source">
        /// The object that is going to be copy from.
        /// </param>
        public override void Set( IFloatSegment source )
        {
            base.Set( source );
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Returns the value that represents the object.
        /// </summary>
        /// <returns>
        /// Returns a string which represents the object.
        /// </returns>
        public override string ToString()
        {
            // The prefix tells the segment kinds apart in debug output. The rest of the text comes
            // from the base class.
            return "Hermite" + base.ToString();
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="other">
        /// The object to compare with this instance.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the specified object is equal to this instance; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool Equals( object other )
        {
            if( ReferenceEquals( other, this ) )
            {
                return true;
            }

            // An exact type match is required, so a derived or sibling segment type with the same
            // keys is never equal to this one.
            if( other == null || other.GetType() != GetType() )
            {
                return false;
            }

            return Equals( other as HermiteFloatSegment );
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Returns a hash value for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures such as a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        //==================================================================
        #region Internal methods and operators

        //------------------------------------------------------------------
        /// <summary>
        /// Gives the float value of the specified frame.
        /// </summary>
        /// <param name="frame">
        /// The influence target frame.
        /// </param>
        /// <param name="lhs">
        /// The primary key.
        /// </param>
        /// <param name="rhs">
        /// The secondary key.
        /// </param>
        /// <returns>
        /// The value representing the value of the curve at the specified frame.
        /// </returns>
        protected override float EvaluateImplement( float frame, IFloatKey lhs, IFloatKey rhs )
        {
            // This is the width in frames between the two keys the base class passes in.
            float duration = rhs.Frame - lhs.Frame;
            if( duration == 0 )
            {
                // When both keys share a frame there is nothing to interpolate, and dividing by
                // zero would give NaN. The right key's value wins.
                return rhs.Value * Scale + Offset;
            }
            // Get the keys in a normalized space.
            float lhsValue = lhs.Value * Scale + Offset;
            // Scale and Offset are applied to the key values only. The slopes below are used as
            // stored.
            float rhsValue = rhs.Value * Scale + Offset;
            // These casts assume both keys are Hermite keys, which holds for keys drawn from
            // mKeys.
            float lhsSlopeOut = ((IHermiteFloatKey)lhs).OutSlope;
            float rhsSlopeIn = ((IHermiteFloatKey)rhs).InSlope;
			// I(x) = h00(t)Pos0 + h10(t)b0(Pos1-Pos0)m0 + h01(t)Pos1 + h11(t)(1-b1)(Pos1-Pos0)m1
			//
			// h00(t) = 2t3 - 3t2 + 1 
			// h10(t) = t3 - 2t2 + t 
			// h01(t) = -2t3 + 3t2 
			// h11(t) = t3 - t2 
			//
			// t = (x - x0) / (x1 - x0)  
			// b =  0.0 
			// m0 =  (y1 - y0)*2 / (x1-x0)
			float x = frame - lhs.Frame;
			// t runs from 0 at the left key to 1 at the right key. For example, keys at frames 10
			// and 20 with frame 15 give t = 0.5.
			float t = x / duration;
			float t_Min1 = t - 1;
			// This is the factored cubic Hermite form. Slopes are per frame, because they are
			// multiplied by x and not by t. For example, values 0 and 10 over 10 frames with both
			// slopes 0 give 5 at t = 0.5, 0 at t = 0 and 10 at t = 1.
			return lhsValue + (lhsValue - rhsValue) * (2 * t - 3) * t * t + x * t_Min1 * (t_Min1 * lhsSlopeOut + t * rhsSlopeIn);
        }
        #endregion
    }
}
