using System;
using System.Collections;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// Provides additional functionality for the <see cref="IEnumerable"/> and <see cref="IEnumerable{T}"/> interfaces.
    /// </summary>
    public static class EnumerableUtility
    {
        #region Methods

        /// <summary>
        /// Determines whether the given collection contains any items.
        /// </summary>
        /// <param name="argument">The collection to check.</param>
        /// <returns><c>true</c> if the collection contains any items; otherwise, <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException">When <paramref name="argument"/> is <c>null</c>.</exception>
        public static bool NotEmpty(IEnumerable argument)
        {
            // A null collection is rejected before enumeration starts.
            Ensure.Argument.NotNull(argument);

            int count = 0;

            // Every item is visited, not only the first, so the cost grows with the length of the
            // collection. A null item counts like any other.
            foreach (var item in argument)
            {
                ++count;
            }

            return count != 0;
        }

        #endregion // Methods
    }
}
