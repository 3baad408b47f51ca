using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    //------------------------------------------------------------------
    /// <summary>
    /// Provides a collection of float segments.
    /// </summary>
    public class FloatSegmentCollection :
        ListDecorator<IFloatSegment>,
        IFloatSegmentCollection
    {
        /// <summary>
        /// Tolerance for treating one segment's end frame and the next segment's start frame as the
        /// same frame.
        /// </summary>
        private const float FloatMargin            = 0.0001f;

        //------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="FloatSegmentCollection"/> class.
        /// </summary>
        public FloatSegmentCollection() :
            base( new ObservableInstanceList<IFloatSegment>() )
        {
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Returns the float segment at the start of the sequence. This method
        /// does not check if the sequence is valid.
        /// </summary>
        /// <returns>
        /// The float segment at the start of the sequence.
        /// </returns>
        public IFloatSegment GetFirstSegment()
        {
            // Throws if the collection is empty; callers are expected to have checked Count first.
            return this[0];
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Returns the float segment at the end of the sequence. This method
        /// does not check if the sequence is valid.
        /// </summary>
        /// <returns>
        /// The float segment at the end of the sequence.
        /// </returns>
        public IFloatSegment GetLastSegment()
        {
            // Throws if the collection is empty, because Count - 1 is then -1.
            return this[Count - 1];
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Returns <see langword="true"/> if the start frames of the segments
        /// are in ascending order. Otherwise, <see langword="false"/>.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if the start frames of the segments
        /// are in ascending order. Otherwise, <see langword="false"/>.
        /// </returns>
        public bool IsSequenceValid()
        {
            // Check the curves are in ascending order.
            if( CheckDurations() == false )
            {
                // Only the ordering is checked here; gaps or overlaps between neighbouring
                // segments do not make the sequence invalid.
                return false;
            }

            return true;
        }

        //------------------------------------------------------------------
        private bool CheckDurations()
        {
            // Starting from float.MinValue lets the first segment pass whatever its start frame.
            // An empty collection returns true.
            float lastStartFrame = float.MinValue;
            foreach( IFloatSegment segment in this )
            {
                // Equal start frames are accepted, so the order only has to be non-decreasing. For
                // example, starts 0, 10, 10, 20 pass and 0, 10, 5 fail.
                if( segment.GetStartFrame() < lastStartFrame )
                {
                    return false;
                }

                lastStartFrame = segment.GetStartFrame();
            }

            return true;
        }

        //------------------------------------------------------------------
        private bool CheckContinuities()
        {
            for( int i = 0; i < Count - 1; i++ )
            {
                IFloatSegment lhs = this[i];
                IFloatSegment rhs = this[i + 1];

                // A segment ends at its start frame plus its duration. For example, start 10 and
                // duration 5 end at frame 15.
                float lhsEndFrame = lhs.GetStartFrame() + lhs.GetDuration();
                float rhsStartFrame = rhs.GetStartFrame();

                // Float sums rarely hit the next start frame exactly, so the comparison allows
                // FloatMargin of slack.
                if( FloatUtility.NearlyEqual(lhsEndFrame, rhsStartFrame, FloatMargin) == false )
                {
                    return false;
                }
            }

            return true;
        }
    }
}
