/*
 * Runs a row rubber-band drag inside the control's event loop. Initialize records the start row
 * from the press point and enters the loop. OnEventLoop and OnMouseMove redraw the band from that
 * row to the cursor row, and each loop tick also drag-scrolls. OnMouseUp leaves the loop, removes
 * the band, selects or toggles the rows in range and reports a change, then switches the control
 * back to the exchange operator.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    // ========================================================================
    public partial class ListCtrlCore : OperatableControl, IInplaceOwner
    {
        private class SelectItemOperator : ListCtrlCoreOperator
        {
            /// <summary>
            /// Row indexes hold -1 until Initialize and the first move set them.
            /// </summary>
            private int m_beginIndex = -1;
            private int m_currentIndex = -1;
            /// <summary>
            /// The Ctrl state seen at the last loop tick, passed to the band when it is drawn.
            /// </summary>
            private bool m_prevKey;

            // ================================================================
            public SelectItemOperator(ListCtrlCore ctrl)
                : base(ctrl)
            {
            }

            // ================================================================
            protected internal override void Initialize(Point beginPoint)
            {
                m_beginIndex = GetLogicalY(beginPoint.Y);

                OwnerCtrl.BeginEventLoop();
            }

            // ================================================================
            protected internal override bool OnMouseDown(MouseEventArgs e)
            {
                return true;
            }

            // ================================================================
            protected internal override bool OnMouseUp(MouseEventArgs e)
            {
                m_currentIndex = GetLogicalY(e.Y);

                OwnerCtrl.EndEventLoop();
                OwnerCtrl.RubberBand();

                IListItem[] l_items = null;
                bool l_changed = false;

                // A plain release clears the old selection and always counts as a change, even if
                // the range adds nothing.
                if (PressedControlKey == false && PressedShiftKey == false)
                {
                    UnselectItem();
                    l_changed = true;
                }

                // Both fields are passed by reference, so they hold Normalize's result for the
                // range calls that follow.
                Normalize(ref m_beginIndex, ref m_currentIndex);

                if (PressedControlKey == true)
                {
                    l_items = ToggleSelectItem(m_beginIndex, m_currentIndex);
                }
                else
                {
                    l_items = SelectItem(m_beginIndex, m_currentIndex);
                }

                // With Ctrl held this array's length alone decides whether a change is reported.
                if (l_items.Length > 0)
                {
                    l_changed = true;
                }

                if (l_changed == true)
                {
                    OwnerCtrl.OnSelectChanged();
                    OwnerCtrl.DemandInvalidate();
                }
                else
                {
                    OwnerCtrl.Invalidate();
                }

                // The release point is handed back so the exchange operator resumes from it.
                OwnerCtrl.ChangeOperatorToExchange(new Point(e.X, e.Y));
                return true;
            }

            // ================================================================
            protected internal override bool OnMouseMove(MouseEventArgs e)
            {
                m_currentIndex = GetLogicalY(e.Y);

                // Uses the Ctrl state from the last loop tick rather than reading the key again.
                OwnerCtrl.RubberBand(m_beginIndex, m_currentIndex, m_prevKey);
                OwnerCtrl.Invalidate();

                return true;
            }

            // ================================================================
            protected internal override void OnEventLoop(MouseEventArgs e)
            {
                OwnerCtrl.DragScroll(e.X, e.Y);

                // A change in Ctrl state since the last tick forces a repaint so the band is
                // redrawn.
                if (m_prevKey != PressedControlKey)
                {
                    OwnerCtrl.Invalidate();
                }

                m_prevKey = PressedControlKey;
                m_currentIndex = GetLogicalY(e.Y);

                OwnerCtrl.RubberBand(m_beginIndex, m_currentIndex, m_prevKey);
            }
        }
    }
}
