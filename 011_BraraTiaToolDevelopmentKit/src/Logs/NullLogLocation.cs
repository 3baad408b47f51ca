using System;

namespace BraraTia.ToolDevelopmentKit.Logs
{
    /// <summary>
    /// An object for <see cref="Type"/> that the creation position of the log 
    /// is null.
    /// </summary>
    public sealed class NullLogLocation : LogLocation, INullLogLocation
    {
        /// <see cref="String"/>
        public override string ToString()
        {
            // Has no location, so it prints as an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="NullLogLocation"/>.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(other, this))
            {
                return true;
            }

            // Instances of derived or other types are never equal, even though they show the same
            // empty text.
            if (other.GetType() != GetType())
            {
                return false;
            }

            // All instances of this class are equal.
            return true;
        }

        /// <see cref="Object"/>
        public override int GetHashCode()
        {
            // Every instance hashes the same, which agrees with Equals treating them all as equal.
            return GetType().GetHashCode();
        }
    }
}
