using System.Windows.Forms;
using System.Drawing;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    /// <summary>
    /// Represents the drawer of the NWControl.
    /// </summary>
    public class NWControlDrawer : INWControlDrawer
    {
        /// <summary>
        /// The base drawer draws nothing. Draw is not virtual, so every drawer's painting goes
        /// through this override.
        /// </summary>
        protected virtual void OnDraw(Graphics g, NWControlDrawInfo drawInfo)
        {
        }

        /// <summary>
        /// This is the hook for refreshing cached drawing resources. The base drawer does nothing
        /// here.
        /// </summary>
        protected virtual void OnUpdateDrawComponent(NWControl control)
        {
        }

        /// <summary>
        /// Draws the NWControl.
        /// </summary>
        /// <param name="g">The Graphics used to paint the NWControl.</param>
        /// <param name="drawInfo">
        /// The Information associated with how the NWControl is drawn.
        /// </param>
        public void Draw(Graphics g, NWControlDrawInfo drawInfo)
        {
            OnDraw(g, drawInfo);
        }

        /// <summary>
        /// Updates the draw component of the NWControl.
        /// </summary>
        /// <param name="control">The NWControl to draw.</param>
        public void UpdateDrawComponent(NWControl control)
        {
            OnUpdateDrawComponent(control);
        }
    }

}
