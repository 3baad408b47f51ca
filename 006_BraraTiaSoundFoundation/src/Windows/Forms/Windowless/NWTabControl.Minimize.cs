/*
 * Adds minimize and restore support to the tab control. A Minimizable flag forces a new layout
 * when it changes. Each tab panel gets a pair of frame buttons when it initializes. Four styles
 * map the host, tab control, panel and tab types to template factories for top, bottom, left and
 * right placement. Each button works out its own visibility by checking whether the root control
 * uses a minimized template, so at most one of the two shows at a time.
 */
using System;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    /// <summary>
    /// The minimize/restore part of NWTabControl (its callers know it as NTabControlCore): the
    /// Minimizable flag, the two frame buttons of the tab panel, and the styles per placement.
    /// </summary>
    public partial class NWTabControl
    {
        /// <summary>
        /// False until a caller sets Minimizable.
        /// </summary>
        private bool _minimizable;

        /// <summary>
        /// Unnamed form: passes an empty name, along with the model and layout data, to the fuller
        /// constructor.
        /// </summary>
        public NWTabControl(NWControlHost host, NWTabControl.Core model, NWTabControl.TabLayoutData layoutData)
            : this(host, string.Empty, model, layoutData)
        {
        }

        /// <summary>
        /// Panel templates reserve room for the minimize/restore button only when this is set.
        /// </summary>
        public bool Minimizable
        {
            get { return _minimizable; }
            set
            {
                // Assigning the current value returns early, so repeated sets do not start a
                // layout pass.
                if (value == _minimizable)
                    return;
                _minimizable = value;
                // The flag only takes effect through the templates' layout, so layout is redone at
                // once.
                this.PerformLayout();
            }
        }

        public partial class NWTabPanel
        {
            public NWTabControl.MinimizeButton MinimizeButton
            {
                // Finds the button by its fixed name among the frame controls; the as-cast gives
                // null when the control under that name is of another type.
                get { return this.NcControls[NWTabControl.MinimizeButton.ControlName] as NWTabControl.MinimizeButton; }
            }

            public NWTabControl.RestoreButton RestoreButton
            {
                get { return this.NcControls[NWTabControl.RestoreButton.ControlName] as NWTabControl.RestoreButton; }
            }

            /// <summary>
            /// Every panel has the two buttons; a template that adds its own keeps them.
            /// </summary>
            protected override void OnInitializeComponent()
            {
                base.OnInitializeComponent();

                if (!this.NcControls.ContainsKey(NWTabControl.MinimizeButton.ControlName))
                    this.NcControls.Add(new NWTabControl.MinimizeButton(this.Host));
                if (!this.NcControls.ContainsKey(NWTabControl.RestoreButton.ControlName))
                    this.NcControls.Add(new NWTabControl.RestoreButton(this.Host));
            }
        }

        /// <summary>
        /// Minimized when the root uses one of the minimized templates.
        /// </summary>
        private static bool IsMinimized(NWControl control)
        {
            // A control with no root counts as not minimized. Only the root's template is checked,
            // so a button at any depth follows the whole tab control's state.
            return control.Root != null
                && (control.Root.Template is NWTabControlTemplateHorizontalMinimized
                    || control.Root.Template is NWTabControlTemplateVerticalMinimized);
        }

        /// <summary>
        /// Shares its place with RestoreButton; only one of them is shown at a time.
        /// </summary>
        public class MinimizeButton : NWNCButton
        {
            /// <summary>
            /// Key under which NcControls stores and finds this button; the constructor also passes
            /// it as the control's name.
            /// </summary>
            public const string ControlName = "MinimizeButton";

            public MinimizeButton(NWControlHost host) : base(host, ControlName) { }

            public override bool Visible
            {
                // Needs both the NWNCControl test (positive size, overlapping the parent's frame)
                // and a root that is not minimized.
                get { return base.Visible && !IsMinimized(this); }
            }
        }

        public class RestoreButton : NWNCButton
        {
            public const string ControlName = "RestoreButton";

            public RestoreButton(NWControlHost host) : base(host, ControlName) { }

            public override bool Visible
            {
                // Mirror of MinimizeButton.Visible: whenever the base test passes, exactly one of
                // the two buttons is shown.
                get { return base.Visible && IsMinimized(this); }
            }
        }
    }

    public class NWTabControlStyleTop : NWControlStyle
    {
        public NWTabControlStyleTop()
        {
            // The host entry uses NWControlHostTemplateFactory and is identical in all four
            // styles; only the other three entries change with placement.
            Add(typeof(NWControlHost), new NWControlHostTemplateFactory(NWTabControl.NWTabControlHostTemplate.CreateInstance));
            Add(typeof(NWTabControl), new NWControlTemplateFactory(NWTabControl.NWTabControlTemplateTop.CreateInstance));
            Add(typeof(NWTabControl.NWTabPanel), new NWControlTemplateFactory(NWTabControl.NWTabPanelTemplateTop.CreateInstance));
            Add(typeof(NWTabControl.NWTab), new NWControlTemplateFactory(NWTabControl.NWTabTemplateTop.CreateInstance));
        }
    }

    /// <summary>
    /// Same four keys as NWTabControlStyleTop, bound to the Bottom templates; the Left and Right
    /// styles follow the same pattern.
    /// </summary>
    public class NWTabControlStyleBottom : NWControlStyle
    {
        public NWTabControlStyleBottom()
        {
            Add(typeof(NWControlHost), new NWControlHostTemplateFactory(NWTabControl.NWTabControlHostTemplate.CreateInstance));
            Add(typeof(NWTabControl), new NWControlTemplateFactory(NWTabControl.NWTabControlTemplateBottom.CreateInstance));
            Add(typeof(NWTabControl.NWTabPanel), new NWControlTemplateFactory(NWTabControl.NWTabPanelTemplateBottom.CreateInstance));
            Add(typeof(NWTabControl.NWTab), new NWControlTemplateFactory(NWTabControl.NWTabTemplateBottom.CreateInstance));
        }
    }

    public class NWTabControlStyleLeft : NWControlStyle
    {
        public NWTabControlStyleLeft()
        {
            Add(typeof(NWControlHost), new NWControlHostTemplateFactory(NWTabControl.NWTabControlHostTemplate.CreateInstance));
            Add(typeof(NWTabControl), new NWControlTemplateFactory(NWTabControl.NWTabControlTemplateLeft.CreateInstance));
            Add(typeof(NWTabControl.NWTabPanel), new NWControlTemplateFactory(NWTabControl.NWTabPanelTemplateLeft.CreateInstance));
            Add(typeof(NWTabControl.NWTab), new NWControlTemplateFactory(NWTabControl.NWTabTemplateLeft.CreateInstance));
        }
    }

    public class NWTabControlStyleRight : NWControlStyle
    {
        public NWTabControlStyleRight()
        {
            Add(typeof(NWControlHost), new NWControlHostTemplateFactory(NWTabControl.NWTabControlHostTemplate.CreateInstance));
            Add(typeof(NWTabControl), new NWControlTemplateFactory(NWTabControl.NWTabControlTemplateRight.CreateInstance));
            Add(typeof(NWTabControl.NWTabPanel), new NWControlTemplateFactory(NWTabControl.NWTabPanelTemplateRight.CreateInstance));
            Add(typeof(NWTabControl.NWTab), new NWControlTemplateFactory(NWTabControl.NWTabTemplateRight.CreateInstance));
        }
    }
}
