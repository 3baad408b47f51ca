/*
 * Implements a dockable page that can sit in a DockingFormContainer and be hosted as a tab by the
 * windowless tab control. Dock state, dock visibility and floating bounds are stored here but
 * written through the explicit IDockingPage members, and each raises its change notification only
 * when the value actually differs. The active flags arrive the same way through IEmbeddedPage. The
 * tab control drives the page through ITabPage: Attach parents it to the host's owner, Show makes
 * it visible and focuses a child unless the owning NTabControl uses a minimized style, and Detach
 * unparents it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using BraraTia.SoundFoundation.Windows.Forms.Windowless;
using static BraraTia.SoundFoundation.Windows.Forms.Windowless.NWTabControl;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    using DI = System.Drawing.Image;
    using DP = System.Drawing.Point;
    using DS = System.Drawing.Size;
    using DR = System.Drawing.Rectangle;

    public class DockingPage : UserControl, IDockingPage
    {
        #region 固有メンバ

        /// <summary>
        /// Container whose Pages list holds this page; the DockContainer setter keeps the field and
        /// that list in step.
        /// </summary>
        private DockingFormContainer    _dockContainer;
        private string                  _pageID = string.Empty;
        private string                  _text;
        private string                  _toolTipText = string.Empty;
        private Image                   _image;
        private DockingPageState        _dockState;
        private bool                    _dockVisible;
        /// <summary>
        /// Starts at the origin, 150 by 100. It is replaced only through FloatingBounds, which then
        /// calls OnFloatingBoundsChanged.
        /// </summary>
        private Rectangle               _floatingBounds = new Rectangle( 0, 0, 150, 100 );
        private bool                    _windowActive;
        private bool                    _active;
        /// <summary>
        /// Backing delegates for events that are exposed only through explicit interface members;
        /// the matching On methods invoke them.
        /// </summary>
        private EventHandler            _imageChanged;
        private EventHandler            _dockStateChanged;
        private EventHandler            _dockVisibleChanged;

        #endregion
        #region コンストラクタ

        public DockingPage(string pageID)
        {
            // A null id is stored as an empty string, so PageID never returns null.
            _pageID = pageID ?? string.Empty;
        }

        private DockingPage() : this(string.Empty)
        {
        }

        #endregion

        #region プロパティ

        public string PageID
        {
            get
            {
                return _pageID;
            }
        }

        /// <summary>
        /// Kept in its own field, not in Control.Text, so setting it neither changes the base text
        /// nor raises the base TextChanged. Null is stored as an empty string.
        /// </summary>
        public virtual string Text
        {
            get
            {
                return _text;
            }

            set
            {
                _text = value ?? string.Empty;
            }
        }

        public virtual Image Image
        {
            get
            {
                return _image;
            }

            set
            {
                // There is no equality check, so ImageChanged fires on every assignment, including
                // the same image again or null.
                _image = value;

                OnImageChanged( new EventArgs() );
            }
        }

        [DefaultValue( "" )]
        public string ToolTipText
        {
            get
            {
                return _toolTipText;
            }

            set
            {
                _toolTipText = value;
            }
        }

        /// <summary>
        /// Read-only here; it changes only through IEmbeddedPage.WindowActive, which also raises
        /// WindowActiveChanged.
        /// </summary>
        [ReadOnly( true )]
        [Browsable( false )]
        public bool WindowActive
        {
            get
            {
                return _windowActive;
            }
        }

        [ReadOnly( true )]
        [Browsable( false )]
        public bool Active
        {
            get
            {
                return _active;
            }
        }

        [ReadOnly( true )]
        [Browsable( false )]
        public DockingFormContainer DockContainer
        {
            get
            {
                return  _dockContainer;
            }

            set
            {
                // Moving to another container takes three steps in order: remove the page from the
                // old container's Pages, update the field, then add the page to the new list
                // unless it is already there. Because the field changes before Add, a call back
                // into this setter with the same container stops at this check. Assigning null
                // only removes the page.
                if( value != _dockContainer )
                {
                    if( _dockContainer != null )
                    {
                        _dockContainer.Pages.Remove( this );
                    }

                    _dockContainer  = value;

                    if( _dockContainer != null 
                    &&  !_dockContainer.Pages.Contains( this ) )
                    {
                        _dockContainer.Pages.Add( this );
                    }
                }
            }
        }

        protected DockingPageState DockState
        {
            get
            {
                return _dockState;
            }

            set
            {
                // Assigning the current state again returns here, so DockStateChanged reports only
                // real transitions.
                if( value == _dockState )
                {
                    return;
                }

                _dockState  = value;

                OnDockStateChanged( new EventArgs() );
            }
        }

        protected bool DockVisible
        {
            get
            {
                return _dockVisible;
            }

            set
            {
                if( value == _dockVisible )
                {
                    return;
                }

                _dockVisible    = value;

                OnDockVisibleChanged( new EventArgs() );
            }
        }

        protected Rectangle FloatingBounds
        {
            get
            {
                return _floatingBounds;
            }

            set
            {
                // Rectangle equality compares location and size, so a one-pixel move is enough to
                // reach OnFloatingBoundsChanged.
                if( value == _floatingBounds )
                {
                    return;
                }

                _floatingBounds = value;

                OnFloatingBoundsChanged( new EventArgs() );
            }
        }

        /// <summary>
        /// Returns true here. A derived page overrides it to refuse closing, and the container
        /// reads it through IDockingPage.Closable.
        /// </summary>
        protected virtual bool Closable
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region プロパティ （IDockingPage の実装）

        /// <summary>
        /// The explicit members forward to the protected properties, so the equality guards and
        /// events behave the same on both paths.
        /// </summary>
        DockingPageState IDockingPage.DockState
        {
            get
            {
                return DockState;
            }

            set
            {
                DockState   = value;
            }
        }

        bool IDockingPage.DockVisible
        {
            get
            {
                return DockVisible;
            }

            set
            {
                DockVisible = value;
            }
        }

        Rectangle IDockingPage.FloatingBounds
        {
            get
            {
                return FloatingBounds;
            }

            set
            {
                FloatingBounds  = value;
            }
        }

        bool IDockingPage.Closable
        {
            get
            {
                return Closable;
            }
        }

        /// <summary>
        /// Non-null only while the direct parent is an NTabControl; Show depends on it.
        /// </summary>
        [ReadOnly( true )]
        [Browsable( false )]
        private NTabControl OwnerTabControl
        {
            get
            {
                return Parent as NTabControl;
            }
        }

        #endregion

        #region プロパティ （IEmbeddedPage の実装）

        bool IEmbeddedPage.WindowActive
        {
            get
            {
                return WindowActive;
            }

            set
            {
                if( value == _windowActive )
                {
                    return;
                }

                // The field is updated before the event fires, so handlers read the new value from
                // WindowActive.
                _windowActive   = value;

                OnWindowActiveChanged( new EventArgs() );
            }
        }

        bool IEmbeddedPage.Active
        {
            get
            {
                return _active;
            }

            set
            {
                if( value == _active )
                {
                    return;
                }

                _active = value;

                OnActiveChanged( new EventArgs() );
            }
        }

        #endregion

        #region プロパティ （NWTabControl.ITabPage の実装）

        /// <summary>
        /// True for any parent at all, not only a tab control; Detach is what makes it false.
        /// </summary>
        bool ITabPage.Attached
        {
            get
            {
                return Parent != null;
            }
        }

        #endregion

        #region イベント

        public event EventHandler WindowActiveChanged;
        public event EventHandler ActiveChanged;

        #endregion

        #region イベント （IDockingPage の実装）

        event EventHandler IDockingPage.DockStateChanged
        {
            add
            {
                _dockStateChanged += value;
            }

            remove
            {
                _dockStateChanged -= value;
            }
        }

        event EventHandler IDockingPage.DockVisibleChanged
        {
            add
            {
                _dockVisibleChanged += value;
            }

            remove
            {
                _dockVisibleChanged -= value;
            }
        }

        #endregion

        #region イベント （NWTabControl.ITabPage の実装）

        event EventHandler ITabPage.ImageChanged
        {
            add
            {
                _imageChanged += value;
            }

            remove
            {
                _imageChanged -= value;
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// Raises the public event. The other On methods raise delegates reachable only through
        /// interface subscriptions.
        /// </summary>
        protected virtual void OnWindowActiveChanged( EventArgs e )
        {
            if( WindowActiveChanged != null )
            {
                WindowActiveChanged( this, e );
            }
        }

        protected virtual void OnActiveChanged( EventArgs e )
        {
            if( ActiveChanged != null )
            {
                ActiveChanged( this, e );
            }
        }

        protected virtual void OnImageChanged( EventArgs e )
        {
            if( _imageChanged != null )
            {
                _imageChanged( this, e );
            }
        }

        protected virtual void OnDockStateChanged( EventArgs e )
        {
            if( _dockStateChanged != null )
            {
                _dockStateChanged( this, new EventArgs() );
            }
        }

        protected virtual void OnDockVisibleChanged( EventArgs e )
        {
            if( _dockVisibleChanged != null )
            {
                _dockVisibleChanged( this, new EventArgs() );
            }
        }

        /// <summary>
        /// このページを floating に移行した時の bounds 保存用に呼ばれます。
        /// サイズ、位置が変わった時に呼ばれるので、ユーザーが意図的にサイズ、位置の変更を実施しないと呼ばれません。
        /// </summary>
        protected virtual void OnFloatingBoundsChanged( EventArgs e )
        {
        }

        /// <summary>
        /// The default accepts every DockingPageState. Override it to limit which states the
        /// container may put this page in.
        /// </summary>
        protected virtual bool IsEnableDockingState( DockingPageState state )
        {
            return true;
        }

        bool IDockingPage.IsEnableDockingState( DockingPageState state )
        {
            return IsEnableDockingState( state );
        }

        #endregion

        #region メソッド （ITabPage の実装）

        void ITabPage.Attach( NWControlHost Host )
        {
            Attach( Host );
        }

        void ITabPage.Detach()
        {
            Detach();
        }

        void ITabPage.Select()
        {
            // Focuses the first child, in Controls order, whose CanFocus is true. If no child can
            // take focus, nothing is focused.
            foreach( Control value in Controls )
            {
                if( value.CanFocus )
                {
                    value.Focus();
                    break;
                }
            }
        }

        void ITabPage.Show()
        {
            // Styles whose values lie from MinimizedTopTab to MinimizedRightTab inclusive count as
            // minimized, and the page then stays hidden. It also stays hidden when the parent is
            // not an NTabControl.
            if( OwnerTabControl != null 
            && ( OwnerTabControl.TabControlStyle < NTabControlStyle.MinimizedTopTab 
            || OwnerTabControl.TabControlStyle > NTabControlStyle.MinimizedRightTab ) )
            {
                base.Show();
                ((ITabPage)this).Select();
            }
        }

        private void Attach( NWControlHost Host )
        {
            // A page that already has a parent keeps it, so attaching it to a second host changes
            // nothing.
            if( base.Parent == null )
            {
                base.Parent = Host.Owner;
            }
        }

        private void Detach()
        {
            // Clearing Parent makes ITabPage.Attached false and OwnerTabControl null.
            base.Parent = null;
        }

        /// <summary>
        /// Forwarded straight to the control, so the tab control sizes and places the page itself.
        /// </summary>
        Rectangle ITabPage.Bounds
        {
            get
            {
                return base.Bounds;
            }

            set
            {
                base.Bounds = value;
            }
        }

        bool ITabPage.Visible
        {
            get
            {
                return base.Visible;
            }
        }

        /// <summary>
        /// Subscribes to Control.TextChanged, which follows the base text rather than the Text
        /// property declared in this class.
        /// </summary>
        event EventHandler ITabPage.TextChanged
        {
            add
            {
                base.TextChanged += value;
            }
            remove
            {
                base.TextChanged -= value;
            }
        }

        void ITabPage.Hide()
        {
            // Calls Control.Hide with no style check, unlike Show.
            Hide();
        }

        #endregion
    }
}
