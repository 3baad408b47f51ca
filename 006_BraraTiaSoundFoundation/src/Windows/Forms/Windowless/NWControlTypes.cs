using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    /// <summary>
    /// State flags of a windowless control.
    /// </summary>
    [Flags]
    public enum NWControlState
    {
        Normal = 0,
        Hot = 0x01,
        Selected = 0x02,
        Focused = 0x04,
        Disabled = 0x08,
        Maximized = 0x10,
    }

    /// <summary>
    /// Result of a hit test: the control found and its index in its parent's collection.
    /// </summary>
    public class NWHitResult
    {
        public static readonly NWHitResult NotHit = new NWHitResult(null, NWControl.InvalidIndex);

        private NWControl _control;
        private int _index;

        public NWHitResult(NWControl control, int index)
        {
            _control = control;
            _index = index;
        }

        public NWControl Control { get { return _control; } }

        public int Index { get { return _index; } }
    }

    public interface INWControlTemplate
    {
        NWControlHost Host { get; }
        NWControl Control { get; }
        INWControlDrawer Drawer { get; }
        object LayoutData { get; }
        void InitializeComponent();
        void PerformLayout(object layoutData);
        void PerformNcLayout(Rectangle newBounds, ref Rectangle clientRect);
        Size Measure(object layoutData);
        void Draw(Graphics g);
    }

    public interface INWControlDrawer
    {
        void Draw(Graphics g, NWControlDrawInfo drawInfo);
        void UpdateDrawComponent(NWControl control);
    }

    /// <summary>
    /// What a drawer needs to paint one control; templates derive richer infos.
    /// </summary>
    public class NWControlDrawInfo
    {
        private NWControl _control;

        public NWControlDrawInfo(NWControl control)
        {
            _control = control;
        }

        public NWControl Control { get { return _control; } }

        /// <summary>
        /// The parent's client area in root coordinates: what is outside it is scrolled away.
        /// </summary>
        public Rectangle ClipRect
        {
            get
            {
                NWControl parent = _control.Parent;
                if (parent == null)
                    return _control.AbsoluteBounds;

                Rectangle rect = parent.ScrollRectangle;
                rect.Offset(-parent.ClientRectangle.Left, -parent.ClientRectangle.Top);
                return parent.RectangleToScreen(rect);
            }
        }
    }

    public delegate INWControlTemplate NWControlTemplateCreator(NWControl control);

    /// <summary>
    /// Style entry that makes the template of one control type.
    /// </summary>
    public class NWControlTemplateFactory
    {
        private NWControlTemplateCreator _creator;

        public NWControlTemplateFactory(NWControlTemplateCreator creator)
        {
            _creator = creator;
        }

        public INWControlTemplate CreateInstance(NWControl control)
        {
            return _creator(control);
        }
    }

    /// <summary>
    /// Maps a control type (or typeof(NWControlHost)) to its template factory.
    /// </summary>
    public class NWControlStyle : Dictionary<Type, object>
    {
    }

    /// <summary>
    /// Base of the controls placed in a parent's frame (NcControls).
    /// </summary>
    public class NWNCControl : NWControl
    {
        public NWNCControl(NWControlHost host) : base(host) { }

        public NWNCControl(NWControlHost host, string name) : base(host, name) { }

        /// <summary>
        /// Bounds are in the parent's frame, so they are not moved by its client offset or scroll.
        /// </summary>
        public override Rectangle AbsoluteBounds
        {
            get
            {
                if (Parent == null)
                    return Bounds;

                return Parent.NcRectangleToScreen(Bounds);
            }
        }

        /// <summary>
        /// Shown where it overlaps the parent's frame (the parent's client area does not count).
        /// </summary>
        public override bool Visible
        {
            get
            {
                if (0 >= Width || 0 >= Height)
                    return false;

                if (Parent == null)
                    return true;

                return new Rectangle(Point.Empty, Parent.Bounds.Size).IntersectsWith(Bounds);
            }
        }
    }

    /// <summary>
    /// A push button in the content area; it looks selected while pressed.
    /// </summary>
    public class NWButton : NWControl
    {
        public NWButton(NWControlHost host) : base(host) { }

        public NWButton(NWControlHost host, string name) : base(host, name) { }

        protected override INWControlTemplate DefaultTemplate
        {
            get { return new NWButtonTemplate(this); }
        }

        protected override void OnMouseDownChanged(EventArgs e)
        {
            base.OnMouseDownChanged(e);

            if (IsMouseDown)
                SetState(State | NWControlState.Selected);
            else
                SetState(State & ~NWControlState.Selected);
        }
    }

    /// <summary>
    /// Button template: the button's image (NWNCButton) on a flat face that shows hot and pressed.
    /// </summary>
    public class NWButtonTemplate : NWControlTemplate
    {
        public NWButtonTemplate(NWControl control) : base(control, new NWButtonDrawer()) { }

        public static INWControlTemplate CreateInstance(NWControl control)
        {
            return new NWButtonTemplate(control);
        }

        private class NWButtonDrawer : NWControlDrawer
        {
            protected override void OnDraw(Graphics g, NWControlDrawInfo drawInfo)
            {
                NWControl control = drawInfo.Control;
                Rectangle bounds = control.AbsoluteBounds;

                if (control.Hot || control.Selected)
                    ControlPaint.DrawBorder3D(g, bounds, control.Selected ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);

                NWNCButton button = control as NWNCButton;
                if (button != null && button.Image != null)
                {
                    Image image = button.Image;
                    g.DrawImage(image, bounds.Left + (bounds.Width - image.Width) / 2, bounds.Top + (bounds.Height - image.Height) / 2, image.Width, image.Height);
                }
            }
        }
    }

    public class NWControlEventArgs : EventArgs
    {
        private int _index;
        private NWControl _control;

        public NWControlEventArgs(int index, NWControl control)
        {
            _index = index;
            _control = control;
        }

        public int Index { get { return _index; } }

        public NWControl Control { get { return _control; } }
    }

    public class NWControlCancelEventArgs : CancelEventArgs
    {
        private int _index;
        private NWControl _control;

        public NWControlCancelEventArgs(int index, NWControl control)
        {
            _index = index;
            _control = control;
        }

        public int Index { get { return _index; } }

        public NWControl Control { get { return _control; } }
    }

    public class NWControlLayoutEventArgs : EventArgs
    {
        private object _layoutData;

        public NWControlLayoutEventArgs(object layoutData)
        {
            _layoutData = layoutData;
        }

        public object LayoutData { get { return _layoutData; } }
    }

    /// <summary>
    /// NewBounds is where the control goes; handlers may change ClientRectangle (at the origin).
    /// </summary>
    public class NWControlNcLayoutEventArgs : EventArgs
    {
        private Rectangle _newBounds;

        public NWControlNcLayoutEventArgs(Rectangle newBounds, Rectangle clientRectangle)
        {
            _newBounds = newBounds;
            ClientRectangle = clientRectangle;
        }

        public Rectangle NewBounds { get { return _newBounds; } }

        public Rectangle ClientRectangle { get; set; }
    }

    public class NWControlStateEventArgs : EventArgs
    {
        private NWControl _control;
        private NWControlState _oldState;
        private NWControlState _newState;

        public NWControlStateEventArgs(NWControl control, NWControlState oldState, NWControlState newState)
        {
            _control = control;
            _oldState = oldState;
            _newState = newState;
        }

        public NWControl Control { get { return _control; } }

        public NWControlState OldState { get { return _oldState; } }

        public NWControlState NewState { get { return _newState; } }
    }

    public delegate void NWControlEventHandler(object sender, NWControlEventArgs e);

    public delegate void NWControlCancelEventHandler(object sender, NWControlCancelEventArgs e);

    public delegate void NWControlLayoutEventHandler(object sender, NWControlLayoutEventArgs e);

    public delegate void NWControlNcLayoutEventHandler(object sender, NWControlNcLayoutEventArgs e);

    public delegate void NWControlStateEventHandler(object sender, NWControlStateEventArgs e);
}

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    /// <summary>
    /// Colours shared by the windowless drawers.
    /// </summary>
    public static class NWColor
    {
        /// <summary>
        /// Border colour of hot and selected tabs.
        /// </summary>
        public static Color ThemeBorder
        {
            get { return Color.FromArgb(127, 157, 185); }
        }

        /// <summary>
        /// Mixes two colours; alpha (0..255) is the weight of color1.
        /// </summary>
        public static Color Blend(Color color1, Color color2, int alpha)
        {
            return Color.FromArgb(
                (color1.R * alpha + color2.R * (255 - alpha)) / 255,
                (color1.G * alpha + color2.G * (255 - alpha)) / 255,
                (color1.B * alpha + color2.B * (255 - alpha)) / 255);
        }
    }
}
