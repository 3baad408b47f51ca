using System.Drawing;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    // In-place editing types, used by PortableControls.cs, the *InplaceEditor files,
    // ListCtrlCore and TreeCtrlCore, which own the editors.

    public interface IInplaceOwner
    {
        bool EndEdit();

        bool MoveCaret(CaretMove direction);
    }

    public interface IInplaceEditorArgument
    {
    }
}
