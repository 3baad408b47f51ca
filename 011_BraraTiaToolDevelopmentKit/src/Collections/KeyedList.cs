using System.Collections.ObjectModel;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// Represents an instance of a strongly typed collection of objects that can be individually accessed by index or key.
    /// </summary>
    /// <typeparam name="TKey">The type of the key used for keyed access. The keys are derived from the items using a <see cref="KeyedListDecorator{TKey, TValue}.GetKeyForItemMethod"/> delegate.</typeparam>
    /// <typeparam name="TValue">The type of the items contained in the collection.</typeparam>
    public class KeyedList<TKey, TValue> : KeyedListDecorator<TKey, TValue>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyedList{TKey, TValue}" /> class.
        /// </summary>
        /// <param name="method">The method for deriving a key from an item.</param>
        public KeyedList(GetKeyForItemMethod method)
            : base(new ObservableCollection<TValue>(), method)
        {
        }

        #endregion // Constructors
    }
}
