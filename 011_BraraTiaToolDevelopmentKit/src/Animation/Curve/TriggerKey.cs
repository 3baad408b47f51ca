using System.Diagnostics;
using BraraTia.ToolDevelopmentKit.Animation.Common;

namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    //------------------------------------------------------------------
    /// <summary>
    /// Provides a representation of a function call tied to a frame.
    /// </summary>
    [DebuggerDisplay( @"\{{ToString(),nq\}}" )]
    public class TriggerKey : AnimationKey, ITriggerKey
    {
        //------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerKey"/> class.
        /// </summary>
        public TriggerKey()
        {
            // Empty.
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerKey"/> class.
        /// </summary>
        /// <param name="frame">
        /// The frame of the key in the animation.
        /// </param>
        public TriggerKey( float frame ) : base( frame )
        {
            // Empty.
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerKey"/> class.
        /// </summary>
        /// <param name="source">
        /// The clone source.
        /// </param>
        public TriggerKey( ITriggerKey source ) : base( source )
        {
            // Empty.
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Create a deep copy of the object.
        /// </summary>
        /// <returns>
        /// The newly created deep copy.
        /// </returns>
        public override object Clone()
        {
            // The copy is made through the ITriggerKey constructor, which copies from the source
            // through base.
            return new TriggerKey( this );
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
            Set( source as ITriggerKey );
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Sets the data that is compatible with the source object.
        /// </summary>
        /// <param name="source">
        /// The object that is going to be copy from.
        /// </param>
        public override void Set( IAnimationKey source )
        {
            Set( source as TriggerKey );
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Sets the data that is compatible with the source object.
        /// </summary>
        /// <param name="source">
        /// The object that is going to be copy from.
        /// </param>
        public void Set( ITriggerKey source )
        {
            base.Set( source );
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

            // An exact type match is required, so a key of a derived type is never equal to a
            // plain TriggerKey.
            if( other == null || other.GetType() != GetType() )
            {
                return false;
            }

            return Equals( other as TriggerKey );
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
            // The hash comes from the base class alone, matching Equals, which adds no fields of
            // its own.
            return base.GetHashCode();
        }

        //------------------------------------------------------------------
        /// Internal method.
        //------------------------------------------------------------------
        protected bool Equals( TriggerKey other )
        {
            return base.Equals( other );
        }
    }
}
