using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    /// <summary>
    /// Represents a Base template implementation of the NWControl.
    /// </summary>
    public class NWControlTemplate : INWControlTemplate
    {
        private NWControl mControl;
        private INWControlDrawer mDrawer;
        private object mLayoutArg;

        /// <summary>
        /// Initializes the NWControlTemplate with the specified control.
        /// </summary>
        public NWControlTemplate(NWControl control)
            : this(control, new NWControlDrawer())
        {
        }

        /// <summary>
        /// Derived templates pass their own drawer here. The public constructor uses
        /// NWControlDrawer, whose OnDraw draws nothing.
        /// </summary>
        protected NWControlTemplate(NWControl control, INWControlDrawer drawer)
        {
            mControl = control;
            mDrawer = drawer;
        }

        public NWControlHost Host
        {
            get { return Control.Host; }
        }

        /// <summary>
        /// Gets the control bound to the template.
        /// </summary>
        public NWControl Control
        {
            get { return mControl; }
        }

        /// <summary>
        /// Gets/sets the INWControlDrawer used to draw the NWControl.
        /// </summary>
        public INWControlDrawer Drawer
        {
            get
            {
                return mDrawer;
            }
            set
            {
                // Only the setter rejects null. The constructor does not check, so Draw still
                // tests mDrawer for null.
                if (value == null)
                    throw new ArgumentNullException();
                mDrawer = value;
            }
        }

        /// <summary>
        /// Gets the LayoutData specified the NWControl.PerformLayout method.
        /// </summary>
        public object LayoutData
        {
            get { return mLayoutArg; }
        }

        /// <summary>
        /// Initializes the visual component of the NWControl.
        /// </summary>
        public virtual void InitializeComponent()
        {
        }

        /// <summary>
        /// Performs the layout of the NWControl.
        /// </summary>
        /// <param name="layoutData">
        /// Additional arguments for post-layout processing.
        /// </param>
        public void PerformLayout(object layoutData)
        {
            // The argument is stored before PerformLayoutInternal runs, so overrides can read
            // LayoutData during layout. It stays until the next call.
            mLayoutArg = layoutData;

            PerformLayoutInternal(layoutData);
        }

        public virtual void PerformNcLayout(Rectangle newBounds, ref Rectangle clientRect)
        {
        }

        /// <summary>
        /// The base template reports no size; templates that need one override this.
        /// </summary>
        public virtual Size Measure(object layoutData)
        {
            return Size.Empty;
        }

        protected virtual void PerformLayoutInternal(object layoutData)
        {
        }

        /// <summary>
        /// Draws the NWControl.
        /// </summary>
        /// <param name="g">
        /// The Graphics used to paint the NWControl.
        /// </param>
        public virtual void Draw(Graphics g)
        {
            // Nothing is drawn if the drawer, the control or the draw info is null.
            if (mDrawer != null)
            {
                if (Control == null)
                {
                    return;
                }

                NWControlDrawInfo drawInfo = CreateControlDrawInfo();
                if (drawInfo == null)
                {
                    return;
                }

                mDrawer.Draw(g, drawInfo);
            }
        }

        /// <summary>
        /// Overrides supply their own draw info type; returning null skips drawing entirely.
        /// </summary>
        protected virtual NWControlDrawInfo CreateControlDrawInfo()
        {
            return new NWControlDrawInfo(Control);
        }
    }
}
