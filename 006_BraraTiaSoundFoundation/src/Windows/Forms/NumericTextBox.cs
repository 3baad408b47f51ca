/*
 * Gives a TextBox integer-only entry within Minimum and Maximum. Validation happens on three
 * occasions. Each keystroke is tested by building the text it would produce and refusing it if it
 * cannot become a valid in-range number. The mouse wheel steps the value by WheelValue per notch
 * and clamps it to the range. Leaving the box or pressing Enter passes the text through triming,
 * which falls back to the text captured on entry when the result is unparsable or out of range.
 * Enter also raises Finished.
 */
using System;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// 整数値入力用のTextBoxです。
    /// </summary>
    public class NumericTextBox : System.Windows.Forms.TextBox
    {
        /// <summary>
        /// Raised only after Enter has already normalised Text through triming.
        /// </summary>
        public event EventHandler Finished;

        /// <summary>
        /// 指定可能な整数の最小値を取得／設定します。
        /// </summary>
        public int Minimum
        {
            get { return m_minimum; }
            set { m_minimum = value; }
        }
        /// <summary>
        /// 指定可能な整数の最大値を取得／設定します。
        /// </summary>
        public int Maximum
        {
            get { return m_maximum; }
            set { m_maximum = value; }
        }
        /// <summary>
        /// マウスホイールで調節したときの値の増減量を取得／設定します。
        /// </summary>
        public int WheelValue
        {
            get { return m_wheelValue; }
            set { m_wheelValue = value; }
        }
        /// <summary>
        /// When false, OnKeyPress lets every character through, but triming still checks the text
        /// on leave and on Enter.
        /// </summary>
        public bool Validate
        {
            get { return _validate; }
            set { _validate = value; }
        }
        private int m_minimum = Int32.MinValue;
        private int m_maximum = Int32.MaxValue;
        private int m_wheelValue = 1;
        private bool _validate = true;

        /// <summary>
        /// Snapshot taken in OnEnter; triming restores it when the edited text is rejected.
        /// </summary>
        private string lastValue = String.Empty;

        #region component designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        public NumericTextBox()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        protected override void OnEnter(EventArgs e)
        {
            // Records the last accepted text so it can be restored when the user leaves with an
            // invalid entry.
            lastValue = this.Text;
        }

        protected override void OnLeave(EventArgs e)
        {
            // Out-of-range or unparsable text reverts to the snapshot taken on entry.
            this.Text = triming(this.Text);
            base.OnLeave(e);
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter commits the text the same way leaving does, then notifies listeners;
                // marking it handled keeps the key from being processed further.
                Text = triming(Text);

                if (Finished != null)
                {
                    Finished(this, new EventArgs());
                }

                e.Handled = true;
            }
        }


        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (this._validate)
            {
                string result = null;

                char ch = e.KeyChar;

                // Character code 8 inserts nothing; the current text is tested as it stands.
                if (ch != 8)
                {
                    switch (ch)
                    {
                        case '-':
                        case '0':
                        case '1':
                        case '2':
                        case '3':
                        case '4':
                        case '5':
                        case '6':
                        case '7':
                        case '8':
                        case '9':

                            // Builds the candidate text by replacing the selection with the typed
                            // character. With Text "12", SelectionStart 1, SelectionLength 1 and
                            // key '5', the candidate is "15".
                            result = this.Text;
                            result = result.Remove(this.SelectionStart, this.SelectionLength);
                            result = result.Insert(this.SelectionStart, ((char)ch).ToString());
                            break;
                        default:

                            e.Handled = true;
                            return;
                    }
                }
                else
                {
                    result = this.Text;
                }

                // A lone minus is allowed so a negative number can be started.
                if (result == "-")
                {
                    return;
                }

                // Accepts "0" or an optional minus followed by a nonzero digit and more digits, so
                // "05", "-0" and "--1" are refused.
                Regex regex = new Regex(@"^([0]|([-]?[1-9][0-9]*))$");

                if (regex.IsMatch(result))
                {
                    int value = -1;

                    // Text that matches the pattern but overflows int, such as "99999999999", is
                    // refused.
                    if (!int.TryParse(result, out value))
                    {
                        e.Handled = true;
                        return;
                    }

                    // Candidates above Maximum are refused on every keystroke. A positive candidate
                    // below Minimum is kept, since more digits may raise it; triming checks it later.
                    if (value <= Maximum)
                    {
                        // Values at or below zero only move further from Minimum as digits are
                        // added. With Minimum -50, "-6" is kept but "-60" is refused.
                        if (value < Minimum && value <= 0)
                        {
                            e.Handled = true;
                        }

                        return;
                    }
                }

                // Reached for text that fails the pattern or exceeds Maximum.
                e.Handled = true;
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            try
            {
                bool minus = e.Delta < 0;

                // Counts whole wheel notches of 120: Delta 240 with WheelValue 5 steps by 10,
                // while a Delta below 120 steps by 0.
                uint addval = (uint)Math.Abs(e.Delta) / 120;
                int value = 0;

                // Text that does not parse throws, and the empty catch leaves Text unchanged.
                value = int.Parse(this.Text);

                int amo = this.WheelValue * (int)addval;

                if (!minus)
                {
                    value += amo;

                    // The result is clamped at the range edge: with Maximum 100, text 95 and a
                    // step of 10, Text becomes 100.
                    if (value >= Maximum)
                    {
                        value = Maximum;
                    }
                }
                else
                {
                    value -= amo;

                    if (value < Minimum)
                    {
                        value = Minimum;
                    }
                }

                this.Text = value.ToString();

                // Selecting the new text lets the next typed digit replace it.
                this.SelectAll();
            }
            catch
            {
            }
        }

        private string triming(string value)
        {
            int ret = 0;

            // The one-pass loop lets each failed check break out to the fallback. With Minimum 1
            // and Maximum 100, "150" returns lastValue while "42" returns "42".
            do
            {
                if (!int.TryParse(value, out ret))
                {
                    break;
                }

                if (ret < Minimum)
                {
                    break;
                }

                if (ret > Maximum)
                {
                    break;
                }

                return value;

            } while (false);

            return this.lastValue;
        }
    }
}
