/*
 * Implements a tree of windowless controls that are laid out, drawn and hit-tested inside a host
 * Windows Forms control. Each NWControl keeps its Bounds in its parent's client coordinates, a
 * client rectangle produced by its template, a scroll offset, state flags and two child lists:
 * client Controls and nonclient NcControls. A template builds the content during
 * InitializeComponent and performs layout, nonclient sizing and drawing; it is taken from the
 * host's Style by runtime type, or from DefaultTemplate. Layout, initialization, drawing and
 * resource changes recurse down the tree, while invalidation, LayoutData, resource lookup and
 * suspended-layout checks walk up through Parent. Mouse input arrives through the Perform*
 * methods, which update Hot and mouse-down state and raise click events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
	public class NWControl
	{
		public const int InvalidIndex = -1;

		private NWControlHost f_Host;
		private NWControl f_Parent;

		/// <summary>
		/// Template that builds, lays out and draws this control; null until InitializeComponent
		/// picks one, and set to null again by Clear during ApplyStyle.
		/// </summary>
		private INWControlTemplate f_Template;
		/// <summary>
		/// Value passed to the template's PerformLayout; when null, LayoutData falls back to the
		/// nearest ancestor that has one.
		/// </summary>
		private object f_LayoutData;

		/// <summary>
		/// Set only at the end of InitializeComponentInternal. While it is false,
		/// PerformLayoutInternal only marks the control dirty and UninitializeComponent does
		/// nothing.
		/// </summary>
		private bool f_Initialized;

		private NWControlState f_State;
		/// <summary>
		/// True from an accepted mouse press until a release inside the bounds or a mouse leave;
		/// OnMouseUp ignores releases while it is false.
		/// </summary>
		private bool f_MouseDown;

		/// <summary>
		/// Set by PerformLayout or when a layout request could not run; a dirty ancestor also makes
		/// LayoutDirty true for every descendant.
		/// </summary>
		private bool f_LayoutDirty;
		/// <summary>
		/// Set by SuspendLayout and cleared by the first ResumeLayout; it is a flag, not a count,
		/// so nested suspensions all end together.
		/// </summary>
		private bool f_LayoutSuspended;

		/// <summary>
		/// Position and size in the parent's client coordinates; only SetBounds assigns it, after
		/// nonclient layout has run.
		/// </summary>
		private Rectangle f_Bounds = Rectangle.Empty;
		/// <summary>
		/// Area inside Bounds, relative to the top-left of Bounds, where content and children go;
		/// it is reset to the whole bounds before a layout pass and then narrowed by the template
		/// in OnNcLayout.
		/// </summary>
		private Rectangle f_ClientRectangle = Rectangle.Empty;
		private Size f_MinimumSize = Size.Empty;

		/// <summary>
		/// Offset of the content inside the client area; it is added to ClientRectangle for
		/// ScrollRectangle and subtracted when mapping points outward.
		/// </summary>
		private Point f_ScrollPosition = Point.Empty;

		/// <summary>
		/// Holds the scroll position requested while scrolling is suspended; ResumeScroll(true)
		/// applies it.
		/// </summary>
		private Point f_RecordedScrollPosition = Point.Empty;
		private bool f_ScrollLocked;

		/// <summary>
		/// Client children, which are laid out, hit-tested and drawn in the client area; its
		/// Inserted and Removed events keep each child's f_Parent in step.
		/// </summary>
		private ControlCollectionImpl f_Controls = new ControlCollectionImpl();
		/// <summary>
		/// Nonclient children, which are drawn after the client children and found by NcHitTest;
		/// they get a parent link but raise no ControlInserted or ControlRemoved.
		/// </summary>
		private ControlCollectionImpl f_NcControls = new ControlCollectionImpl();

		private string f_Name = string.Empty;

		/// <summary>
		/// Per-control resources; GetResource falls back to ancestors for keys missing here.
		/// </summary>
		private ResourceDictionary m_ResourceDictionary = new ResourceDictionary();

		public NWControl(NWControlHost host)
			: this(host, string.Empty)
		{
		}

		/// <summary>
		/// Both arguments are required. The handlers are hooked here so that every insertion into
		/// or removal from Controls or NcControls, including Clear, updates the child's parent
		/// link.
		/// </summary>
		public NWControl(NWControlHost host, string name)
		{
			if (host == null)
				throw new ArgumentNullException();
			if (name == null)
				throw new ArgumentNullException();

			this.f_Host = host;
			this.f_Name = name;
			this.f_Controls.Inserted += this.Controls_Inserted;
			this.f_Controls.Removed += this.Controls_Removed;
			this.f_NcControls.Inserted += this.NcControls_Inserted;
			this.f_NcControls.Removed += this.NcControls_Removed;
		}

		public string Name
		{
			get { return this.f_Name; }
		}

		public Control Owner
		{
			get { return this.Host.Owner; }
		}

		public NWControlHost Host
		{
			get { return this.f_Host; }
		}

		public NWControlRoot Root
		{
			get { return this.Host.Root; }
		}

		public NWControl Parent
		{
			get { return this.f_Parent; }
			// Detaches from the current parent first, because ControlCollectionImpl.InsertItem
			// rejects a control that already has a parent. Adding to value.Controls sets f_Parent
			// through Controls_Inserted, so assigning null simply detaches.
			set
			{
				if ( this.f_Parent != null )
				{
					this.f_Parent.Controls.Remove(this);
					// Cleared here as well as by Controls_Removed, so the following Add cannot
					// fail on the parent check.
					this.f_Parent = null;
				}

				if (null != value)
				{
					value.Controls.Add(this);
				}
			}
		}

		public NWControl.ControlCollection Controls
		{
			get { return this.f_Controls; }
		}

		internal NWControl.ControlCollection NcControls
		{
			get { return this.f_NcControls; }
		}

		/// <summary>
		/// Order used by Draw and HitTest; a subclass can override it to change stacking without
		/// reordering Controls.
		/// </summary>
		protected virtual IList<NWControl> OrderedControls
		{
			get { return this.f_Controls; }
		}

		public INWControlTemplate Template
		{
			get { return this.f_Template; }
			// Assigning a different template reinitializes the whole control, which uninitializes
			// and removes the current children first.
			set
			{
				if (this.f_Template == value)
					return;

				this.f_Template = value;

				this.InitializeComponent();
			}
		}

		public object LayoutData
		{
			// Returns the nearest non-null value along the parent chain, or null if no control
			// sets one. For example, a child with no data of its own inside a parent holding data
			// D lays out with D.
			get 
			{
				if (this.f_LayoutData != null)
					return this.f_LayoutData;

				if (this.Parent == null)
					return this.f_LayoutData;

				return this.Parent.LayoutData;
			}
			set { this.f_LayoutData = value; }
		}

		/// <summary>
		/// Fallback used when the host style has no usable entry for this control's runtime type.
		/// </summary>
		protected virtual INWControlTemplate DefaultTemplate
		{
			get { return new NWControlTemplate(this); }
		}

		/// <summary>
		/// InitializeComponentInternal throws when the template is not an instance of this type, so
		/// a subclass can narrow it to require a more specific template interface.
		/// </summary>
		protected virtual Type TemplateType
		{
			get { return typeof(INWControlTemplate); }
		}

		public virtual bool Visible
		{
			// A control counts as visible when it has a positive size and, if it has a parent, its
			// bounds overlap the parent's visible area shifted into the space that children's
			// bounds use.
			get
			{
				// Zero or negative width or height hides the control whatever its parent shows.
				// This also stops Draw and mouse presses for it.
				if (0 >= this.Width
				||  0 >= this.Height )
					return false;

				if (this.f_Parent == null)
					return true;

				Rectangle visibleBounds = this.f_Parent.VisibleRectangle;

				visibleBounds.Offset(
					-this.f_Parent.ClientRectangle.Left,
					-this.f_Parent.ClientRectangle.Top );

				return visibleBounds.IntersectsWith(this.Bounds);
			}
		}

		public virtual NWControlState State
		{
			get { return this.f_State; }
		}

		/// <summary>
		/// Enabled means the Disabled flag is absent. Each setter goes through SetState, so
		/// StateChanged and an invalidation follow only on a real change.
		/// </summary>
		public virtual bool Enabled
		{
			get { return 0 == (this.f_State & NWControlState.Disabled); }
			set
			{
				if (value)
				{
					this.SetState(this.f_State & ~NWControlState.Disabled);
				}
				else
				{
					this.SetState(this.f_State | NWControlState.Disabled);
				}
			}
		}

		public virtual bool Hot
		{
			get { return NWControlState.Hot == (this.f_State & NWControlState.Hot); }
		}

		public virtual bool Selected
		{
			get { return NWControlState.Selected == (this.f_State & NWControlState.Selected); }
			set
			{
				if (value)
				{
					this.SetState(this.f_State | NWControlState.Selected);
				}
				else
				{
					this.SetState(this.f_State & ~NWControlState.Selected);
				}
			}
		}

		public virtual bool Focused
		{
			get { return NWControlState.Focused == (this.f_State & NWControlState.Focused); }
		}

		protected bool IsMouseDown
		{
			get { return this.f_MouseDown; }
		}

		/// <summary>
		/// True when this control or any ancestor has layout suspended, so a suspended parent
		/// blocks layout of its whole subtree.
		/// </summary>
		protected bool LayoutLocked
		{
			get
			{
				if (this.f_LayoutSuspended)
					return true;

				if (this.Parent != null)
					return this.Parent.LayoutLocked;

				return false;
			}
		}

		/// <summary>
		/// True when this control or any ancestor is marked dirty. PerformLayoutInternal clears a
		/// parent's flag only after its children have run, so the children see it and lay out too.
		/// </summary>
		protected bool LayoutDirty
		{
			get 
			{
				if (this.f_LayoutDirty)
					return true;

				if (this.Parent != null)
					return this.Parent.LayoutDirty;

				return false;
			}
		}

		public int Left
		{
			get
			{
				return this.Bounds.Left;
			}
		}

		public int Top
		{
			get
			{
				return this.Bounds.Top;
			}
		}

		public int Right
		{
			get
			{
				return this.Bounds.Right;
			}
		}

		public int Bottom
		{
			get
			{
				return this.Bounds.Bottom;
			}
		}

		public int Width
		{
			get
			{
				return this.Bounds.Width;
			}
		}

		public int Height
		{
			get
			{
				return this.Bounds.Height;
			}
		}

		/// <summary>
		/// Bounds lie in the parent's client space, so the parent maps them out to the top-level
		/// coordinate space; a parentless control's bounds already are in that space.
		/// </summary>
		public virtual Rectangle AbsoluteBounds
		{
			get
			{
				if (this.f_Parent == null)
					return this.Bounds;

				return this.f_Parent.RectangleToScreen(this.Bounds);
			}
		}

		public Rectangle Bounds
		{
			get { return this.f_Bounds; }
			set 
			{
				// Equal bounds skip SetBounds, so neither nonclient layout nor Resize runs.
				if (value == this.f_Bounds)
					return;

				this.SetBounds(value);
			}
		}

		public Rectangle ClientRectangle
		{
			get { return this.f_ClientRectangle; }
		}

		public Rectangle VisibleRectangle
		{
			// Computes the part of this control's scrolled client area that the parent's scrolled
			// client area also covers. The result is in this control's coordinates with the
			// ClientRectangle origin added back, and it is empty when the two do not overlap.
			get
			{
				Rectangle visibleRectangle = Rectangle.Empty;

				// Without a parent, the whole scrolled client area counts as visible.
				if (this.f_Parent == null)
				{
					Rectangle scrollRectangle = this.ScrollRectangle;

					scrollRectangle.Offset(
						-this.ClientRectangle.Left,
						-this.ClientRectangle.Top );

					return scrollRectangle;
				}

				Rectangle parentScrollRectangle = this.f_Parent.ScrollRectangle;

				parentScrollRectangle.Offset(
					-this.f_Parent.ClientRectangle.Left,
					-this.f_Parent.ClientRectangle.Top );

				visibleRectangle = this.f_Parent.RectangleToScreen(parentScrollRectangle);
				// Both rectangles are compared in the top-level coordinate space, because each
				// starts out in its own control's coordinates.
				visibleRectangle.Intersect(RectangleToScreen(ScrollRectangle));

				// An empty intersection is returned as is, without mapping it back.
				if (!visibleRectangle.IsEmpty)
				{
					visibleRectangle = RectangleToClient(visibleRectangle);

					visibleRectangle.Offset(
						this.ClientRectangle.Left,
						this.ClientRectangle.Top );
				}

				return visibleRectangle;
			}
		}

		public Size MinimumSize
		{
			get { return this.f_MinimumSize; }
			set { this.f_MinimumSize = value; }
		}

		public Point ScrollPosition
		{
			get { return this.f_ScrollPosition; }
			// While scrolling is suspended the value is only recorded; otherwise it is applied and
			// redrawn at once. No range check is made.
			set
			{
				if (this.f_ScrollLocked)
				{
					this.f_RecordedScrollPosition = value;
				}
				else
				{
					this.f_ScrollPosition = value;
					this.Invalidate();
				}
			}
		}

		public Rectangle ScrollRectangle
		{
			// Example: a ClientRectangle of (2,3,100,50) with a ScrollPosition of (0,40) gives
			// (2,43,100,50), the content area currently shown.
			get
			{
				Rectangle rectangle = this.ClientRectangle;

				rectangle.Offset(
					this.f_ScrollPosition.X,
					this.f_ScrollPosition.Y );

				return rectangle;
			}
		}

		public bool IsScrollLocked
		{
			get { return this.f_ScrollLocked; }
		}

		public event EventHandler Initialized = null;

		public event EventHandler Uninitialize = null;

		public event EventHandler Uninitialized = null;

		/// <summary>
		/// Layout is raised after the template's layout. NcCalcSize is raised after the template
		/// has adjusted the client rectangle, and its handlers may change it further.
		/// </summary>
		protected event NWControlLayoutEventHandler Layout = null;

		protected event NWControlNcLayoutEventHandler NcCalcSize = null;

		public event NWControlEventHandler ControlInserted = null;

		public event NWControlEventHandler ControlRemoved = null;

		public event EventHandler Resize = null;

		public event NWControlStateEventHandler StateChanged = null;

		protected event EventHandler MouseDownChanged = null;

		public event EventHandler MouseActivating = null;

		public event EventHandler Click = null;

		public event MouseEventHandler MouseDown = null;

		public event MouseEventHandler MouseClick = null;

		public event MouseEventHandler MouseDoubleClick = null;

		protected virtual void OnInitializeComponent()
		{
		}

		protected virtual void OnInitialize()
		{
		}

		protected virtual void OnInitialized(EventArgs e)
		{
			if (this.Initialized != null)
				this.Initialized(this, e);
		}

		protected virtual void OnUninitialize(EventArgs e)
		{
			if (this.Uninitialize != null)
				this.Uninitialize(this, e);
		}

		protected virtual void OnUninitialized(EventArgs e)
		{
			if (this.Uninitialized != null)
				this.Uninitialized(this, e);
		}

		protected virtual void OnLayout(NWControlLayoutEventArgs e)
		{
			if (this.f_Template != null)
				this.f_Template.PerformLayout(e.LayoutData);

			if (this.Layout != null)
				this.Layout(this, e);
		}

		/// <summary>
		/// Without a template nothing changes here: NcCalcSize is not raised and f_ClientRectangle
		/// keeps its earlier value.
		/// </summary>
		protected virtual void OnNcLayout(NWControlNcLayoutEventArgs e)
		{
			if (this.f_Template == null)
				return;

			Rectangle ncClientRectangle = e.ClientRectangle;

			// The template receives NewBounds and may shrink the client rectangle by reference;
			// the handlers then see, and may change, the result in e.ClientRectangle.
			this.f_Template.PerformNcLayout(e.NewBounds, ref ncClientRectangle);
			e.ClientRectangle = ncClientRectangle;

			if (this.NcCalcSize != null)
			{
				this.NcCalcSize(this, e);
			}

			// Whatever the handlers leave becomes the client area used by coordinate mapping and
			// ScrollRectangle.
			this.f_ClientRectangle = e.ClientRectangle;
		}

		protected virtual void OnResize(EventArgs e)
		{
			if (this.Resize != null)
				this.Resize(this, e);
		}

		protected virtual void OnStateChanged(NWControlStateEventArgs e)
		{
			if (this.StateChanged != null)
				this.StateChanged(this, e);
		}

		protected virtual void OnMouseDownChanged(EventArgs e)
		{
			if (this.MouseDownChanged != null)
				this.MouseDownChanged(this, e);
		}

		protected virtual void OnControlInserted(NWControlEventArgs e)
		{
			if (this.ControlInserted != null)
				this.ControlInserted(this, e);
		}

		protected virtual void OnControlRemoved(NWControlEventArgs e)
		{
			if (this.ControlRemoved != null)
				this.ControlRemoved(this, e);
		}

		/// <summary>
		/// The collection has already inserted the child, so f_Parent is set before ControlInserted
		/// handlers run.
		/// </summary>
		private void Controls_Inserted(object sender, NWControlEventArgs e)
		{
			e.Control.f_Parent = this;

			this.OnControlInserted(e);
		}

		private void Controls_Removed(object sender, NWControlEventArgs e)
		{
			e.Control.f_Parent = null;

			this.OnControlRemoved(e);
		}

		/// <summary>
		/// Nonclient children only get their parent link; no public event is raised.
		/// </summary>
		private void NcControls_Inserted(object sender, NWControlEventArgs e)
		{
			e.Control.f_Parent = this;
		}

		private void NcControls_Removed(object sender, NWControlEventArgs e)
		{
			e.Control.f_Parent = null;
		}

		/// <summary>
		/// Disabled controls do not become Hot.
		/// </summary>
		protected virtual void OnMouseEnter()
		{
			if (!this.Enabled)
				return;

			this.SetState(this.f_State | NWControlState.Hot);
		}

		/// <summary>
		/// Leaving always cancels a pending press, even on a disabled control, so a later release
		/// does not count as a click.
		/// </summary>
		protected virtual void OnMouseLeave()
		{
			this.SetMouseDown(false);

			if (!this.Enabled)
				return;

			this.SetState(this.f_State & ~NWControlState.Hot);
		}

		protected virtual void OnMouseActivating(EventArgs e)
		{
			if (this.MouseActivating != null)
				this.MouseActivating(this, e);
		}

		protected virtual void OnMouseMove(MouseEventArgs e)
		{
		}
		
		/// <summary>
		/// Presses on disabled or invisible controls are ignored entirely. A press that arrives
		/// without a prior enter makes the control Hot first.
		/// </summary>
		protected virtual void OnMouseDown(MouseEventArgs e)
		{
			if (!this.Enabled)
				return;

			if (!this.Visible)
				return;

			if (this.Hot == false)
				this.PerformMouseEnter();

			this.SetMouseDown(true);

			if (this.MouseDown != null)
				this.MouseDown(this, e);
		}

		/// <summary>
		/// A release counts only after a press on this control and only inside AbsoluteBounds, so
		/// e.Location must be in top-level coordinates. The left button raises Click, and every
		/// accepted button raises MouseClick. A release outside returns early and leaves the press
		/// pending until a release inside or OnMouseLeave.
		/// </summary>
		protected virtual void OnMouseUp(MouseEventArgs e)
		{
			if (!this.IsMouseDown)
				return;

			Rectangle absoluteBounds = this.AbsoluteBounds;

			if (!absoluteBounds.Contains(e.Location))
				return;

			if ( MouseButtons.Left == e.Button )
			{
				this.OnClicked(new EventArgs());
			}

			this.OnMouseClicked(e);
			this.SetMouseDown(false);
		}

		protected virtual void OnClicked(EventArgs e)
		{
			if (this.Click != null)
				this.Click(this, e);
		}

		protected virtual void OnMouseClicked(MouseEventArgs e)
		{
			if (this.MouseClick != null)
				this.MouseClick(this, e);
		}

		protected virtual void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (!this.Enabled)
				return;

			if (!this.Visible)
				return;

			if (null != this.MouseDoubleClick)
				this.MouseDoubleClick(this, e);
		}

		protected virtual void OnUpdateResource(NWControl control, string key)
		{
		}

		/// <summary>
		/// Keeps an existing template. Otherwise it looks up a factory in the host's Style keyed by
		/// this control's runtime type, and falls back to DefaultTemplate when there is no entry or
		/// the factory returns null.
		/// </summary>
		public void InitializeComponent()
		{
			if (this.f_Template == null)
			{
				if (this.Host.Style.ContainsKey(this.GetType()))
				{
					this.f_Template = (this.Host.Style[this.GetType()] as NWControlTemplateFactory).CreateInstance(this);
				}

				if (this.f_Template == null)
				{
					this.f_Template = this.DefaultTemplate;
				}
			}

			this.InitializeComponent(this.f_Template);
		}

		/// <summary>
		/// Any earlier initialization is undone first, so children from a previous run are
		/// uninitialized and removed before the new initialization starts.
		/// </summary>
		public void InitializeComponent(INWControlTemplate template)
		{
			this.UninitializeComponent();

			this.InitializeComponentInternal(this.Template);
		}

		/// <summary>
		/// Does nothing unless the control is initialized. Uninitialize is raised while the
		/// children still exist, then each child is uninitialized before both collections are
		/// cleared. Clearing removes the children one at a time, so ControlRemoved fires for
		/// removed client children and their parent links are reset.
		/// </summary>
		public void UninitializeComponent()
		{
			if (!this.f_Initialized)
				return;

			this.OnUninitialize(new EventArgs());

			foreach (NWControl control in this.Controls)
				control.UninitializeComponent();

			foreach (NWControl control in this.NcControls)
				control.UninitializeComponent();

			this.Controls.Clear();
			this.NcControls.Clear();

			this.f_Initialized = false;

			this.OnUninitialized(new EventArgs());
		}

		/// <summary>
		/// The order matters: OnInitialize, then the template's own initialization, then
		/// OnInitializeComponent, then the children in both collections. f_Initialized is set
		/// before PerformLayout, because PerformLayoutInternal only marks a control dirty while it
		/// is uninitialized.
		/// </summary>
		private void InitializeComponentInternal(INWControlTemplate template)
		{
			// Throws System.Exception before any state changes when the template does not match
			// TemplateType; a null template fails this check as well.
			if (!this.TemplateType.IsInstanceOfType(template))
				throw new Exception("invalid control template.");

			this.OnInitialize();

			this.f_Template.InitializeComponent();
			this.OnInitializeComponent();

			foreach (NWControl control in this.Controls)
				control.InitializeComponent();

			foreach (NWControl control in this.NcControls)
				control.InitializeComponent();

			this.f_Initialized = true;

			this.PerformLayout();

			this.OnInitialized(new EventArgs());
		}

		/// <summary>
		/// Marks the control dirty and forces layout of it and of all its client descendants. If
		/// layout is locked or the control is uninitialized, it stays dirty for a later
		/// ResumeLayout instead.
		/// </summary>
		public void PerformLayout()
		{
			this.f_LayoutDirty = true;

			this.PerformLayoutInternal(true);
		}

		/// <summary>
		/// Guarded by Hot, so enter and leave each run once per transition.
		/// </summary>
		public void PerformMouseEnter()
		{
			if (this.Hot)
				return;

			this.OnMouseEnter();
		}

		public void PerformMouseLeave()
		{
			if ( !this.Hot )
				return;

			this.OnMouseLeave();
		}

		public void PerformMouseActivating()
		{
			this.OnMouseActivating(new EventArgs());
		}

		public void PerformMouseMove(MouseEventArgs e)
		{
			this.OnMouseMove(e);
		}

		public void PerformMouseDown(MouseEventArgs e)
		{
			this.OnMouseDown(e);
		}

		public void PerformMouseDoubleClick(MouseEventArgs e)
		{
			this.OnMouseDoubleClick(e);
		}

		public void PerformMouseUp(MouseEventArgs e)
		{
			this.OnMouseUp(e);
		}

		/// <summary>
		/// An invisible control draws nothing, not even its children. The template draws first,
		/// then OrderedControls from last to first, so the first entry ends up on top, matching
		/// HitTest, which tests entries from the first. Nonclient children are drawn last, over all
		/// client children.
		/// </summary>
		public virtual void Draw(Graphics g)
		{
			if (!this.Visible)
				return;

			if ( null != this.f_Template )
				this.f_Template.Draw(g);

			IList<NWControl> controls = this.OrderedControls;
			int index = controls.Count - 1;

			while (0 <= index)
			{
				controls[index].Draw(g);

				--index;
			}

			foreach (NWControl control in this.NcControls)
				control.Draw(g);
		}

		/// <summary>
		/// Refreshes the template's drawer for this control and for every descendant in both
		/// collections, then requests a redraw.
		/// </summary>
		public void UpdateDrawComponent()
		{
			if (this.f_Template != null)
				this.f_Template.Drawer.UpdateDrawComponent(this);

			foreach (NWControl control in this.Controls)
				control.UpdateDrawComponent();

			foreach (NWControl control in this.NcControls)
				control.UpdateDrawComponent();

			this.Invalidate();
		}

		/// <summary>
		/// The request climbs the parent chain and stops at a parentless control, unless a subclass
		/// overrides these methods.
		/// </summary>
		public void Invalidate()
		{
			this.Invalidate(this);
		}

		protected virtual void Invalidate(Rectangle bounds)
		{
			if (this.f_Parent == null)
				return;

			this.f_Parent.Invalidate(bounds);
		}

		protected virtual void Invalidate(NWControl control)
		{
			if (this.f_Parent == null)
				return;

			this.f_Parent.Invalidate(control);
		}

		public NWHitResult HitTest(Point point)
		{
			return this.HitTest<NWControl>(point);
		}

		/// <summary>
		/// The point is in this control's content coordinates, where children's Bounds are
		/// expressed, and points outside ScrollRectangle miss. Children are tried in
		/// OrderedControls order. The deepest match of _ControlType wins; failing that, the first
		/// visible child that contains the point and is a _ControlType. The returned index is the
		/// child's position in Controls, not in OrderedControls.
		/// </summary>
		public NWHitResult HitTest<_ControlType>(Point point)
			where _ControlType : NWControl
		{
			if (!this.ScrollRectangle.Contains(point))
				return NWHitResult.NotHit;

			foreach (NWControl control in this.OrderedControls)
			{
				if (!control.Visible)
					continue;

				if( !control.Bounds.Contains(point) )
					continue;

				// The point is mapped through the top-level space into the child's own content
				// coordinates before recursing.
				NWHitResult result = control.HitTest<_ControlType>(control.PointToClient(this.PointToScreen(point)));

				if (result.Control != null)
					return result;

				if (control is _ControlType)
					return new NWHitResult(control, this.Controls.IndexOf(control));
			}

			return NWHitResult.NotHit;
		}

		public NWHitResult NcHitTest(Point point)
		{
			return this.NcHitTest<NWNCControl>(point);
		}

		/// <summary>
		/// Searches client children first, then nonclient children; the first hit in either wins.
		/// </summary>
		public NWHitResult NcHitTest<_ControlType>(Point point)
			where _ControlType : NWNCControl
		{
			NWHitResult hitResult = this.NcHitTest<_ControlType>(this.Controls, point);

			if (hitResult.Control != null)
				return hitResult;

			return this.NcHitTest<_ControlType>(this.NcControls, point);
		}

		/// <summary>
		/// The point is relative to this control's top-left corner and ignores ClientRectangle and
		/// scrolling. Invisible children and children whose bounds miss the point are skipped but
		/// still counted, so the returned index is the child's position in the collection passed
		/// in.
		/// </summary>
		public NWHitResult NcHitTest<_ControlType>(NWControl.ControlCollection controls, Point point)
			where _ControlType : NWNCControl
		{
			Rectangle rect = this.Bounds;
			// Moves the bounds to the origin, so (10,20,80,30) becomes (0,0,80,30).
			rect.Offset(-this.Left, -this.Top);

			if (!rect.Contains(point))
				return NWHitResult.NotHit;

			int index = 0;

			foreach (NWControl control in controls)
			{
				if (!control.Visible || !control.Bounds.Contains(point))
				{
					++index;
					continue;
				}

				NWHitResult hitResult = control.NcHitTest<_ControlType>(control.NcPointToClient(this.NcPointToScreen(point)));

				if (hitResult.Control != null)
				{
					return hitResult;
				}

				if (control is _ControlType)
				{
					return new NWHitResult(control, index);
				}

				++index;
			}

			return NWHitResult.NotHit;
		}

		/// <summary>
		/// Maps a top-level point into this control's content coordinates. It first maps the point
		/// into the parent's coordinates, then removes this control's position and client offset
		/// and adds back its scroll.
		/// </summary>
		public virtual Point PointToClient(Point point)
		{
			Point result = point;

			if (this.f_Parent != null)
				result = this.f_Parent.PointToClient(result);

			result.Offset(
				-this.f_Bounds.Left - this.f_ClientRectangle.Left + this.f_ScrollPosition.X,
				-this.f_Bounds.Top - this.f_ClientRectangle.Top + this.f_ScrollPosition.Y );

			return result;
		}

		/// <summary>
		/// Inverse of PointToClient. Example: with Bounds at (10,20), ClientRectangle at (2,3) and
		/// ScrollPosition (0,5), the point (1,1) becomes (13,19) in the parent's content
		/// coordinates, and the parent continues outward.
		/// </summary>
		public virtual Point PointToScreen(Point point)
		{
			Point result = point;

			result.Offset(
				this.f_Bounds.Left + this.f_ClientRectangle.Left - this.f_ScrollPosition.X,
				this.f_Bounds.Top + this.f_ClientRectangle.Top - this.f_ScrollPosition.Y );

			if (this.f_Parent == null)
				return result;

			return this.f_Parent.PointToScreen(result);
		}

		public virtual Rectangle RectangleToClient(Rectangle bounds)
		{
			Rectangle r = bounds;

			if (this.f_Parent != null)
				r = this.f_Parent.RectangleToClient(r);

			r.Offset(
				-this.f_Bounds.Left - this.f_ClientRectangle.Left + this.f_ScrollPosition.X,
				-this.f_Bounds.Top - this.f_ClientRectangle.Top + this.f_ScrollPosition.Y );

			return r;
		}

		public virtual Rectangle RectangleToScreen(Rectangle bounds)
		{
			Rectangle result = bounds;

			result.Offset(
				this.f_Bounds.Left + this.f_ClientRectangle.Left - this.f_ScrollPosition.X,
				this.f_Bounds.Top + this.f_ClientRectangle.Top - this.f_ScrollPosition.Y );

			if (this.f_Parent == null)
				return result;

			return this.f_Parent.RectangleToScreen(result);
		}

		/// <summary>
		/// Nonclient mapping uses only the Bounds positions along the chain, with no client offset
		/// or scroll at any level.
		/// </summary>
		public virtual Point NcPointToClient(Point point)
		{
			Point result = point;

			if (this.f_Parent != null)
				result = this.f_Parent.NcPointToClient(result);

			result.Offset(-this.f_Bounds.Left, -this.f_Bounds.Top);

			return result;
		}

		public virtual Point NcPointToScreen(Point point)
		{
			Point result = point;

			result.Offset(this.f_Bounds.Left, this.f_Bounds.Top);

			if (this.f_Parent == null)
				return result;

			return this.f_Parent.NcPointToScreen(result);
		}

		/// <summary>
		/// Offsets by this control's position only, then hands the result to the parent's
		/// client-space RectangleToScreen.
		/// </summary>
		public virtual Rectangle NcRectangleToScreen(Rectangle bounds)
		{
			Rectangle result = bounds;

			result.Offset(this.f_Bounds.Left, this.f_Bounds.Top);

			if (this.f_Parent == null)
				return result;

			return this.f_Parent.RectangleToScreen(result);
		}

		/// <summary>
		/// Each size component is raised to MinimumSize when that minimum is positive: with
		/// MinimumSize (50,0), a width of 30 becomes 50 and any height is kept. Nonclient layout
		/// runs with the new bounds before f_Bounds is stored, so during OnNcLayout the Bounds
		/// property still returns the old value. Resize is raised only when the size changed; a
		/// pure move raises nothing, and no layout is performed here.
		/// </summary>
		protected virtual void SetBounds(Rectangle bounds)
		{
			if (0 < this.MinimumSize.Width && bounds.Width < this.MinimumSize.Width)
				bounds.Width = this.MinimumSize.Width;

			if (0 < this.MinimumSize.Height && bounds.Height < this.MinimumSize.Height)
				bounds.Height = this.MinimumSize.Height;

			Size oldSize = this.f_Bounds.Size;

			{
				Rectangle rectangle = bounds;

				rectangle.Offset(-rectangle.Left, -rectangle.Top);

				NWControlNcLayoutEventArgs e = new NWControlNcLayoutEventArgs(bounds, rectangle);
				this.OnNcLayout(e);
			}

			this.f_Bounds = bounds;

			if (this.f_Bounds.Size != oldSize)
				this.OnResize(new EventArgs());
		}

		/// <summary>
		/// Drops the templates of this control and its client descendants, then picks and
		/// initializes a template again from the current host style. Layout is held until the end
		/// and then forced.
		/// </summary>
		public void ApplyStyle()
		{
			SuspendLayout();

			this.Clear();

			this.InitializeComponent();

			ResumeLayout(true, true);
		}
		
		public virtual void SuspendLayout()
		{
			this.f_LayoutSuspended = true;
		}

		public virtual void ResumeLayout()
		{
			ResumeLayout(true);
		}

		public virtual void ResumeLayout(bool performLayout)
		{
			this.ResumeLayout(performLayout, false);
		}

		/// <summary>
		/// Does nothing unless layout is suspended. The public overloads pass forced as false, so
		/// only dirty controls recompute their own layout; ApplyStyle forces it.
		/// </summary>
		protected virtual void ResumeLayout(bool performLayout, bool forced)
		{
			if (!this.f_LayoutSuspended)
				return;

			this.f_LayoutSuspended = false;

			if ( performLayout )
				PerformLayoutInternal(forced);
		}

		/// <summary>
		/// When locked or uninitialized, the request is only remembered as dirty. Otherwise, if
		/// forced or dirty here or above, the client rectangle is reset to the full bounds at the
		/// origin, the template lays out with the inherited LayoutData, and nonclient layout
		/// narrows the client area again. Client children always recurse, even when this control
		/// skipped its own layout, because any of them may be dirty.
		/// </summary>
		protected virtual void PerformLayoutInternal(bool forced)
		{
			if (this.LayoutLocked || !this.f_Initialized)
			{
				this.f_LayoutDirty = true;
				return;
			}

			if (forced || this.LayoutDirty)
			{
				Rectangle bounds = this.Bounds;
				bounds.Offset(-bounds.Left, -bounds.Top);
				this.f_ClientRectangle = bounds;

				NWControlLayoutEventArgs e = new NWControlLayoutEventArgs(LayoutData);

				this.OnLayout(e);
				this.OnNcLayout(new NWControlNcLayoutEventArgs(Bounds, ClientRectangle));
			}

			foreach (NWControl control in this.Controls)
				control.PerformLayoutInternal(forced);

			this.Invalidate();

			// Cleared last, so the children, which run first, still see this control as dirty.
			this.f_LayoutDirty = false;
		}

		/// <summary>
		/// Only client descendants lose their template here; nonclient children are not visited.
		/// </summary>
		private void Clear()
		{
			this.f_Template = null;

			foreach (NWControl control in this.Controls)
				control.Clear();
		}

		/// <summary>
		/// Records the current position, so later ScrollPosition assignments only overwrite the
		/// record.
		/// </summary>
		public void SuspendScroll()
		{
			this.f_RecordedScrollPosition = this.f_ScrollPosition;
			this.f_ScrollLocked = true;
		}

		/// <summary>
		/// With performScroll true, a changed record is applied through ScrollPosition, which now
		/// invalidates. Otherwise, or when nothing changed, the record is reset to the current
		/// position and any requests made while suspended are dropped.
		/// </summary>
		public void ResumeScroll(bool performScroll)
		{
			if (this.f_ScrollLocked == false)
				return;

			this.f_ScrollLocked = false;

			if (performScroll)
			{
				if (this.f_ScrollPosition != this.f_RecordedScrollPosition)
				{
					this.ScrollPosition = this.f_RecordedScrollPosition;
					return;
				}
			}

			this.f_RecordedScrollPosition = this.f_ScrollPosition;
		}

		/// <summary>
		/// Raises StateChanged with the old and new flags, and invalidates, only on a real change.
		/// </summary>
		protected virtual void SetState(NWControlState state)
		{
			if (this.f_State == state)
				return;

			NWControlState oldState = this.f_State;

			this.f_State = state;

			this.OnStateChanged(new NWControlStateEventArgs(this, oldState, state));

			this.Invalidate();
		}

		/// <summary>
		/// MouseDownChanged fires only on an actual transition.
		/// </summary>
		protected virtual void SetMouseDown(bool mouseDown)
		{
			if (mouseDown == this.f_MouseDown)
				return;

			this.f_MouseDown = mouseDown;

			this.OnMouseDownChanged(new EventArgs());
		}

		/// <summary>
		/// Searches this control, then each ancestor in turn. null is returned both for a missing
		/// key and for a key stored with null.
		/// </summary>
		public object GetResource(string key)
		{
			if (this.m_ResourceDictionary.ContainsKey(key))
				return this.m_ResourceDictionary[key];

			if (this.Parent != null)
				return this.Parent.GetResource(key);

			return null;
		}

		/// <summary>
		/// Rejects null and empty keys, adds or replaces the value, then notifies this control and
		/// every descendant through OnUpdateResource, passing this control as the source.
		/// </summary>
		public void SetResource(string key, object data)
		{
			if (null == key)
			{
				throw new ArgumentNullException("key");
			}

			if (string.Empty == key)
			{
				throw new ArgumentException("key");
			}

			if (this.m_ResourceDictionary.ContainsKey(key))
			{
				this.m_ResourceDictionary[key] = data;
			}
			else
			{
				this.m_ResourceDictionary.Add(key, data);
			}

			this.UpdateResource(this,key);
		}

		/// <summary>
		/// Walks both child collections recursively, so nonclient children are notified too.
		/// </summary>
		private void UpdateResource(NWControl control, string key)
		{
			this.OnUpdateResource(control, key);

			foreach (NWControl item in this.Controls)
				item.UpdateResource(control, key);

			foreach (NWControl item in this.NcControls)
				item.UpdateResource(control, key);
		}

		/// <summary>
		/// A list of controls with a lookup by name. Only non-empty names are indexed, and the
		/// first control with a given name keeps the entry; a later control with the same name is
		/// in the list but cannot be reached by name.
		/// </summary>
		public class ControlCollection : Collection<NWControl>
		{
			public const int InvalidIndex = -1;

			private ControlDictionary f_Dictionary = new ControlDictionary();

			public bool ContainsKey(string key)
			{
				return f_Dictionary.ContainsKey(key);
			}

			/// <summary>
			/// Swaps through SetItem, which ControlCollectionImpl does not override, so no Inserted
			/// or Removed events fire and parent links stay as they are.
			/// </summary>
			public void Swap(int index1, int index2)
			{
				if (index1 < 0)
					throw new ArgumentOutOfRangeException("index1");
				if (index2 < 0)
					throw new ArgumentOutOfRangeException("index2");

				if (this.Count <= index1)
					throw new ArgumentOutOfRangeException("index1");
				if (this.Count <= index2)
					throw new ArgumentOutOfRangeException("index2");

				NWControl item1 = this.Items[index1];
				NWControl item2 = this.Items[index2];

				this.SetItem(index1, item2);
				this.SetItem(index2, item1);
			}

			/// <summary>
			/// Moves an item by adjacent swaps, which shifts everything in between. Example on
			/// [A,B,C]: Move(0,2) gives [B,A,C] and then [B,C,A]; Move(2,0) gives [A,C,B] and then
			/// [C,A,B].
			/// </summary>
			public void Move(int from, int to)
			{
				if (from < 0)
					throw new ArgumentOutOfRangeException("from");
				if (to < 0)
					throw new ArgumentOutOfRangeException("to");

				if (this.Count <= from)
					throw new ArgumentOutOfRangeException("from");
				if (this.Count <= to)
					throw new ArgumentOutOfRangeException("to");

				int index = from;

				while (index != to)
				{
					if (index < to)
					{
						int i = index;
						int j = ++index;
						this.Swap(i, j);
					}
					else
					{
						int j = index;
						int i = --index;
						this.Swap(i, j);
					}
				}
			}

			protected override void ClearItems()
			{
				base.ClearItems();

				this.f_Dictionary.Clear();
			}

			/// <summary>
			/// null is rejected before the list changes.
			/// </summary>
			protected override void InsertItem(int index, NWControl item)
			{
				if (item == null)
					throw new ArgumentNullException();

				base.InsertItem(index, item);

				if (
					item.Name.Length > 0
					&& !this.f_Dictionary.ContainsKey(item.Name))
					this.f_Dictionary.Add(item.Name, item);
			}

			/// <summary>
			/// The name is read before removal so that its dictionary entry can be dropped
			/// afterwards.
			/// </summary>
			protected override void RemoveItem(int index)
			{
				if ( 0 > index )
					throw new ArgumentOutOfRangeException();

				string key = string.Empty;

				if (index < this.Count)
					key = this.Items[index].Name;

				base.RemoveItem(index);

				if (0 < key.Length)
					this.f_Dictionary.Remove(key);
			}

			/// <summary>
			/// Returns null when no control is indexed under the key.
			/// </summary>
			public NWControl this[string key]
			{
				get
				{
					if (!this.f_Dictionary.ContainsKey(key))
						return null;

					return this.f_Dictionary[key];
				}
			}
		}

		/// <summary>
		/// Adds events around list changes, so the owning NWControl can keep parent links and raise
		/// its own events.
		/// </summary>
		protected class ControlCollectionImpl : ControlCollection
		{
			private EventHandler f_Cleared = null;
			private NWControlEventHandler f_Inserted = null;
			private NWControlCancelEventHandler f_Removing = null;
			private NWControlEventHandler f_Removed = null;

			public event EventHandler Cleared
			{
				add { this.f_Cleared += value; }
				remove { this.f_Cleared -= value; }
			}

			public event NWControlEventHandler Inserted
			{
				add { this.f_Inserted += value; }
				remove { this.f_Inserted -= value; }
			}

			public event NWControlCancelEventHandler Removing
			{
				add { this.f_Removing += value; }
				remove { this.f_Removing -= value; }
			}

			public event NWControlEventHandler Removed
			{
				add { this.f_Removed += value; }
				remove { this.f_Removed -= value; }
			}

			/// <summary>
			/// Items are removed one by one from the front so that Removing and Removed fire for
			/// each; the base call then also clears the name dictionary.
			/// </summary>
			protected override void ClearItems()
			{
				while (this.Count > 0)
					this.RemoveItem(0);

				base.ClearItems();

				if (this.f_Cleared != null)
				{
					this.f_Cleared(this, new EventArgs());
				}
			}

			protected override void InsertItem(int index, NWControl item)
			{
				if (item == null)
					throw new ArgumentNullException();

				// A control can belong to only one parent at a time, so it must be detached, for
				// example with Parent = null, before it is added elsewhere.
				if (item.Parent != null)
					throw new ArgumentException();

				base.InsertItem(index, item);

				if (this.f_Inserted != null)
					this.f_Inserted(this, new NWControlEventArgs(index, item));
			}

			/// <summary>
			/// A Removing handler can cancel, in which case the list is left unchanged and Removed
			/// is not raised.
			/// </summary>
			protected override void RemoveItem(int index)
			{
				if (0 > index)
					throw new ArgumentOutOfRangeException();

				if (index >= this.Count)
					throw new ArgumentOutOfRangeException();

				NWControl item = this.Items[index];

				if (this.f_Removing != null)
				{
					NWControlCancelEventArgs e1 = new NWControlCancelEventArgs(index, item);

					this.f_Removing(this, e1);

					if (e1.Cancel)
						return;
				}

				base.RemoveItem(index);

				if (this.f_Removed != null)
				{
					// Removed carries the index the item had before it was removed.
					this.f_Removed(this, new NWControlEventArgs(index, item));
				}
			}
		}

		private class ControlDictionary : Dictionary<string, NWControl>
		{
		}

		private class ResourceDictionary : Dictionary<string, object>
		{
		}
	}
}
