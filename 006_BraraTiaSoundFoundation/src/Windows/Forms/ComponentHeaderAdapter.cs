/*
 * Wraps a ComponentHeaderItemCollection as an IHeaderSource and passes every change of that
 * collection on to subscribers of Updated, using the collection's own
 * NotifyCollectionChangedEventArgs as the event argument. The collection is created once in the
 * constructor and never replaced, so the single subscription made there lasts for the adapter's
 * lifetime. Sort order and sort item are plain stored values.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;

using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Core.Messages;

// using ProgramElement = BraraTia.SoundFoundation.Projects.ProgramElement; (unused; Projects has no such type)

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ComponentHeaderAdapter : IHeaderSource
    {
        #region {field}
        private ComponentHeaderItemCollection
            _headers;
        #endregion

        #region {event}
        /// <summary>
        /// Raised after each change of Headers. Handlers can cast the EventArgs to
        /// NotifyCollectionChangedEventArgs to read the Action and the changed items.
        /// </summary>
        public event EventHandler Updated;
        #endregion

        #region {constructor}

        public ComponentHeaderAdapter()
        {
            _headers = new ComponentHeaderItemCollection();
            _headers.CollectionChanged +=
                new NotifyCollectionChangedEventHandler(_headers_CollectionChanged);
        }

        #endregion

        #region {property}

        public ComponentHeaderItemCollection Headers
        {
            get
            {
                return _headers;
            }
        }
        /// <summary>
        /// Only stored. Setting this or SortItem raises no Updated event.
        /// </summary>
        public SortOrder SortOrder
        {
            get 
            { 
                return _sortOrder; 
            }
            set 
            { 
                _sortOrder = value; 
            }
        }

        public IHeaderItem SortItem
        {
            get 
            { 
                return _sortItem; 
            }
            set 
            { 
                _sortItem = value; 
            }
        }


        #endregion

        #region {method}

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (Updated != null)
            {
                Updated(this, e);
            }
        }

        #endregion

        #region {implement IHeaderSource}

        public IHeaderItemCollection Items
        {
            get
            {
                // Returns the same collection as Headers, typed as IHeaderSource requires.
                return Headers;
            }
        }
        void _headers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnCollectionChanged(e);
        }

        #endregion


        private SortOrder _sortOrder;
        private IHeaderItem _sortItem;
    }
}
