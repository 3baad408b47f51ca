/*
 * Carries the target and the position of a drop to event handlers. Because it derives from
 * CancelEventArgs, a handler can set Cancel to refuse the drop.
 */
namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class DroppedEventArgs : System.ComponentModel.CancelEventArgs
    {
        private object       dropTarget;
        private DropPosition dropPosition;

        /// <summary>
        /// Stores both values as given. Neither constructor checks dropTarget for null.
        /// </summary>
        public DroppedEventArgs(object dropTarget, DropPosition dropPosition)
        {
            this.dropTarget   = dropTarget;
            this.dropPosition = dropPosition;
        }

        /// <summary>
        /// Leaves dropPosition at the default value of the DropPosition enum, so handlers cannot
        /// tell this from an explicit default position.
        /// </summary>
        public DroppedEventArgs(object dropTarget)
        {
            this.dropTarget = dropTarget;
        }

        public object DropTarget
        {
            get { return this.dropTarget; }
        }

        public DropPosition DropPosition
        {
            get { return this.dropPosition; }
        }
    } //DroppedEventArgs

} //namespace BraraTia.SoundFoundation.Windows.Forms
