namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    //------------------------------------------------------------------
    /// <summary>
    /// Provides a representation of a step segment with two keys.
    /// </summary>
    public class StepFloatSegment :
        FloatSegment,
        IStepFloatSegment
    {
        //==================================================================
        #region Member fields

        private readonly IStepFloatKeyCollection mKeys      = new StepFloatKeyCollection();
        #endregion

        //==================================================================
        #region Constructors and destructor
        //------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="StepFloatSegment"/> class.
        /// </summary>
        public StepFloatSegment()
        {
            // Empty.
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="StepFloatSegment"/> class.
        /// </summary>
        /// <param name="source">
        /// The clone source.
        /// </param>
        public StepFloatSegment( IStepFloatSegment source )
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
            // Keys and StepKeys return the same collection, so an edit through either one is seen
            // by both.
            get { return mKeys; }
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Gets the collection of step float keys associated with the animation segment.
        /// </summary>
        public IStepFloatKeyCollection StepKeys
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
            return new StepFloatSegment( this );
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
            return "Step" + base.ToString();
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

            return Equals( other as StepFloatSegment );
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
            // The left value holds up to, but not including, the right key's frame. At rhs.Frame
            // exactly, the curve has already switched to the right value. For example, with keys
            // at frames 0 and 10, frame 9.99 gives the left value and frame 10 gives the right
            // value.
            return frame < rhs.Frame ?
                lhs.Value * Scale + Offset :
                rhs.Value * Scale + Offset;
        }
        #endregion
    }
}
