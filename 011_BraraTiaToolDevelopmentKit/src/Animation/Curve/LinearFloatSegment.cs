namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    //------------------------------------------------------------------
    /// <summary>
    /// Provides a representation of a linear segment with two keys.
    /// </summary>
    public class LinearFloatSegment :
        FloatSegment,
        ILinearFloatSegment
    {
        //==================================================================
        #region Member fields

        private readonly ILinearFloatKeyCollection mKeys    = new LinearFloatKeyCollection();
        #endregion

        //==================================================================
        #region Constructors and destructor
        //------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="LinearFloatSegment"/> class.
        /// </summary>
        public LinearFloatSegment()
        {
            // Empty.
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="LinearFloatSegment"/> class.
        /// </summary>
        /// <param name="source">
        /// The clone source.
        /// </param>
        public LinearFloatSegment( ILinearFloatSegment source )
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
            // Keys and LinearKeys return the same collection, so an edit through either one is
            // seen by both.
            get { return mKeys; }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Gets the collection of linear float keys associated with the animation segment.
        /// </summary>
        public ILinearFloatKeyCollection LinearKeys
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
            return new LinearFloatSegment( this );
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
            return "Linear" + base.ToString();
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

            return Equals( other as LinearFloatSegment );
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
            // Scale and Offset are applied before blending, which gives the same result as
            // blending first because the map is linear.
            float lhsValue = lhs.Value * Scale + Offset;
            float rhsValue = rhs.Value * Scale + Offset;
            float duration = rhs.Frame - lhs.Frame;
            // When both keys share a frame, this guard avoids dividing by zero. The right key's
            // value wins.
            if( duration == 0 )
            {
                return rhsValue;
            }

            // weight is not clamped, so a frame outside the two keys extrapolates along the same
            // line.
            float weight = (frame - lhs.Frame) / duration;
            // For example, keys 0 at frame 0 and 10 at frame 10, evaluated at frame 2.5, give
            // weight 0.25 and value 2.5.
            return lhsValue * (1 - weight) + rhsValue * weight;
        }
        #endregion
    }
}
