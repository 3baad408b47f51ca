/*
 * Equality comparer for dictionaries and sets that must key on instance identity, even for types
 * with value equality.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Compares by identity, ignoring any Equals/GetHashCode overrides.
    /// </summary>
    public class ReferenceEqualityComparer<T> : IEqualityComparer<T> where T : class
    {
        public bool Equals(T x, T y)
        {
            return ReferenceEquals(x, y);
        }

        public int GetHashCode(T obj)
        {
            // Gives the identity hash, consistent with ReferenceEquals; null hashes to 0.
            return RuntimeHelpers.GetHashCode(obj);
        }
    }
}
