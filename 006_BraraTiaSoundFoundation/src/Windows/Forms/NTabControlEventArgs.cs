using System;
using BraraTia.SoundFoundation.Windows.Forms.Windowless;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// NTabControlEventArgs
    /// 
    /// An argument passed to the <see cref="NTabControl"/>'s event handler
    /// </summary>
    public class NTabControlEventArgs : EventArgs
    {
        /// <summary>Constructs the argument wrapping <see cref="NWTabControlEventArgs"/> object that NWControlHost dispatches.</summary>
        public NTabControlEventArgs(NWTabControlEventArgs orgArgs)
        {
            // In wrapping mode every getter reads the wrapped arguments, and the other fields keep
            // their defaults. With a null orgArgs the getters fall back to those defaults: a null
            // page, index -1 and Selected.
            this._orgArgs = orgArgs;
        }


        /// <summary>Constructs the argument which will be disptached directly by NTabControl.</summary>
        public NTabControlEventArgs(INTabPage tabPage, int tabPageIndex, NTabControlAction action)
        {
            this._tabPage = tabPage;
            this._tabPageIndex = tabPageIndex;
            this._action = action;
        }

        /// <summary>
        /// Gets the type of action that occurred to cause the <see cref="NTabControl"/>.TabControlEvent event to be raised.</summary>
        public NTabControlAction Action
        {
            // The numeric cast requires both action enums to keep matching values.
            get { return (null != _orgArgs)
                            ? (NTabControlAction)_orgArgs.Action
                            : this._action; }
        }

        /// <summary>Gets the tab page relevant to this event.</summary>
        public INTabPage TabPage
        {
            // The result is null when the wrapped page does not implement INTabPage.
            get { return (null != _orgArgs)
                            ? _orgArgs.Tab.Page as INTabPage
                            : this._tabPage; }
        }

        /// <summary>指定したタブページの *TabPages* 内のインデックスを取得します。</summary>
        /// <value>The zero-based index of the tab page in the *TabPages* collection.</value>
        public int TabPageIndex
        {
            get { return (null != _orgArgs) 
                            ? _orgArgs.TabIndex 
                            : this._tabPageIndex; }
        }

        #region Implementation

        private NWTabControlEventArgs _orgArgs;
        private INTabPage _tabPage;
        private int _tabPageIndex = -1;

        /// <summary>
        /// Selected matters only when the wrapping constructor was given null. The direct
        /// constructor always overwrites it.
        /// </summary>
        private NTabControlAction _action = NTabControlAction.Selected;
        #endregion
    }

    /// <summary>
    /// NTabControlCancelEventArgs
    /// 
    /// An argument passed to the <see cref="NTabControl"/> cancellable event handler.
    /// </summary>
    /// 
    public class NTabControlCancelEventArgs : EventArgs
    {
        /// <summary>Constructs the argument wrapping <see cref="NWTabControlCancelEventArgs"/> to use with user programs.</summary>
        public NTabControlCancelEventArgs(NWTabControlCancelEventArgs orgArgs)
        {
            this._orgArgs = orgArgs;
        }

        /// <summary>Constructs the argument which will be disptached directly by <see cref="NTabControl"/> to use with user programs.</summary>
        public NTabControlCancelEventArgs(INTabPage tabPage, int tabPageIndex, NTabControlAction action)
        {
            this._tabPage = tabPage;
            this._tabPageIndex = tabPageIndex;
            this._action = action;
        }

        /// <summary>
        /// Gets the type of action that occurred to cause the NTabControl.TabControlCancelEvent event to be raised.</summary>
        public NTabControlAction Action
        {
            get { return (null != _orgArgs)
                            ? (NTabControlAction)_orgArgs.Action
                            : this._action; }
        }

        /// <summary>Gets the tab page relevant to this event.</summary>
        public INTabPage TabPage
        {
            get { return (null != _orgArgs)
                            ? _orgArgs.Tab.Page as INTabPage
                            : this._tabPage; }
        }

        /// <summary>Gets the index of the tab page in the <see cref="NTabControl"/> pages collection.</summary>
        public int TabPageIndex
        {
            get { return (null != _orgArgs)
                            ? _orgArgs.TabIndex
                            : this._tabPageIndex; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the event should be canceled.</summary>
        public bool Cancel
        {
            // In wrapping mode Cancel reads and writes the wrapped arguments, so a handler's
            // cancel reaches the windowless control that raised the event.
            get { return (null != _orgArgs)
                            ? _orgArgs.Cancel
                            : _cancel; }
            
            set { if (null != _orgArgs)
                  {
                      _orgArgs.Cancel = value;
                  }
                  else
                  {
                      _cancel = value;
                  }
            }
        }

        #region Implementation

        private NWTabControlCancelEventArgs _orgArgs;
        private INTabPage _tabPage;
        private int _tabPageIndex = -1;
        private NTabControlAction _action = NTabControlAction.Selected;
        private bool _cancel = false;
        #endregion
    }

    /// <summary>
    /// NTabControlSwapEventArgs
    /// 
    /// An argument passed to *NTabControlSwapped* event handler.
    /// </summary>
    public class NTabControlSwapEventArgs : EventArgs
    {
        /// <summary>Construct an NTabControlSwapEventArgs wrapping <see cref="NWTabControlSwapEventArgs"/>.</summary>
        /// <param name="orgArgs"></param>
        public NTabControlSwapEventArgs(NWTabControlSwapEventArgs orgArgs)
        {
            _orgArgs = orgArgs;
        }

        /// <summary>Construct an NTabControlSwapEventArgs to use with user programs.</summary>
        public NTabControlSwapEventArgs(INTabPage tabPage1, int tabPage1Index, INTabPage tabPage2, int tabPage2Index)
        {
            _tabPage = tabPage1;
            _tabPageIndex = tabPage1Index;
            _tabPage2 = tabPage2;
            _tabPage2Index = tabPage2Index;
        }

        /// <summary>指定したタブ ページに関連するアクションを取得します。</summary>
        /// <value>TabControlAction.Swapped へ常に初期化されます。</value>
        public NTabControlAction Action
        {
            // Direct construction always reports Swapped. Wrapped arguments report whatever action
            // they carry.
            get { return (null != _orgArgs)
                            ? (NTabControlAction)_orgArgs.Action
                            : NTabControlAction.Swapped; }
        }

        /// <summary>指定したタブ ページを取得します。</summary>
        public INTabPage TabPage
        {
            get { return (null != _orgArgs)
                            ? _orgArgs.Tab.Page as INTabPage
                            : _tabPage; }
        }

        /// <summary>指定したタブ ページの *TabPages* 内のインデックスを取得します。</summary>
        /// <value>*TabPages* コレクション内のタブ ページの、0 から始まるインデックス。</value>
        public int TabPageIndex
        {
            get { return (null != _orgArgs)
                            ? _orgArgs.TabIndex
                            : _tabPageIndex; }
        }

        /// <summary>スワップされた指定したタブ ページを取得します。</summary>
        public INTabPage TabPage2
        {
            // As with TabPage, this is null when the second wrapped page is not an INTabPage.
            get { return (null != _orgArgs)
                            ? _orgArgs.Tab2.Page as INTabPage
                            : _tabPage2; }
        }

        /// <summary>指定したタブ ページの TabPages 内のインデックスを取得します。</summary>
        public int TabPage2Index
        {
            get { return (null != _orgArgs)
                            ? _orgArgs.Tab2Index
                            : _tabPage2Index; }
        }

        #region Implementation
        private NWTabControlSwapEventArgs _orgArgs;
        private INTabPage _tabPage;
        private int _tabPageIndex = -1;
        private INTabPage _tabPage2;
        private int _tabPage2Index = -1;
        #endregion
    }

    /// <summary>
    /// NTabControlDragEventArgs
    /// 
    /// An argument passed to *NTabControlDragOver* event handler.
    /// </summary>
    public class NTabControlDragEventArgs : EventArgs
    {
        /// <summary>Constructs the argument wrapping NWTabControlDragEventArgs to use with user programs.</summary>
        public NTabControlDragEventArgs(NWTabControlDragEventArgs orgArgs)
        {
            // There is no null check. With a null orgArgs every member throws
            // NullReferenceException when accessed.
            this._orgArgs = orgArgs;
        }

        #region Implementation

        /// <summary>Gets or sets the tab page currently being dragged.</summary>
        public INTabPage TabPage { get { return _orgArgs.Tab.Page as INTabPage; } set { _orgArgs.Tab.Page = value; } }

        /// <summary>Gets the type of drag-and-drop operations allowed by the control where the drag event occurred.</summary>
        public System.Windows.Forms.DragDropEffects AllowedEffect { get { return _orgArgs.AllowedEffect; } }

        /// <summary>Gets an <see cref="System.Windows.Forms.IDataObject"/> describing details about the contents of the drag.</summary>
        public System.Windows.Forms.IDataObject Data { get { return _orgArgs.Data; } }

        /// <summary>Gets or sets the type of drag-and-drop operation that will occur.</summary>
        public System.Windows.Forms.DragDropEffects Effect { get { return _orgArgs.Effect; } set { _orgArgs.Effect = value; } }

        /// <summary>Gets the current state of <c>Shift</c>, <c>Alt</c>, and <c>Ctrl</c> keys and keyboard modifiers.</summary>
        public int KeyState { get { return _orgArgs.KeyState; } }

        /// <summary>Gets the x-coordinate of the mouse pointer, in screen coordinates.</summary>
        public int X { get { return _orgArgs.X; } }

        /// <summary>Gets the y-coordinate of the mouse pointer instance, in screen coordinates.</summary>
        public int Y { get { return _orgArgs.Y; } }

        private NWTabControlDragEventArgs _orgArgs;
        #endregion
    }

    #region tabPages implementation

    /// <summary>A collection of tab pages wrapping <see cref="NWTabControl.TabCollection"/>.</summary>
    public class NTabPageCollection : System.Collections.Generic.IList<INTabPage>, System.Collections.IList
    {
        /// <summary>Initializes new NTabPageCollection instance with specified <see cref="NWTabControl"/> object.</summary>
        /// <param name="tabs"></param>
        public NTabPageCollection(NWTabControl.TabCollection tabs)
        {
            // The collection keeps no pages of its own. Every member reads or changes tabs_, so
            // changes show at once in the tab control.
            tabs_ = tabs;
        }

        #region Enumerator definition

        private class Enumerator : System.Collections.Generic.IEnumerator<INTabPage>
        {
            public Enumerator(NWTabControl.TabCollection tabs)
            {
                if (null == tabs)
                {
                    return;
                }

                // The tabs are copied when the enumerator is created, so adding or removing pages
                // during a foreach neither throws nor changes the items visited. A null collection
                // enumerates as empty.
                array_ = new NWTabControl.Tab[tabs.Count];
                tabs.CopyTo(array_, 0);
            }

            #region IEnumerator<INTabPage> Interface
            public INTabPage Current
            {
                get
                {
                    if (null == array_)
                    {
                        return null;
                    }


                    // Current is null before the first MoveNext, after Dispose, and for a tab
                    // whose page is not an INTabPage.
                    return (-1 == index_)
                           ? null
                           : (array_.Length > index_)
                             ? array_[index_].Page as INTabPage
                             : null;
                }
            }

            public bool MoveNext()
            {
                // Once the end is reached the index stays on the last element, so Current after a
                // false MoveNext still returns the last page.
                if (null == array_
                || (null != array_
                 && array_.Length == 0)
                || (null != array_
                 && array_.Length <= index_ + 1))
                {
                    return false;
                }

                ++index_;
                return true;
            }

            public void Reset()
            {
                index_ = -1;
            }
            #endregion

            #region IDisposable Interface

            public void Dispose()
            {
                // After Dispose the snapshot is gone, and MoveNext keeps returning false even
                // after Reset.
                index_ = -1;
                array_ = null;
            }
            #endregion

            #region System.Collections.IEnumerator Interface
            object System.Collections.IEnumerator.Current { get { return Current; } }
            #endregion

            #region Implementation
            private NWTabControl.Tab[] array_;
            private int index_ = -1;
            #endregion
        }
        #endregion

        #region IList<INTabPage> Interface

        /// <summary>Gets the number of tab pages in the collection.</summary>
        public int Count
        {
            get { return tabs_.Count; }
        }

        /// <summary>指定したインデックスにあるタブ ページを *TabControl* から取得します。</summary>
        public INTabPage this[int index]
        {
            get
            {
                // Indexing goes through the Collection<Tab> view of tabs_, so an out-of-range
                // index throws ArgumentOutOfRangeException. The setter replaces the page of an
                // existing tab and adds no tab.
                return ((System.Collections.ObjectModel.Collection<NWTabControl.Tab>)tabs_)[index].Page as INTabPage;
            }
            set
            {
                ((System.Collections.ObjectModel.Collection<NWTabControl.Tab>)tabs_)[index].Page = value;
            }
        }

        /// <summary>Add a page, a <see cref="INTabPage"/> object, to the container <see cref="NTabControl"/>.</summary>
        /// <param name="item"></param>
        public void Add(INTabPage item)
        {
            tabs_.AddPage(item);
        }

        /// <summary>Clears all the <see cref="NTabPage"/> objects from the container <see cref="NTabControl"/>.</summary>
        public void Clear()
        {
            tabs_.Clear();
        }

        /// <summary>Determines whether a specified page is in the <see cref="NTabPageCollection"/>.</summary>
        /// <param name="item"></param>
        public bool Contains(INTabPage item)
        {
            return tabs_.Contains(item);
        }

        /// <summary>Copies the entire <see cref="NTabPageCollection"/> to a one-dimensional array.</summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        public void CopyTo(INTabPage[] array, int index)
        {
            ((System.Collections.ICollection)this).CopyTo(array, index);
        }

        /// <summary>Returns an enumerator that iterates through <see cref="NTabPageCollection"/>.</summary>
        public System.Collections.Generic.IEnumerator<INTabPage> GetEnumerator()
        {
            return new Enumerator(tabs_);
        }

        /// <summary>Searches for a page in the <see cref="NTabPageCollection"/> and returns the zero-based index of the first occurrence.</summary>
        /// <param name="item"></param>
        /// <exception cref="ArgumentNullException"><para>*item* is *null*.</para></exception>
        public int IndexOf(INTabPage item)
        {
            // Only IndexOf rejects null. Through the non-generic IList, a value of another type
            // becomes null after the as-cast and also throws here.
            if (null == item)
            {
                throw new ArgumentNullException("item");
            }

            return tabs_.IndexOf(item);
        }

        /// <summary>Inserts a tab page into the <see cref="NTabPageCollection"/> at the specified index.</summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, INTabPage item)
        {
            tabs_.InsertPage(index, item);
        }

        /// <summary>Removes the first occurrence of the tab page from the *TabCollection*.</summary>
        /// <param name="item"></param>
        public bool Remove(INTabPage item)
        {
            return tabs_.RemovePage(item);
        }

        /// <summary>Removes the tab page at the specified index from the <see cref="NTabPageCollection"/>.</summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            tabs_.RemoveAt(index);
        }
        #endregion

        #region System.Collections.IList Interface
        bool System.Collections.IList.IsFixedSize
        {
            get { return false; }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get { return false; }
        }

        object System.Collections.IList.this[int index]
        {
            get { return this[index]; }
            // A value that is not an INTabPage is stored as a null page.
            set { this[index] = value as INTabPage; }
        }

        int System.Collections.IList.Add(object value)
        {
            Add(value as INTabPage);
            return Count;
        }

        bool System.Collections.IList.Contains(object value)
        {
            return Contains(value as INTabPage);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            return IndexOf(value as INTabPage);
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            Insert(index, value as INTabPage);
        }

        void System.Collections.IList.Remove(object value)
        {
            Remove(value as INTabPage);
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return null; }
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            if (null == array)
            {
                throw new ArgumentNullException();
            }

            // Both checks compare against the tab count. Copying starts at index and advances one
            // slot per tab.
            if (array.Length < tabs_.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (index + array.Length < tabs_.Count)
            {
                throw new ArgumentException();
            }

            int i = index;

            foreach (NWTabControl.Tab t in tabs_)
            {
                array.SetValue(t.Page as INTabPage, i++);
            }
        }
        #endregion

        #region System.Collections.IEnumerable Interface
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        bool System.Collections.Generic.ICollection<INTabPage>.IsReadOnly
        {
            get { return false; }
        }

        #region Implementation
        private NWTabControl.TabCollection tabs_;
        #endregion
    }
    #endregion

    /// <summary>
    /// NToolStrip
    /// 
    /// A tool strip that answers mouse activation with MA_ACTIVATE, so the click that activates the window is not discarded.
    /// </summary>
    public class NToolStrip : System.Windows.Forms.ToolStrip
    {
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            int WM_MOUSEACTIVATE = 0x21;
            int MA_ACTIVATE = 0x1;
            
            if (WM_MOUSEACTIVATE == m.Msg)
            {
                // Base handling still runs first. Only its result is replaced with MA_ACTIVATE, so
                // the activating click is not discarded.
                base.WndProc(ref m);
                m.Result = new IntPtr(MA_ACTIVATE);
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
