/*
 * Manages the tabs of a windowless tab control: a page-keyed tab collection, plus the Core logic
 * that turns its collection events into closing, removal, swap and selection events. Removing a
 * tab goes through TabCollection.RemoveItem, which raises a cancelable Removing event and then a
 * Removed event. Core's handlers taking those arguments first raise Closing and suspend event
 * raising, then detach the page, choose a replacement selection and resume. While events are
 * suspended, selection requests are only recorded in _lockedSelectedTab and _flag. The outermost
 * resume then makes the one real switch and raises its Deselecting, Selecting, Deselected,
 * Selected and change events. The Tab wrapper holds a page and a selected flag, and the argument,
 * layout, template and Win32 classes support these parts.
 */
namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.ComponentModel;

    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    using BraraTia.SoundFoundation.Windows.Forms;

    public partial class NWTabControl : NWControlRoot
    {
        //*********************************************************************
        // 基礎
        //*********************************************************************
        #region Core Class
        public partial class Core
        {
            #region CoreCancelProcess

            /// <summary>
            /// Lets OnClosing subscribers veto a tab removal before it happens, and copies their
            /// Cancel back into the collection's argument so RemoveItem stops. When the removal
            /// goes ahead it suspends event raising. Within this code, that suspension is balanced
            /// by the _ResumeRaiseEvent call in CoreCompleteProcess, so the two must run as a pair
            /// for every removal that is not canceled.
            /// </summary>
            private void CoreCancelProcess( object s, CoreCancelEventArgs eventArgs )
            {
                NWTabControlCancelEventArgs args = new NWTabControlCancelEventArgs( eventArgs.Tab, eventArgs.TabIndex, Action.Closing, _currentAction );
                OnClosing( args );
                eventArgs.Cancel = args.Cancel;

                if ( eventArgs.Cancel )
                {
                    return;
                }

                // From here until CoreCompleteProcess resumes, selection changes made during the
                // removal are only recorded. Listeners therefore see at most one selection switch,
                // after the tab is gone.
                SuspendRaiseEvent();

                if ( _tabPages.Count == 1 )
                {
                    // With _raiseEventLockCount above zero this only records null as the pending selection, so
                    // closing the last tab leaves nothing selected once events resume. _tabPages.Count
                    // still includes the closing tab here, so 1 means it is the last one.
                    _SelectedTab( null, true );
                }
            }
            #endregion

            #region CoreCompleteProcess

            /// <summary>
            /// Finishes a removal once the tab has left the collection. The page is detached, a
            /// replacement is recorded if the removed tab was selected, and Removed is raised. The
            /// resume then applies the pending selection before Closed is raised, so Closed
            /// listeners already see the new selection.
            /// </summary>
            private void CoreCompleteProcess( object s, CoreEventArgs eventArgs )
            {
                eventArgs.Tab.Page.Detach();
                int setIndex = -1;

                // 選択中のページだった場合は選択解除し、別のページを選択
                if ( eventArgs.Tab == _selectedTab )
                {
                    eventArgs.Tab.Selected = false;
                    // Events are still suspended here, so this only records the replacement in _lockedSelectedTab.
                    // The switch and its events happen in _ResumeRaiseEvent below.
                    SelectAlternativeTab( eventArgs.Tab, eventArgs.TabIndex );
                    // The removed tab's old position is passed on because _tabPages no longer
                    // holds the tab. _SelectedTab uses it in place of SelectedIndex as the old
                    // index reported in Deselected and compared for SelectedIndexChanged.
                    setIndex = eventArgs.TabIndex;
                }

                // 必要なイベント通知を開始
                OnRemoved( new NWTabControlEventArgs( eventArgs.Tab, eventArgs.TabIndex, Action.Removed, _currentAction ) );

                // 開始した分終了
                _ResumeRaiseEvent( setIndex, true );

                OnClosed( new NWTabControlEventArgs( eventArgs.Tab, eventArgs.TabIndex, Action.Closed, _currentAction ) );
            }

            #endregion

            #region CoreSwapProcess

            /// <summary>
            /// Relays a collection swap as OnSwapped. As SwapPage builds them, the indexes in the
            /// arguments are each tab's position after the swap.
            /// </summary>
            private void CoreSwapProcess( object s, CoreSwapEventArgs eventArgs )
            {
                OnSwapped( new NWTabControlSwapEventArgs( eventArgs.Tab, eventArgs.TabIndex, eventArgs.Tab2, eventArgs.Tab2Index, _currentAction ) );
            }

            #endregion
            //*******************************************************************
            // イベント抑制
            //*******************************************************************
            #region _SuspendRaiseEvent ( 仕様上、構造的にイベントを一時的に抑制 )
            /// <summary>
            /// イベントの発行を一時的に抑制する
            /// </summary>
            protected internal void SuspendRaiseEvent()
            {
                // Suspensions nest, and only the outermost resume applies the pending selection.
                // _lockedSelectedTab starts as the current selection, so it stays put unless a new one is requested
                // in between.
                _raiseEventLockCount++;
                _lockedSelectedTab = _selectedTab;
            }
            #endregion

            #region _ResumeRaiseEvent ( 仕様上、構造的にイベントを一時的に抑制を解除 )

            /// <summary>
            /// Resumes with no removed index, so any switch takes its old index from SelectedIndex.
            /// With raiseTabEvent false, the pending selection is applied and its page shown, but
            /// none of the selection events are raised.
            /// </summary>
            protected internal void ResumeRaiseEvent( bool raiseTabEvent )
            {
                _ResumeRaiseEvent( -1, raiseTabEvent );
            }

            /// <summary>
            /// Decrements the suspension count and, only once it reaches zero, applies the
            /// selection recorded while events were suspended.
            /// </summary>
            private void _ResumeRaiseEvent( int setIndex, bool raiseTabEvent )
            {
                // A resume with _raiseEventLockCount already at zero does not go below zero and still applies any
                // pending selection.
                if ( _raiseEventLockCount > 0 )
                {
                    _raiseEventLockCount--;

                    if ( _raiseEventLockCount > 0 )
                    {
                        return;
                    }
                }

                // _flag is true only if _SelectedTab recorded a request during the suspension.
                // Without such a request, the selection and page visibility stay as they are.
                if ( !_flag )
                {
                    return;
                }

                // The count is zero here, so this call switches the selection and raises events. setIndex
                // is the removed tab's index when called from CoreCompleteProcess, otherwise -1.
                _SelectedTab( _lockedSelectedTab, setIndex, raiseTabEvent );

                // _lockedSelectedTab's page is shown even when the call above returned early because it
                // already was _selectedTab, or when a cancel set it back to _selectedTab.
                if ( _lockedSelectedTab != null )
                {
                    _lockedSelectedTab.Page.Show();
                }
            }
            #endregion

            /// <summary>
            /// Moves one tab to the right, wrapping from the last tab to the first. With one tab or
            /// none there is nothing to move to. Example with three tabs and SelectedIndex 2:
            /// newIndex 3 reaches the count and wraps to 0. The switch itself goes through the
            /// SelectedTab property.
            /// </summary>
            public void SelectNextTab()
            {
                if ( _tabPages.Count <= 1 )
                {
                    return;
                }

                int newIndex = SelectedIndex + 1;
                if ( newIndex >= TabPages.Count )
                {
                    newIndex = 0;
                }

                SelectedTab = _tabPages[newIndex];
            }

            /// <summary>
            /// Mirror of SelectNextTab. With three tabs and SelectedIndex 0, newIndex -1 wraps to
            /// 2.
            /// </summary>
            public void SelectPrevTab()
            {
                if ( _tabPages.Count <= 1 )
                {
                    return;
                }

                int newIndex = SelectedIndex - 1;
                if ( newIndex < 0 )
                {
                    newIndex = _tabPages.Count - 1;
                }

                SelectedTab = _tabPages[newIndex];
            }

            /// <summary>
            /// 選択中のページを閉じる
            /// </summary>
            public void CloseSelectedTab()
            {
                if ( _tabPages.Count == 0 )
                {
                    return;
                }
                // RemoveAt goes through RemoveItem, so Removing listeners can still cancel the
                // close, and an accepted close runs the usual Closing, Removed and Closed
                // sequence.
                _tabPages.RemoveAt( SelectedIndex );
            }

            /// <summary>
            /// Shorthand with no known old index, so a real switch reports SelectedIndex as the old
            /// position.
            /// </summary>
            private bool _SelectedTab( Tab newTab, bool raiseTabEvent )
            {
                bool result = _SelectedTab( newTab, -1, raiseTabEvent );
                return result;
            }

            /// <summary>
            /// Makes a selection switch, or only records it while events are suspended. It returns
            /// true when the request is recorded, when newTab is already selected, or after a
            /// switch. It returns false when a Deselecting or Selecting listener cancels. With
            /// raiseTabEvent false the pages still switch, but no selection events are raised.
            /// </summary>
            private bool _SelectedTab( Tab newTab, int oldTabIndex, bool raiseTabEvent )
            {
                if ( _raiseEventLockCount > 0 )
                {
                    // イベント抑制中は選択予定のタブを記憶しておく
                    _flag = true;
                    _lockedSelectedTab = newTab;
                    return true;
                }

                // The pending request is consumed here, so a later resume with nothing new
                // recorded returns before switching again.
                _flag = false;

                if ( _selectedTab == newTab )
                {
                    return true;
                }

                Tab oldTab = _selectedTab;
                // A caller that knows the old position passes it in oldTabIndex.
                // CoreCompleteProcess does this for a tab that is already out of the collection.
                int oldIndex = ( oldTabIndex == -1 ) ? SelectedIndex : oldTabIndex;

                // The cancelable events run before anything changes. On cancel, _lockedSelectedTab is reset to _selectedTab so
                // a later resume keeps the current tab.
                if ( raiseTabEvent && !_SelectedTab( oldTab, newTab ) )
                {
                    _lockedSelectedTab = _selectedTab;
                    return false;
                }

                // Pages change only after the cancelable events have passed, and the after-events
                // follow, so Deselected and Selected listeners see the new state.
                SelectedTabPage( newTab );

                if ( raiseTabEvent )
                {
                    _OnSelectedTab( oldTab, oldIndex, newTab );
                }

                return true;
            }

            /// <summary>
            /// 削除された選択中のタブの代わりに選択するタブを決める
            /// </summary>
            private void SelectAlternativeTab( Tab removedTab, int removedIndex )
            {
                // Called only from CoreCompleteProcess after the removed tab has left _tabPages.
                // Count already excludes the removed tab, and the tab that followed it now sits at
                // removedIndex. With tabs A, B, C and B removed from index 1, Count is 2 and
                // _tabPages[1] is C. With C removed from index 2, Count 2 is not above 2, so the
                // new last tab, B, is chosen. An empty collection records nothing, which leaves
                // the null pending choice from CoreCancelProcess.
                if ( _tabPages.Count == 0 )
                {
                    return;
                }

                // A removedIndex of -1 means no position is known, so the first tab is taken, as
                // it also is when only one tab remains.
                if ( _tabPages.Count == 1 || removedIndex == -1 )
                {
                    _SelectedTab( _tabPages[0], true );
                    return;
                }

                if ( _tabPages.Count > removedIndex )
                {
                    _SelectedTab( _tabPages[removedIndex], true );
                }
                else
                {
                    _SelectedTab( _tabPages[_tabPages.Count - 1], true );
                }
            }

            /// <summary>
            /// 旧ページを隠し、新ページを表示する
            /// </summary>
            private void SelectedTabPage( Tab newTab )
            {
                // Switches the Selected flags and page visibility with no events or checks. The
                // new page is shown before the old one is hidden. When newTab is null, only the
                // old tab's Selected flag is cleared and its page keeps its visibility; on the
                // close path, RemoveItem has already hidden that page.
                Tab oldTab = _selectedTab;

                if ( _selectedTab != null )
                {
                    _selectedTab.Selected = false;
                }

                _selectedTab = newTab;

                if ( _selectedTab == null )
                {
                    return;
                }

                _selectedTab.Selected = true;
                _selectedTab.Page.Show();

                if ( oldTab != null )
                {
                    oldTab.Page.Hide();
                }
            }

            /// <summary>
            /// Raises the cancelable events before a switch and returns false at the first veto.
            /// Indexes come from _tabPages, so a tab no longer in the collection is reported as -1.
            /// Deselecting is raised even when oldTab is null.
            /// </summary>
            private bool _SelectedTab( Tab oldTab, Tab newTab )
            {
                int oldIndex = ( oldTab == null ) ? -1 : _tabPages.IndexOf( oldTab );
                int newIndex = ( newTab == null ) ? -1 : _tabPages.IndexOf( newTab );

                // 選択解除前通知
                NWTabControlCancelEventArgs deselArgs = new NWTabControlCancelEventArgs( oldTab, oldIndex, Action.Deselecting, _currentAction );
                OnDeselecting( deselArgs );
                if ( deselArgs.Cancel )
                {
                    return false;
                }

                // 選択前通知
                if ( newTab != null )
                {
                    NWTabControlCancelEventArgs selArgs = new NWTabControlCancelEventArgs( newTab, newIndex, Action.Selecting, _currentAction );
                    OnSelecting( selArgs );
                    // A Selecting cancel counts only when there are two or more tabs. With a
                    // single tab the switch goes ahead regardless.
                    if ( selArgs.Cancel && _tabPages.Count > 1 )
                    {
                        return false;
                    }
                }

                // SelectedTabChanging cannot cancel, and it reuses Action.Selecting.
                OnSelectedTabChanging( new NWTabControlEventArgs( newTab, newIndex, Action.Selecting, _currentAction ) );
                return true;
            }

            /// <summary>
            /// Raises the after-switch events in this order: Deselected, Selected,
            /// SelectedTabChanged, SelectedIndexChanged. It always returns true. Closing B at index
            /// 1 of A, B, C selects C, which is now also at index 1, so SelectedTabChanged fires
            /// but SelectedIndexChanged does not.
            /// </summary>
            private bool _OnSelectedTab( Tab oldTab, int oldIndex, Tab newTab )
            {
                int newIndex = ( newTab != null ) ? _tabPages.IndexOf( newTab ) : -1;

                OnDeselected( new NWTabControlEventArgs( oldTab, oldIndex, Action.Deselected, _currentAction ) );

                if ( newTab != null )
                {
                    OnSelected( new NWTabControlEventArgs( newTab, newIndex, Action.Selected, _currentAction ) );
                }

                // ページ切り替え通知
                OnSelectedTabChanged( new EventArgs() );

                if ( oldIndex != newIndex )
                {
                    OnSelectedIndexChanged( new EventArgs() );
                }

                return true;
            }
        }
        #endregion

        //*********************************************************************
        // タブページ情報
        //*********************************************************************
        #region _TabPage
        public class Tab
        {
            /// <summary>タブページ</summary>
            private ITabPage page;
            /// <summary>選択中か</summary>
            private bool selected;

            /// <summary>
            /// Backing delegates for the public PageChanged and SelectedChanged events, whose
            /// accessors lock the Tab instance through MethodImplOptions.Synchronized.
            /// </summary>
            event EventHandler pageChanged;
            event EventHandler selectedChanged;

            /// <summary>
            /// Rejects a null page with a plain Exception, so every Tab starts out with a page.
            /// </summary>
            public Tab( ITabPage page )
            {
                if ( page == null )
                {
                    throw new Exception();
                }
                this.page = page;
            }

            public ITabPage Page
            {
                get
                {
                    return page;
                }
                set
                {
                    // PageChanged is raised only when a different page is assigned.
                    if ( value == page )
                    {
                        return;
                    }
                    page = value;
                    OnPageChanged( new EventArgs() );
                }
            }

            /// <summary>
            /// Text, ToolTipText and Image read the current page on every call, so they follow
            /// changes made on the page itself.
            /// </summary>
            public string Text
            {
                get
                {
                    return page.Text;
                }
            }

            public string ToolTipText
            {
                get
                {
                    return page.ToolTipText;
                }
            }

            public Image Image
            {
                get
                {
                    return page.Image;
                }
            }

            public bool Selected
            {
                get
                {
                    return selected;
                }
                set
                {
                    // Core sets this flag while switching, and SelectedChanged fires only on an
                    // actual change, so setting the same value twice raises nothing.
                    if ( value == selected )
                    {
                        return;
                    }
                    selected = value;
                    OnSelectedChanged( new EventArgs() );
                }
            }

            public event EventHandler PageChanged
            {
                [MethodImpl( MethodImplOptions.Synchronized )]
                add
                {
                    pageChanged += value;
                }
                [MethodImpl( MethodImplOptions.Synchronized )]
                remove
                {
                    pageChanged -= value;
                }
            }

            public event EventHandler SelectedChanged
            {
                [MethodImpl( MethodImplOptions.Synchronized )]
                add
                {
                    selectedChanged += value;
                }
                [MethodImpl( MethodImplOptions.Synchronized )]
                remove
                {
                    selectedChanged -= value;
                }
            }

            protected virtual void OnPageChanged( EventArgs e )
            {
                if ( pageChanged != null )
                {
                    pageChanged( this, e );
                }
            }

            protected virtual void OnSelectedChanged( EventArgs e )
            {
                if ( selectedChanged != null )
                {
                    selectedChanged( this, e );
                }
            }
        }
        #endregion

        //*********************************************************************
        // コレクション操作イベント情報
        //*********************************************************************
        #region CoreEventArgs
        public class CoreEventArgs : EventArgs
        {
            /// <summary>処理が行われたタブ</summary>
            private Tab tab;
            /// <summary>処理が行われた要素番号</summary>
            private int tabIndex = -1;

            /// <summary>
            /// Carries the tab and the index it had when the collection event was raised. For
            /// ItemRemoved, that index is where the tab used to be.
            /// </summary>
            public CoreEventArgs( Tab tab, int tabIndex )
            {
                this.tabIndex = tabIndex;
                this.tab = tab;
            }

            public int TabIndex
            {
                get
                {
                    return tabIndex;
                }
            }

            public Tab Tab
            {
                get
                {
                    return tab;
                }
            }
        }

        public class CoreCancelEventArgs : CancelEventArgs
        {
            /// <summary>処理が行われるタブ</summary>
            private Tab tab;
            /// <summary>処理が行われる要素番号</summary>
            private int tabIndex = -1;

            /// <summary>
            /// Cancelable form used for ItemRemoving. Setting Cancel makes RemoveItem return with
            /// the tab still in place.
            /// </summary>
            public CoreCancelEventArgs( Tab tab, int tabIndex )
            {
                this.tabIndex = tabIndex;
                this.tab = tab;
            }

            public int TabIndex
            {
                get
                {
                    return tabIndex;
                }
            }

            public Tab Tab
            {
                get
                {
                    return tab;
                }
            }
        }

        #endregion
        /// <summary>
        /// Pairs each tab with its index after a swap. Swapping positions 0 and 2 gives Tab as the
        /// former item 0 with TabIndex 2, and Tab2 as the former item 2 with Tab2Index 0.
        /// </summary>
        public class CoreSwapEventArgs : CoreEventArgs
        {
            /// <summary>処理が行われたタブ</summary>
            private Tab tab2;
            /// <summary>処理が行われた要素番号</summary>
            private int tab2Index = -1;

            public CoreSwapEventArgs( Tab tab1, int tab1Index, Tab tab2, int tab2Index )
                : base( tab1, tab1Index )
            {
                this.tab2Index = tab2Index;
                this.tab2 = tab2;
            }

            public int Tab2Index
            {
                get
                {
                    return tab2Index;
                }
            }

            public Tab Tab2
            {
                get
                {
                    return tab2;
                }
            }
        }
        //*********************************************************************
        // タブコレクション情報
        //*********************************************************************
        #region TabCollection ( ページ一覧 )
        public class TabCollection : Collection<Tab>
        {
            #region single_to_multi くそわかりにくい
            /// <summary>
            /// Maps each page to its Tab for lookups by page, and InsertItem and RemoveItem keep it
            /// in step with the list. Dictionary keys are unique, so a page can be held only once.
            /// </summary>
            private Dictionary<ITabPage, Tab> mapIndexer = new Dictionary<ITabPage, Tab>();
            #endregion

            event EventHandler containItemsCleared;
            event CoreEventHandler containItemInserted;
            event CoreCancelEventHandler containItemRemoving;
            event CoreEventHandler containItemRemoved;

            event CoreSwapEventHandler containItemSwapped;

            #region containItemsCleared
            public event EventHandler ItemsCleared
            {
                [MethodImpl( MethodImplOptions.Synchronized )]
                add
                {
                    containItemsCleared += value;
                }
                [MethodImpl( MethodImplOptions.Synchronized )]
                remove
                {
                    containItemsCleared -= value;
                }
            }
            #endregion

            #region containItemInserted
            public event CoreEventHandler ItemInserted
            {
                [MethodImpl( MethodImplOptions.Synchronized )]
                add
                {
                    containItemInserted += value;
                }
                [MethodImpl( MethodImplOptions.Synchronized )]
                remove
                {
                    containItemInserted -= value;
                }
            }
            #endregion

            #region containItemRemoving
            public event CoreCancelEventHandler ItemRemoving
            {
                [MethodImpl( MethodImplOptions.Synchronized )]
                add
                {
                    containItemRemoving += value;
                }
                [MethodImpl( MethodImplOptions.Synchronized )]
                remove
                {
                    containItemRemoving -= value;
                }
            }
            #endregion

            #region containItemRemoved
            public event CoreEventHandler ItemRemoved
            {
                [MethodImpl( MethodImplOptions.Synchronized )]
                add
                {
                    containItemRemoved += value;
                }
                [MethodImpl( MethodImplOptions.Synchronized )]
                remove
                {
                    containItemRemoved -= value;
                }
            }
            #endregion

            #region containItemSwapped
            public event CoreSwapEventHandler ItemSwapped
            {
                [MethodImpl( MethodImplOptions.Synchronized )]
                add
                {
                    containItemSwapped += value;
                }
                [MethodImpl( MethodImplOptions.Synchronized )]
                remove
                {
                    containItemSwapped -= value;
                }
            }
            #endregion

            /// <summary>
            /// A null page makes Dictionary.ContainsKey throw ArgumentNullException.
            /// </summary>
            public bool Contains( ITabPage page )
            {
                return mapIndexer.ContainsKey( page );
            }

            /// <summary>
            /// Finds the tab through the map, then its position by a linear search of the list.
            /// Returns -1 when the page is absent.
            /// </summary>
            public int IndexOf( ITabPage page )
            {
                if (!Contains(page))
                {
                    return -1;
                }
                return base.IndexOf( mapIndexer[page] );
             }

            /// <summary>
            /// ページとしてコレクションに追加
            /// </summary>
            /// <param name="page"></param>
            public void AddPage( ITabPage page )
            {
                if ( page == null )
                {
                    throw new ArgumentNullException( "item" );
                }

                // Add goes through InsertItem at the end, so the new page is hidden and
                // ItemInserted fires.
                Add( new Tab( page ) );
            }

            /// <summary>
            /// ページとしてコレクションに挿入
            /// </summary>
            /// <param name="index"></param>
            /// <param name="page"></param>
            public void InsertPage( int index, ITabPage page )
            {
                if ( index < 0 )
                {
                    throw new ArgumentOutOfRangeException( "index" );
                }
                // An index equal to Count is allowed and appends the page.
                if ( Count < index )
                {
                    throw new ArgumentOutOfRangeException( "index" );
                }
                if ( page == null )
                {
                    throw new ArgumentNullException( "item" );
                }

                Insert( index, new Tab( page ) );
            }


            /// <summary>
            /// ページを削除する
            /// </summary>
            public bool RemovePage( ITabPage page )
            {
                if ( !Contains( page ) )
                {
                    return false;
                }

                // Collection.Remove returns true once it finds the tab, so true here does not show
                // whether a Removing listener let the removal go ahead.
                return Remove( this[page] );
            }

            /// <summary>
            /// ページの交換
            /// </summary>
            /// <param name="index1"></param>
            /// <param name="index2"></param>
            public void SwapPage( int index1, int index2 )
            {
                Tab tab1, tab2;

                if ( index1 < 0 )
                {
                    throw new ArgumentOutOfRangeException( "index1" );
                }
                if ( index2 < 0 )
                {
                    throw new ArgumentOutOfRangeException( "index2" );
                }
                if ( Count <= index1 )
                {
                    throw new ArgumentOutOfRangeException( "index1" );
                }
                if ( Count <= index2 )
                {
                    throw new ArgumentOutOfRangeException( "index2" );
                }

                tab1 = Items[index1];
                tab2 = Items[index2];

                // This class does not override SetItem, so a swap raises no Removing or Inserted
                // events. mapIndexer stays correct because the same tabs remain in the collection.
                // Equal indexes still raise ItemSwapped.
                SetItem( index1, tab2 );
                SetItem( index2, tab1 );

                if ( containItemSwapped != null )
                {
                    containItemSwapped( this, new CoreSwapEventArgs( tab1, index2, tab2, index1 ) );
                }
            }

            /// <summary>
            /// 一つのページを任意の位置へ移動
            /// </summary>
            /// <param name="from"></param>
            /// <param name="to"></param>
            public void MovePage( int from, int to )
            {
                int curIndex;

                if ( from < 0 )
                {
                    throw new ArgumentOutOfRangeException( "from" );
                }
                if ( to < 0 )
                {
                    throw new ArgumentOutOfRangeException( "to" );
                }
                if ( Count <= from )
                {
                    throw new ArgumentOutOfRangeException( "from" );
                }
                if ( Count <= to )
                {
                    throw new ArgumentOutOfRangeException( "to" );
                }

                // Moves the tab by adjacent swaps, so every step raises ItemSwapped. Moving from 0
                // to 3 swaps (0,1), (1,2) and (2,3). When from equals to, nothing happens.
                curIndex = from;

                // 隣同士を交換しながら目的の位置まで移動
                while ( curIndex != to )
                {
                    int nextIndex = ( curIndex < to ) ? curIndex + 1 : curIndex - 1;
                    SwapPage( curIndex, nextIndex );
                    curIndex = nextIndex;
                }
            }

            /// <summary>
            /// コレクションの要素をクリアする
            /// </summary>
            protected override void ClearItems()
            {
                // Removing one at a time routes every tab through RemoveItem, so each gets
                // Removing and Removed before ItemsCleared. A tab whose removal is canceled stays.
                int index = 0;
                while ( Count > index )
                {
                    int count = Count;
                    RemoveItem( index );
                    // An unchanged count means the removal was canceled, and only then does index
                    // move past the kept tab. With A, B, C and B's removal canceled: A goes, B
                    // stays at index 0 so index becomes 1, then C goes, leaving B.
                    if ( Count == count )
                    {
                        index++;
                    }
                }

                // base.ClearItems runs only when no tab was kept, and ItemsCleared is raised in
                // either case.
                if ( Count == 0 )
                {
                    base.ClearItems();
                }

                if ( containItemsCleared != null )
                {
                    containItemsCleared( this, new EventArgs() );
                }
            }

            /// <summary>
            /// コレクションに要素を挿入する
            /// </summary>
            protected override void InsertItem( int index, Tab item )
            {
                if ( item == null )
                {
                    throw new ArgumentNullException();
                }

                base.InsertItem( index, item );
                // The page is registered after the list insert. A page already in the map makes
                // Dictionary.Add throw ArgumentException.
                mapIndexer.Add( item.Page, item );
                // New pages start hidden, and a page is shown only when its tab is selected.
                item.Page.Hide();

                if ( containItemInserted != null )
                {
                    containItemInserted( this, new CoreEventArgs( item, index ) );
                }
            }

            /// <summary>
            /// コレクションから要素を除去する
            /// </summary>
            protected override void RemoveItem( int index )
            {
                Tab tab = Items[index];

                // Removing is raised only when a handler is attached, so with no handlers nothing
                // can cancel the removal.
                if ( containItemRemoving != null )
                {
                    CoreCancelEventArgs args = new CoreCancelEventArgs( tab, index );
                    containItemRemoving( this, args );

                    if ( args.Cancel )
                    {
                        return;
                    }
                }

                // The page is hidden and unmapped before the tab leaves the list, so Removed
                // handlers see the collection without it. The index they receive is the tab's
                // former position.
                tab.Page.Hide();
                mapIndexer.Remove( tab.Page );
                base.RemoveItem( index );

                if ( containItemRemoved != null )
                {
                    containItemRemoved( this, new CoreEventArgs( tab, index ) );
                }
            }

            #region single_to_multi くそわかりにくい
            /// <summary>
            /// 指定したキーを持つタブを取得
            /// </summary>
            public Tab this[ITabPage page]
            {
                get
                {
                    // Returns null rather than throwing when the page is absent.
                    if ( !Contains( page ) )
                    {
                        return null;
                    }
                    return mapIndexer[page];
                }
            }
            #endregion
        }

        #endregion

        //*********************************************************************
        // インターフェイス情報
        //*********************************************************************
        #region Win32API
        /// <summary>
        /// Window API呼び出しクラス
        /// </summary>
        internal sealed class Win32API
        {
            /// <summary>
            /// フォーカスしてるオブジェクトを返す
            /// </summary>
            /// <returns></returns>
            [DllImport("user32.dll", EntryPoint = "GetFocus", CharSet = CharSet.Auto, SetLastError = true)]
            public static extern IntPtr GetFocus();
        }
        #endregion

#region TabLayoutData
        /// <summary>
        /// TabPage領域の描画位置を定義テンプレート
        /// </summary>
        public class TabLayoutData
        {
            //*******************************************************************
            // フィールド
            //*******************************************************************
            /// <summary>TabPageの幅を定義</summary>
            private Size itemSize = new Size( 59, 20 );
            /// <summary>TabPageの幅の最大値を定義</summary>
            private int itemMaxWidth = 100;

            //*******************************************************************
            // プロパティ
            //*******************************************************************

            /// <summary>TabPage領域の幅を定義</summary>
            public System.Drawing.Size ItemSize
            {
                get
                {
                    return itemSize;
                }
                set
                {
                    // Only a negative width or height is rejected; zero is accepted.
                    if ( value.Width < 0 || value.Height < 0 )
                    {
                        throw new ArgumentOutOfRangeException( "value" );
                    }
                    itemSize = value;
                }
            }

            /// <summary>
            /// TabPage領域の幅の最大値を定義
            /// </summary>
            public int ItemMaxWidth
            {
                get
                {
                    return itemMaxWidth;
                }
                set
                {
                    // Zero is accepted; only negative values throw.
                    if ( value < 0 )
                    {
                        throw new ArgumentOutOfRangeException( "value" );
                    }
                    itemMaxWidth = value;
                }
            }
        }
#endregion

        //*********************************************************************
        // コントロールテンプレート情報
        //*********************************************************************
        #region NWTabControlTemplate
        public partial class NWTabControlTemplate : NWControlTemplate
        {
            /// <summary>
            /// The constructor is protected, so templates can only be created through derived
            /// classes, which pass their control to the base template.
            /// </summary>
            protected NWTabControlTemplate(NWControl control)
                : base(control)
            {
            }
        }
        #endregion
    }
}
