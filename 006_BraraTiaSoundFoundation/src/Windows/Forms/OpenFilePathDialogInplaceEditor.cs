/*
 * Edits a file path parameter through a modal open-file dialog instead of an inline control.
 * BeginEdit seeds the dialog from the current path and an optional filter, waits for the user and
 * then ends the edit itself; GetValue afterwards returns the dialog's file name.
 */
using System.IO;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class OpenFilePathDialogInplaceEditor : InplaceEditor
    {
        public class Argument : IInplaceEditorArgument
        {
            public Argument(string filter)
            {
                Filter = filter;
            }

            private string _filter;
            public string Filter
            {
                get { return _filter; }
                set { _filter = value; }
            }
        }

        private OpenFileDialog _openFileDialog;
        private string _beforeValue;

        public OpenFilePathDialogInplaceEditor() : base(false)
        {

        }

        public override bool CanImmediateEdit
        {
            get
            {
                return false;
            }
        }

        public override object GetValue()
        {
            return ControlText;
        }

        public override bool BeginEdit(System.Drawing.Rectangle rect, string text, bool readOnly)
        {
            bool result;
            string filter = null;

            if (readOnly)
            {
                return false;
            }

            result = true;

            Argument argument = Arguments as Argument;
            // Without an Argument the filter stays null.
            if (argument != null)
            {
                filter = argument.Filter;
            }

            _openFileDialog = new OpenFileDialog
            {
                Title = _beforeValue,
                FileName = Path.GetFileName(InitialValue.Value.ToString())
            };

            // An empty path has no directory to start from, so InitialDirectory is set only for a
            // non-empty value.
            if ((string)InitialValue.Value != string.Empty)
            {
                _openFileDialog.InitialDirectory = Path.GetDirectoryName(InitialValue.Value.ToString());
            }

            _openFileDialog.Filter = filter;
            _openFileDialog.FilterIndex = 0;

            // EndEdit gets false only when the user confirms a file different from the current
            // path; cancelling or picking the same path passes true. After that, BeginEdit returns
            // true in both cases.
            if (_openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (InitialValue.Value.ToString() == _openFileDialog.FileName)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = true;
            }

            EndEdit(result);

            return true;
        }

        /// <summary>
        /// Only valid after BeginEdit has created the dialog.
        /// </summary>
        protected string ControlText
        {
            get { return _openFileDialog.FileName; }
        }
    }
}
