/*
 * Part of the move operator: a constructor that passes the control to the base operator, a
 * move-reserved flag starting false and a drag click point starting at -1.
 */
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    // ========================================================================
    public partial class ListCtrlCore : OperatableControl, IInplaceOwner
    {
        private partial class MoveOperator : ListCtrlCoreOperator
        {
            private bool m_moveReserved = false;

            private int m_dragClickPoint = -1;

            // ================================================================
            public MoveOperator(ListCtrlCore ctrl)
                : base(ctrl)
            {
            }
        }
    }
}
