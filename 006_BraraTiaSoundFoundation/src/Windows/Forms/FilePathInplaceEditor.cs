/*
 * Edits a file path as plain text, returning the control's text unchanged as the value.
 */
namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class FilePathInplaceEditor : TextInplaceEditor
    {
        public FilePathInplaceEditor() : base()
        {

        }

        public override object GetValue()
        {
            return ControlText;
        }

    }
}
