/*
 * Non-generic FloatingFormT specialization whose hosted pages are EmbeddedPage instances.
 */
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class FloatingForm : FloatingFormT<EmbeddedPage>
    {
    }
}
