/*
 * Edits a parameter in place through a combo box bound to candidate values passed in an Argument.
 * BeginEdit builds the box, opens its list, preselects either the item at a given index or the
 * item whose value matches the initial value as a string, and records the starting text. Modified
 * compares the current text with that record, and GetValue returns the text. Once Dispose has
 * removed the box, Modified reports false.
 */
using BraraTia.SoundFoundation.Core.Parameters;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class DropDownInplaceEditor : InplaceEditor
    {
        /// <summary>
        /// Carries the candidate values and an optional preselection index; the Index setter also
        /// switches EnabledIndex on, and because the constructor assigns Index = 0, a new Argument
        /// preselects the first item unless EnabledIndex is later set to false.
        /// </summary>
        public class Argument : IInplaceEditorArgument
        {
            public Argument(IParameterValue[] items)
            {
                Items = items;
                Index = 0;
            }

            private int _index;
            private IParameterValue[] _items;
            private bool _enabledIndex;

            public IParameterValue[] Items
            {
                get { return _items; }
                set { _items = value; }
            }

            public bool EnabledIndex
            {
                get { return _enabledIndex; }
                set { _enabledIndex = value; }
            }

            public int Index
            {
                get { return _index; }
                set
                {
                    _index = value;
                    EnabledIndex = true;
                }
            }
        }

        private ComboBox ComboBox = null;
        private IParameterValue[] Items = null;
        /// <summary>
        /// Text shown when editing began; Modified uses it as the baseline.
        /// </summary>
        private string BeforeValue = null;

        public DropDownInplaceEditor() : base(true)
        {

        }

        public override void Dispose()
        {
            OwnerCtrl.Focus();
            OwnerCtrl.Controls.Remove(ComboBox);
            ComboBox.Hide();
            ComboBox.Dispose();
            ComboBox = null;
        }

        public override object GetValue()
        {
            return ComboBox.Text;
        }

        public override bool BeginEdit(System.Drawing.Rectangle rect, string text, bool readOnly)
        {
            ComboBox comboBox = null;
            Argument argument = null;
            IParameterValue indexItem;
            IParameterValue[] indexItems;
            int i;

            if (readOnly)
            {
                return false;
            }

            comboBox = null;

            comboBox = CreateControl();
            comboBox.Bounds = rect;
            comboBox.Parent = OwnerCtrl;

            comboBox.MaxDropDownItems = 12;
            comboBox.DropDownStyle = ComboBoxStyle.DropDown;
            comboBox.PreviewKeyDown += new PreviewKeyDownEventHandler(OnPreviewKeyDown);
            comboBox.KeyDown += new KeyEventHandler(OnKeyDown);
            comboBox.KeyPress += new KeyPressEventHandler(OnKeyPress);
            comboBox.LostFocus += new System.EventHandler(OnLostFocus);
            comboBox.MouseDown += new MouseEventHandler(OnMouseDown);

            // Arguments must be an Argument of this class, since its Items are read without a null
            // check.
            argument = Arguments as Argument;
            Items = argument.Items;

            comboBox.DataSource = Items;
            comboBox.DroppedDown = true;

            comboBox.Show();
            comboBox.Focus();

            if (argument.EnabledIndex)
            {
                // An index that is negative or at least Items.Length leaves the selection as it
                // is.
                if (argument.Index >= 0)
                {
                    if (argument.Index < Items.Length)
                    {
                        comboBox.SelectedIndex = argument.Index;
                    }
                }
            }
            else
            {
                indexItems = Items;
                for (i = 0; i < indexItems.Length; i++)
                {
                    indexItem = indexItems[i];
                    // Matching compares string forms, so a value of 3 matches an item whose value
                    // prints as "3" whatever its type; only the first match is selected.
                    if (indexItem.Value.ToString() == InitialValue.Value.ToString())
                    {
                        comboBox.SelectedItem = indexItem;
                        break;
                    }
                }
            }

            // Text assigned here replaces what the selected item displayed; with no text the
            // initial value is shown fully selected, otherwise the caret goes after the given
            // text.
            if (text == null)
            {
                text = InitialValue.Value.ToString();
                comboBox.Text = text;
                comboBox.SelectAll();
            }
            else
            {
                comboBox.Text = text;
                comboBox.SelectionStart = text.Length;
                comboBox.SelectionLength = 1;

                if (BeginByEditBeginKey)
                {
                    comboBox.SelectAll();
                }
            }

            BeforeValue = text;
            ComboBox = comboBox;

            return true;
        }

        public override bool Modified
        {
            get
            {
                if (ComboBox == null)
                {
                    return false;
                }

                if (ComboBox.Text == BeforeValue)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// A subclass can override this to supply its own ComboBox; BeginEdit configures whatever
        /// is returned.
        /// </summary>
        protected virtual ComboBox CreateControl()
        {
            return new InplaceComboBox();
        }

        /// <summary>
        /// Ends the edit, passing true when the selected item equals the starting text, and false
        /// after copying a different item into the box.
        /// </summary>
        private void OnIndexChanged(object sender, System.EventArgs e)
        {
            bool result = false;
            string selectedItem = ComboBox.SelectedItem as string;

            if (selectedItem != BeforeValue)
            {
                ComboBox.Text = selectedItem;
            }
            else
            {
                result = true;
            }

            EndEdit(result);

            return;
        }
    }
}
