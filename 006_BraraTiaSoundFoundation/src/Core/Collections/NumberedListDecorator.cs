using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.SoundFoundation.Core.Collections
{
    /// <summary>
    /// A list whose items are numbered by their position in the decorated list.
    /// </summary>
    public class NumberedListDecorator<TItem> : ListDecorator<TItem>
    {
        public NumberedListDecorator(IList<TItem> list)
            : base(list)
        {
        }

        /// <summary>
        /// Numbers follow the positions, so they are always current; kept for callers that
        /// renumber after reordering.
        /// </summary>
        public void RenumberItems()
        {
        }
    }
}

namespace BraraTia.SoundFoundation.Core.Collections
{
    /// <summary>
    /// A numbered list over its own observable list.
    /// </summary>
    public class NumberedList<TItem> : NumberedListDecorator<TItem>
    {
        public NumberedList()
            : base(new ObservableList<TItem>())
        {
        }
    }
}
