using System.Collections.Generic;
using System.Linq;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// Decorates an instance of a collection class that implements the <see cref="IList{TItem}"/>
    /// and <see cref="INotifyCollectionChanged"/> interfaces to offer additional keyed access for names.
    /// </summary>
    /// <typeparam name="TItem">
    /// The type of the items stored in this collection. 
    /// This must implement the <see cref="INamedObject"/> interface and may not be a value type.
    /// </typeparam>
    public class NamedObjectListDecorator<TItem> : KeyedListDecorator<string, TItem> where TItem : class, INamedObject
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedObjectListDecorator{TItem}"/> class.
        /// </summary>
        /// <param name="list">The list to decorate.</param>
        public NamedObjectListDecorator(IList<TItem> list)
            : base(list, _getName)
        {
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Derives the name of the specified item.
        /// </summary>
        /// <param name="item">The item to derive the name from.</param>
        /// <returns>The derived name or <c>null</c>.</returns>
        private static string _getNameForItem(TItem item)
        {
            // The name becomes the dictionary key, so a null name or a name that repeats throws
            // when the item is indexed.
            return item.Name;
        }

        #endregion // Methods

        #region Fields

        /// <summary>
        /// The delegate is static so that it can be passed to the base constructor before any
        /// instance field exists.
        /// </summary>
        private static GetKeyForItemMethod _getName = _getNameForItem;

        #endregion // Fields
    }
}
