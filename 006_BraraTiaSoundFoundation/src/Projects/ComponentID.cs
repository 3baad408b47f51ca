/*
 * Wraps a Guid as a component identifier with value equality. Equals, GetHashCode and both
 * operators compare only the wrapped Guid, so two distinct instances holding the same Guid count
 * as the same ID.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using System;

    public class ComponentID
    {
        private Guid value;

        // Methods
        internal ComponentID(Guid value)
        {
            this.value = value;
        }

        /// <summary>
        /// The Guid string constructor throws on null or on text that is not in a Guid format.
        /// </summary>
        internal ComponentID(string value) : this(new Guid(value))
        {
        }

        public override bool Equals(object o)
        {
            Projects.ComponentID o2 = o as Projects.ComponentID;
            // Casting to object compares references, so this check does not call the overloaded ==
            // operator.
            if ((object)o2 == null) return false;
            return (this.Value == o2.Value);
        }

        public static ComponentID Empty
        {
            get
            {
                // Each call returns a new instance, so compare against it with == or Equals rather
                // than by reference.
                return new ComponentID(Guid.Empty);
            }
        }

        public override int GetHashCode()
        {
            return this.Value.GetHashCode();
        }

        public static ComponentID Create()
        {
            return new ComponentID(Guid.NewGuid());
        }

        public static bool operator ==(ComponentID valueA, ComponentID valueB)
        {
            if (ReferenceEquals(valueA, valueB)) return true;
            // The object casts keep these null checks from calling this operator again.
            if ((object)valueA == null || (object)valueB == null) return false;
            return (valueA.Value == valueB.Value);
        }

        public static bool operator !=(ComponentID valueA, ComponentID valueB)
        {
            return !(valueA == valueB);
        }

        // Properties
        public Guid Value
        {
            get
            {
                return this.value;
            }
        }

    }
}
