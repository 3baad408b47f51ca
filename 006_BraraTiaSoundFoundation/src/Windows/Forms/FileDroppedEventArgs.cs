/*
 * Extends the drop arguments with the paths of the dropped files. The base class supplies the
 * target, the position and the Cancel flag.
 */
namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class FileDroppedEventArgs : DroppedEventArgs
    {
        /// <summary>
        /// Holds the caller's array itself, so later changes to that array show through FilePaths.
        /// </summary>
        private string[] filePaths;

        public FileDroppedEventArgs(string[] filePaths, object dropTarget, DropPosition dropPosition)
            : base(dropTarget, dropPosition)
        {
            this.filePaths = filePaths;
        }

        /// <summary>
        /// Without a position, the base class leaves DropPosition at its enum default.
        /// </summary>
        public FileDroppedEventArgs(string[] filePaths, object dropTarget)
            : base(dropTarget)
        {
            this.filePaths = filePaths;
        }

        public string[] FilePaths
        {
            get { return this.filePaths; }
        }
    } //FileDroppedEventArgs

} //namespace BraraTia.SoundFoundation.Windows.Forms
