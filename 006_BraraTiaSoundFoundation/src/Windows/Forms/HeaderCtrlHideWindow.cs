/*
 * Dialog for choosing which header items are shown and in what order. Each item is a row in a
 * checked list, and a checked row means the item is visible. Rows are reordered either by dragging
 * with the left button or with the up and down buttons, and both paths swap rows through Change,
 * which moves texts and check states together. ItemCheck keeps at least one row checked, except
 * while Change is running. Pressing OK sends the final order and hidden flags back to the owning
 * HeaderCtrl; Cancel sends nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// 非表示項目設定用ウインドウ
    /// </summary>
    public class HeaderCtrlHideWindow : Form
    {
        #region "デザイナで警告が出るため、一時的に仕様してワーニングをOFFにする"
#pragma warning disable 67
#pragma warning disable 108
#pragma warning disable 109
#pragma warning disable 168
#pragma warning disable 219
#pragma warning disable 414
#pragma warning disable 1591
        #endregion

        /// <summary>
        /// Owner that receives the result when OK is pressed.
        /// </summary>
        private HeaderCtrl _headerCtrl;
        /// <summary>
        /// Check state the dragged row had when the drag began, put back on it at MouseUp.
        /// </summary>
        private bool _isCkecked = false;
        /// <summary>
        /// Current row of the item being dragged, updated on each swap so it follows the item; -1
        /// when no drag is under way.
        /// </summary>
        private int _dragedPosition = -1;
        /// <summary>
        /// Row the up and down buttons move; taken from the selection at MouseDown and updated by
        /// each button move.
        /// </summary>
        private int _dropPosition = -1;

        /// <summary>
        /// True between a left MouseDown and the next MouseUp.
        /// </summary>
        private bool _mouseFlag = false;
        /// <summary>
        /// Set by the first MouseMove after the press, which only starts the drag; later moves do
        /// the swapping.
        /// </summary>
        private bool _cursorFlag = false;
        /// <summary>
        /// True while Change rewrites check states, so ItemCheck lets them through unchanged.
        /// </summary>
        private bool _internalFface = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="hc">アウナー</param>
        /// <param name="texts">項目情報</param>
        /// <param name="hidden">項目の初期値</param>
        public HeaderCtrlHideWindow(HeaderCtrl hc, string[] texts, bool[] hidden)
        {
            this._headerCtrl = hc;
            _dragedPosition = -1;
            _dropPosition = -1;
            InitializeComponent();

            for (int i = 0; i < texts.Length; i++)
            {
                // Rows keep the order of texts and are checked when not hidden; hidden must have
                // at least as many entries as texts.
                checkedListBox.Items.Add(texts[i], !hidden[i]);
            }

            // Sizes the list to fit every row, so it does not scroll and MouseMove can take a row
            // index straight from the mouse Y.
            Size newSize = new Size(checkedListBox.ClientSize.Width, checkedListBox.ItemHeight * texts.Length);
            checkedListBox.ClientSize = newSize;
            int x = newSize.Height;
            // Buttons are placed as if there were at least four rows: with 2 rows x is 2+1+1 = 4
            // item heights, with 3 rows 3+1 = 4, and with 5 rows it stays 5.
            if (texts.Length < 4)
            {
                x += checkedListBox.ItemHeight;
            }
            if (texts.Length < 3)
            {
                x += checkedListBox.ItemHeight;
            }

            Point point;
            // Both buttons sit 15 pixels below that point, and the form's client height ends 11
            // pixels below the cancel button.
            point = new Point(buttonOk.Location.X, checkedListBox.Location.Y + x + 15);
            buttonOk.Location = point;
            point = new Point(buttonCancel.Location.X, checkedListBox.Location.Y + x + 15);
            buttonCancel.Location = point;
            this.ClientSize = new Size(this.ClientSize.Width, point.Y + buttonCancel.ClientSize.Height + 11);

            // Nothing is selected yet, so both move buttons start disabled.
            upButton.Enabled = false;
            downButton.Enabled = false;
        }

        private void buttonOk_Click(object sender, System.EventArgs e)
        {
            // Reads rows in their current order and turns checked back into hidden, the reverse of
            // the constructor's mapping.
            string[] checkedText = new string[checkedListBox.Items.Count];
            bool[] hiddenFlag = new bool[checkedListBox.Items.Count];

            for (int i = 0; i < checkedListBox.Items.Count; i++)
            {
                checkedText[i] = checkedListBox.Items[i] as string;
                hiddenFlag[i] = !checkedListBox.GetItemChecked(i);
            }
            _headerCtrl.SetHeaderItemsParameter(checkedText, hiddenFlag);
        }

        private void checkedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Change sets check states one row at a time. If the only checked row were unchecked
            // first, the veto below would keep it checked, and the second set would leave two rows
            // checked.
            if (_internalFface)
            {
                return;
            }
            // CheckedIndices still holds the state before this change. A count of 1 with this row
            // checked therefore means it is the last visible item, and unchecking it is cancelled.
            if ((e.CurrentValue == CheckState.Checked) && (checkedListBox.CheckedIndices.Count == 1))
            {
                e.NewValue = CheckState.Checked;
            }
        }

        private void checkedListBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _mouseFlag = true;
                // Keeps the row selected under the press as the one the up and down buttons will
                // move.
                _dropPosition = checkedListBox.SelectedIndex;
                Validate();
            }
        }

        private void checkedListBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_mouseFlag)
            {
                return;
            }

            if (!_cursorFlag)
            {
                _cursorFlag = true;
                _dragedPosition = checkedListBox.SelectedIndex;
                // An index of -1 means no row is selected, and the drag then swaps nothing.
                _isCkecked = _dragedPosition >= 0 && checkedListBox.GetItemChecked(_dragedPosition);
                this.Cursor = Cursors.Default;
                return;
            }

            // Outside the list the cursor shows No and no row is moved.
            if (e.X < 0 || e.X > checkedListBox.ClientSize.Width ||
                e.Y < 0 || e.Y > checkedListBox.ClientSize.Height)
            {
                this.Cursor = Cursors.No;
                return;
            }

            this.Cursor = Cursors.Default;
            // Row under the pointer, clamped to the last row: with an item height of 16, a Y of 40
            // gives row 2, and a Y below the last row gives the last row.
            int y = e.Y / checkedListBox.ItemHeight;
            if (y >= checkedListBox.Items.Count)
            {
                y = checkedListBox.Items.Count - 1;
            }

            // Swaps the dragged item with the row under the pointer and follows it there, so the
            // item travels with the mouse.
            if (_dragedPosition >= 0 && y >= 0 && _dragedPosition != y)
            {
                Change(_dragedPosition, y);
                _dragedPosition = y;
                Validate();
                Update();
            }
        }

        private void checkedListBox_MouseUp(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Default;
            _cursorFlag = false;
            _mouseFlag = false;
            // Runs only after a real drag. It puts the starting check state back on the row where
            // the dragged item ended, and it goes through ItemCheck, so the last checked row still
            // cannot be unchecked.
            if (_dragedPosition >= 0)
            {
                checkedListBox.SetItemChecked(_dragedPosition, _isCkecked);
                Validate();
                _dragedPosition = -1;
            }
        }

        private void upButton_Click(object sender, System.EventArgs e)
        {
            // Row 0 and no selection (-1) cannot move up.
            if (0 < _dropPosition)
            {
                Change(_dropPosition - 1, _dropPosition);
                _dropPosition--;
                checkedListBox.SelectedIndex = _dropPosition;
                Validate();
            }
        }

        private void downButton_Click(object sender, System.EventArgs e)
        {
            // Needs a valid row that is not the last one.
            if (0 <= _dropPosition && _dropPosition < checkedListBox.Items.Count - 1)
            {
                Change(_dropPosition, _dropPosition + 1);
                _dropPosition++;
                checkedListBox.SelectedIndex = _dropPosition;
                Validate();
            }
        }

        private void Change(int position, int targetPosition)
        {
            string itemWk;
            string itemWkAdv;
            bool isCheakedWk;
            bool isCheakedWkAdv;

            // Items are read as strings, which holds because the constructor adds only strings.
            itemWk = (checkedListBox.Items[position]) as string;
            itemWkAdv = (checkedListBox.Items[targetPosition]) as string;

            isCheakedWk = checkedListBox.GetItemChecked(position);
            isCheakedWkAdv = checkedListBox.GetItemChecked(targetPosition);

            checkedListBox.Items[position] = itemWkAdv;
            checkedListBox.Items[targetPosition] = itemWk;

            _internalFface = true;
            checkedListBox.SetItemChecked(position, isCheakedWkAdv);
            checkedListBox.SetItemChecked(targetPosition, isCheakedWk);
            _internalFface = false;
        }

        private void Validate()
        {
            int position;
            position = checkedListBox.SelectedIndex;

            // Up is enabled for any index but 0, and down for any index below the last. With no
            // selection (-1) both are enabled, and the click handlers' own checks on _dropPosition
            // decide what happens. With 5 rows and row 4 selected, up is on and down is off.
            if (position != 0)
            {
                upButton.Enabled = true;
            }
            else
            {
                upButton.Enabled = false;
            }
            if (checkedListBox.Items.Count - 1 > position)
            {
                downButton.Enabled = true;
            }
            else
            {
                downButton.Enabled = false;
            }
            Invalidate();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region "ウインドウデザイナの補助"

        /// <summary>
        /// Builds the controls and takes their text, size and position from resources. OK and
        /// Cancel carry DialogResult values and are set as the accept and cancel buttons, so Enter
        /// and Esc act like clicking them. CheckOnClick lets a single click toggle a row, which is
        /// why the veto sits in ItemCheck.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeaderCtrlHideWindow));
            this.buttonOk = new System.Windows.Forms.Button();
            this.checkedListBox = new System.Windows.Forms.CheckedListBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.upButton = new System.Windows.Forms.Button();
            this.downButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOk, "OkButton");
            this.buttonOk.Name = "OkButton";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // checkedListBox
            // 
            this.checkedListBox.CheckOnClick = true;
            this.checkedListBox.FormattingEnabled = true;
            resources.ApplyResources(this.checkedListBox, "checkedListBox");
            this.checkedListBox.Name = "checkedListBox";
            this.checkedListBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.checkedListBox_MouseUp);
            this.checkedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox_ItemCheck);
            this.checkedListBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.checkedListBox_MouseMove);
            this.checkedListBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.checkedListBox_MouseDown);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // upButton
            // 
            resources.ApplyResources(this.upButton, "UpButton");
            this.upButton.Name = "UpButton";
            this.upButton.UseVisualStyleBackColor = true;
            this.upButton.Click += new System.EventHandler(this.upButton_Click);
            // 
            // downButton
            // 
            resources.ApplyResources(this.downButton, "DownButton");
            this.downButton.Name = "DownButton";
            this.downButton.UseVisualStyleBackColor = true;
            this.downButton.Click += new System.EventHandler(this.downButton_Click);
            // 
            // HeaderCtrlHideWindow
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.downButton);
            this.Controls.Add(this.upButton);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.checkedListBox);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HeaderCtrlHideWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.CheckedListBox checkedListBox;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button upButton;
        private System.Windows.Forms.Button downButton;
        #endregion

        #region "デザイナで警告が出るため、一時的に仕様してワーニングをOFFにしていたものを元に戻す"
#pragma warning restore 67
#pragma warning restore 108
#pragma warning restore 109
#pragma warning restore 168
#pragma warning restore 219
#pragma warning restore 414
#pragma warning restore 1591
        #endregion
    }
}
