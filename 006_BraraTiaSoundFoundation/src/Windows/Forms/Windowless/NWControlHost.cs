using System;
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    /// <summary>
    /// Hosts a tree of windowless controls on a real Control (the Owner): ApplyStyle builds the
    /// root through the style's host template, and the owner's mouse input is passed to the root.
    /// The owner paints (it draws Root into its own buffer when Root raises Invalidated).
    /// </summary>
    public class NWControlHost
    {
        private Control _owner;
        private NWControlStyle _style = new NWControlStyle();
        private NWControlRoot _root;

        public NWControlHost(Control owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            _owner = owner;
            _owner.MouseEnter += delegate { if (Root != null) Root.PerformMouseEnter(); };
            _owner.MouseLeave += delegate { if (Root != null) Root.PerformMouseLeave(); };
            _owner.MouseMove += delegate(object s, MouseEventArgs e) { if (Root != null) Root.PerformMouseMove(e); };
            _owner.MouseDown += delegate(object s, MouseEventArgs e) { if (Root != null) Root.PerformMouseDown(e); };
            _owner.MouseUp += delegate(object s, MouseEventArgs e) { if (Root != null) Root.PerformMouseUp(e); };
            _owner.MouseDoubleClick += delegate(object s, MouseEventArgs e) { if (Root != null) Root.PerformMouseDoubleClick(e); };
        }

        public Control Owner
        {
            get { return _owner; }
        }

        /// <summary>
        /// Takes effect at the next ApplyStyle.
        /// </summary>
        public NWControlStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }

        public NWControlRoot Root
        {
            get { return _root; }
            internal set { _root = value; }
        }

        /// <summary>Raised after a new root is made, before it initializes.</summary>
        public event EventHandler Initialized;

        /// <summary>Raised before the current root is torn down.</summary>
        public event EventHandler Uninitialize;

        /// <summary>Raised after the new root has initialized its control tree.</summary>
        public event EventHandler RootInitialized;

        /// <summary>Raised before the current root uninitializes its control tree.</summary>
        public event EventHandler RootUninitialize;

        /// <summary>
        /// Tears down the current root, then builds a new one from the style's NWControlHost entry
        /// (a plain NWControlRoot without one) and initializes it.
        /// </summary>
        public void ApplyStyle()
        {
            if (_root != null)
            {
                if (RootUninitialize != null)
                    RootUninitialize(this, EventArgs.Empty);
                if (Uninitialize != null)
                    Uninitialize(this, EventArgs.Empty);

                _root.UninitializeComponent();
                _root = null;
            }

            INWComponentTemplate template = null;

            if (_style != null && _style.ContainsKey(typeof(NWControlHost)))
                template = (_style[typeof(NWControlHost)] as NWControlHostTemplateFactory).CreateInstance(this);

            if (template == null)
                template = new NWControlHostTemplate(this);

            template.InitializeComponent();

            if (Initialized != null)
                Initialized(this, EventArgs.Empty);

            _root.InitializeComponent();

            if (RootInitialized != null)
                RootInitialized(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Template of a host: makes its root control.
    /// </summary>
    public interface INWComponentTemplate
    {
        NWControlHost Host { get; }

        void InitializeComponent();
    }

    public class NWControlHostTemplate : INWComponentTemplate
    {
        private NWControlHost _host;

        public NWControlHostTemplate(NWControlHost host)
        {
            _host = host;
        }

        public NWControlHost Host
        {
            get { return _host; }
        }

        public virtual void InitializeComponent()
        {
            _host.Root = CreateRootControl(_host);
        }

        /// <summary>
        /// Derived templates make their own root type.
        /// </summary>
        protected virtual NWControlRoot CreateRootControl(NWControlHost host)
        {
            return new NWControlRoot(host);
        }
    }

    public delegate INWComponentTemplate NWControlHostTemplateCreator(NWControlHost host);

    public class NWControlHostTemplateFactory
    {
        private NWControlHostTemplateCreator _creator;

        public NWControlHostTemplateFactory(NWControlHostTemplateCreator creator)
        {
            _creator = creator;
        }

        public INWComponentTemplate CreateInstance(NWControlHost host)
        {
            return _creator(host);
        }
    }

    /// <summary>
    /// Top of a windowless tree. It takes the owner's mouse input in owner client coordinates,
    /// keeps the control under the pointer (MouseActive) hot and passes presses, releases and
    /// double clicks to it. Invalidation from anywhere in the tree ends here: Invalidated is
    /// raised (the owner redraws its buffer) and the owner window is invalidated.
    /// </summary>
    public class NWControlRoot : NWControl
    {
        private NWControl _mouseActive;

        public NWControlRoot(NWControlHost host) : base(host) { }

        public NWControlRoot(NWControlHost host, string name) : base(host, name) { }

        public NWControl MouseActive
        {
            get { return _mouseActive; }
        }

        public event EventHandler Invalidated;

        protected override void Invalidate(NWControl control)
        {
            OnInvalidated(EventArgs.Empty);
        }

        protected override void Invalidate(Rectangle bounds)
        {
            OnInvalidated(EventArgs.Empty);
        }

        protected virtual void OnInvalidated(EventArgs e)
        {
            if (Invalidated != null)
                Invalidated(this, e);

            Owner.Invalidate();
        }

        /// <summary>
        /// Frame controls (scroll and drop-down buttons) win over content; the deepest content
        /// control under the point comes next.
        /// </summary>
        private NWControl FindControl(Point point)
        {
            NWControl control = NcHitTest(point).Control;

            if (control == null)
                control = HitTest(PointToClient(point)).Control;

            return control;
        }

        private void SetMouseActive(NWControl control)
        {
            if (control == _mouseActive)
                return;

            NWControl old = _mouseActive;
            _mouseActive = control;

            if (old != null)
                old.PerformMouseLeave();

            if (control != null)
                control.PerformMouseEnter();
        }

        protected override void OnMouseLeave()
        {
            base.OnMouseLeave();

            SetMouseActive(null);
        }

        protected override void OnMouseActivating(EventArgs e)
        {
            base.OnMouseActivating(e);

            if (_mouseActive != null)
                _mouseActive.PerformMouseActivating();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            PerformMouseEnter();
            SetMouseActive(FindControl(e.Location));

            base.OnMouseMove(e);

            if (_mouseActive != null)
                _mouseActive.PerformMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            SetMouseActive(FindControl(e.Location));

            base.OnMouseDown(e);

            if (_mouseActive != null)
                _mouseActive.PerformMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (_mouseActive != null)
                _mouseActive.PerformMouseUp(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (_mouseActive != null)
                _mouseActive.PerformMouseDoubleClick(e);
        }
    }
}
