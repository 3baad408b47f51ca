/*
 * Runs a cell rubber-band drag that spans rows and columns inside the control's event loop.
 * Initialize records the start column and row from the press point and enters the loop.
 * OnEventLoop and OnMouseMove track the cursor cell and redraw the band, and each loop tick also
 * drag-scrolls. OnMouseUp orders both ranges, leaves the loop, selects or toggles the covered
 * cells and reports a change, then returns the control to the exchange operator. A negative column
 * index from the cursor is replaced by the last column throughout.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    // ========================================================================
    public partial class ListCtrlCore : OperatableControl, IInplaceOwner
    {
        private class SelectSubItemOperator : ListCtrlCoreOperator
        {
            /// <summary>
            /// Indexes hold -1 until Initialize and the first move set them.
            /// </summary>
            private int m_beginRowIndex = -1;
            private int m_beginColumnIndex = -1;
            private int m_currentRowIndex = -1;
            private int m_currentColumnIndex = -1;
            /// <summary>
            /// The Ctrl state seen at the last loop tick, passed to the band when it is drawn.
            /// </summary>
            private bool m_prevKey;

            // ================================================================
            public SelectSubItemOperator(ListCtrlCore ctrl)
                : base(ctrl)
            {
            }

            // ================================================================
            protected internal override void Initialize(Point beginPoint)
            {
                m_beginColumnIndex = GetLogicalIndex(beginPoint.X);
                m_beginRowIndex = GetLogicalY(beginPoint.Y);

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
                m_currentColumnIndex = GetLogicalIndex(e.X);
                m_currentRowIndex = GetLogicalY(e.Y);
                // A negative column index is replaced by the last column, for example 4 with five
                // columns.
                if (m_currentColumnIndex < 0)
                {
                    m_currentColumnIndex = OwnerCtrl.ColumnCount - 1;
                }

                // Columns and rows are normalized separately. Both ranges are fixed here, before
                // the loop ends.
                Normalize(ref m_beginColumnIndex, ref m_currentColumnIndex);
                Normalize(ref m_beginRowIndex, ref m_currentRowIndex);

                OwnerCtrl.EndEventLoop();
                OwnerCtrl.RubberBand();

                IListItem[] l_items = null;
                bool l_changed = false;

                // A plain release clears the old selection and always counts as a change.
                if (PressedControlKey == false && PressedShiftKey == false)
                {
                    UnselectItem();
                    l_changed = true;
                }

                if (PressedControlKey == true)
                {
                    // Arguments run begin column, end column, begin row, end row, matching the
                    // band calls below.
                    l_items = ToggleSelectSubItem(m_beginColumnIndex, m_currentColumnIndex, m_beginRowIndex, m_currentRowIndex);
                }
                else
                {
                    l_items = SelectSubItem(m_beginColumnIndex, m_currentColumnIndex, m_beginRowIndex, m_currentRowIndex);
                }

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
                m_currentColumnIndex = GetLogicalIndex(e.X);
                m_currentRowIndex = GetLogicalY(e.Y);
                if (m_currentColumnIndex < 0)
                {
                    m_currentColumnIndex = OwnerCtrl.ColumnCount - 1;
                }

                // Uses the Ctrl state from the last loop tick rather than reading the key again.
                OwnerCtrl.RubberBand(m_beginColumnIndex, m_currentColumnIndex, m_beginRowIndex, m_currentRowIndex, m_prevKey);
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
                m_currentColumnIndex = GetLogicalIndex(e.X);
                m_currentRowIndex = GetLogicalY(e.Y);

                // The same last-column substitution as on move and release keeps the band's column
                // range valid.
                if (m_currentColumnIndex < 0)
                {
                    m_currentColumnIndex = OwnerCtrl.ColumnCount - 1;
                }

                OwnerCtrl.RubberBand(m_beginColumnIndex, m_currentColumnIndex, m_beginRowIndex, m_currentRowIndex, m_prevKey);
            }
        }
    }
}
