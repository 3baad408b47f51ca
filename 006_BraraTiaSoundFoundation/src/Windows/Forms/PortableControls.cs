/*
 * Provides Windows Forms support for interacting with controls: an operator base class bound to an
 * OperatableControl, and a family of in-place editors that lay a TextBox over an owner control to
 * edit one parameter value. An editor's BeginEdit creates and shows the text box and wires its
 * key, mouse and focus events back to the editor. EndEdit validates GetValue against
 * ParameterManipulator, writes the value when it is valid, clears the manipulator and asks the
 * Owner to end editing. Modified decides whether Return, Tab and focus loss commit or cancel.
 * InputInplaceEditor turns Tab, Return and arrow keys into owner caret moves once an edit closes,
 * and the integer and ulong editors add mouse-wheel stepping.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;
using System.Drawing;
using System;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// Base for input operators on an OperatableControl; every bool handler returns true and every
    /// void handler does nothing, so a subclass overrides only the events it handles.
    /// </summary>
    public class OperatableControlOperator
    {
        private OperatableControl _OperatableControl;
        public OperatableControlOperator(OperatableControl control)
        {
            OperatableControl = control;
        }

        /// <summary>
        /// Because this constructor is private, subclasses cannot chain to it and must pass a
        /// control through the public constructor.
        /// </summary>
        private OperatableControlOperator()
        {
        }

        internal protected virtual void Initialize(Point beginPoint)
        {
        }

        internal protected virtual bool OnMouseDown(MouseEventArgs e)
        {
            return true;
        }

        internal protected virtual bool OnMouseUp(MouseEventArgs e)
        {
            return true;
        }

        internal protected virtual bool OnMouseMove(MouseEventArgs e)
        {
            return true;
        }

        internal protected virtual bool OnMouseWheel(MouseEventArgs e)
        {
            return true;
        }

        internal protected virtual void OnDoubleClick(MouseEventArgs e)
        {
        }

        internal protected virtual void OnKeyDown(KeyEventArgs e)
        {
        }

        internal protected virtual void OnKeyUp(KeyEventArgs e)
        {
        }

        internal protected virtual void OnKeyPress(KeyPressEventArgs e)
        {
        }

        internal protected virtual void OnDragDrop(DragEventArgs e)
        {
        }

        internal protected virtual void OnDragOver(DragEventArgs e)
        {
        }

        internal protected virtual void OnDragEnter(DragEventArgs e)
        {
        }

        internal protected virtual void OnDragLeave(System.EventArgs e)
        {
        }

        internal protected virtual void OnEventLoop(MouseEventArgs e)
        {
        }

        internal protected virtual void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
        }

        internal protected virtual bool OnLostFocus(System.EventArgs e)
        {
            return true;
        }

        internal protected virtual void OnTimer(System.EventArgs e)
        {
        }

        internal protected virtual void OnAnimation(System.EventArgs e)
        {
        }

        protected OperatableControl OperatableControl
        {
            get
            {
                return _OperatableControl;
            }

            set
            {
                _OperatableControl = value;
            }
        }

        /// <summary>
        /// Returns the same object as OperatableControl.
        /// </summary>
        protected OperatableControl OwnerControl
        {
            get
            {
                return OperatableControl;
            }
        }

        /// <summary>
        /// Converts screen coordinates into the client coordinates of the bound control through
        /// PointToClient.
        /// </summary>
        protected Point ToClientPoint(int x, int y)
        {
            return OperatableControl.PointToClient(new Point(x, y));
        }

        protected Point ToClientPoint(Point point)
        {
            return OperatableControl.PointToClient(point);
        }
    }

    /// <summary>
    /// String-keyed lookup of editors that adds no members to Dictionary.
    /// </summary>
    public class InplaceEditorDictionary : System.Collections.Generic.Dictionary<string, InplaceEditor>
    {
    }

    /// <summary>
    /// Base in-place editor: subclasses supply BeginEdit, GetValue and Modified, while this class
    /// drives validation, the write-back and the hand-off to Owner when editing ends.
    /// </summary>
    public class InplaceEditor
    {
        private bool _Permanent = true;                     // エディター作成後に対象のパラメーターマニピュレーターは存在するか
        private bool _RetryEditIfFailure, _BeginByEditBeginKey, _EditEnd;    // _BeginByEditBeginKey は EditKeyが編集可能か。入力モードに落とすかの判定で使用
        private IInplaceOwner _Owner;
        private System.Windows.Forms.Control _OwnerCtrl;
        private IParameterValue _ParameterManipulator;
        private IParameterValue _InitialValue;
        private IInplaceEditorArgument _Arguments;          // 現在のエディターのパラメータマニピュレータークラスが編集可能かの判定がインプレースエディタに移行したので引数に渡す

        public InplaceEditor(bool permanent) { _Permanent = permanent; }
        public IInplaceOwner Owner { get { return _Owner; } set { _Owner = value; } }
        public System.Windows.Forms.Control OwnerCtrl { get { return _OwnerCtrl; } set { _OwnerCtrl = value; } }
        public IParameterValue ParameterManipulator { get { return _ParameterManipulator; } set { _ParameterManipulator = value; }  }
        public bool Permanent { get { return _Permanent; } }
        /// <summary>
        /// Always true here; subclasses may override it.
        /// </summary>
        public virtual bool CanImmediateEdit { get { return true; } }
        public virtual IParameterValue InitialValue { get { return _InitialValue; } set { _InitialValue = value; } }
        public IInplaceEditorArgument Arguments { get { return _Arguments; } set { _Arguments = value; } }
        public bool BeginByEditBeginKey { get { return _BeginByEditBeginKey; } set { _BeginByEditBeginKey = value; } }
        public virtual bool RetryEditIfFailure { get { return _RetryEditIfFailure; } set { _RetryEditIfFailure = value; } }
        /// <summary>
        /// Always false in the base class, so the parameterless EndEdit cancels unless a subclass
        /// reports a change.
        /// </summary>
        public virtual bool Modified { get { return false; } }

        public virtual void Dispose() { }
        /// <summary>
        /// Returning false means no editing control was created; the concrete editors return true
        /// only after creating and showing their text box.
        /// </summary>
        public virtual bool BeginEdit(Rectangle rect, string text, bool readOnly)
        {
            return false;
        }

        /// <summary>
        /// Commits only when Modified is true; otherwise the edit is cancelled and nothing is
        /// written.
        /// </summary>
        public void EndEdit()
        {
            bool cancel = Modified ? false : true;

            EndEdit(cancel);
        }

        /// <summary>
        /// Returns false without doing anything while an EndEdit is already running; otherwise it
        /// returns whatever Owner.EndEdit returns, so Owner must be set before this is called.
        /// </summary>
        public bool EndEdit(bool cancel)
        {
            if (_EditEnd) return false;         // 編集中のインプレースエディタを閉じようとしてるので無視する。

            _EditEnd = true;            // 念のため二重処理避けるのフラグ

            ValidationResult validationResult = null;
            object newValue = null;
            if (ParameterManipulator != null && !cancel)
            {
                // A null value from GetValue (the base behaviour) skips validation and leaves the
                // parameter untouched.
                newValue = GetValue();
                if (newValue != null)
                {
                    validationResult = ParameterManipulator.ValidateValue(newValue);

                    if (validationResult.IsValid)
                    {
                        ParameterManipulator.Value = newValue;
                    }
                    else
                    {
                        // An invalid value is reported and not written, but editing still closes
                        // below.
                        MessageBox.Show(validationResult.ToString());
                    }
                }
            }

            // Cleared before the owner is notified, so a later EndEdit on this editor has nothing
            // to write to.
            ParameterManipulator = null;

            bool result = Owner.EndEdit();
            // Reset so the same editor can be ended again after a new BeginEdit.
            _EditEnd = false;
            return result;
        }

        public virtual object GetValue()
        {
            return null;
        }

        /// <summary>
        /// Clicking inside the edit box switches to the mode in which arrow keys and Return stay
        /// inside the text instead of moving the owner's caret.
        /// </summary>
        protected void OnMouseDown(object sender, MouseEventArgs e)
        {
            BeginByEditBeginKey = true;
        }

        /// <summary>
        /// Losing focus commits when Modified is true and cancels otherwise.
        /// </summary>
        protected void OnLostFocus(object sender, EventArgs e)
        {
            EndEdit();
        }

        /// <summary>
        /// Tab is caught in PreviewKeyDown and ends the edit, committing only when Modified is
        /// true.
        /// </summary>
        protected void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Keys key = e.KeyCode;
            switch(key)
            {
                case Keys.Tab:
                    {
                        EndEdit(Modified ? false : true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Return commits when modified, Escape always cancels, and only those two keys are marked
        /// handled; every other key is left to the text box.
        /// </summary>
        protected virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
            Keys key = e.KeyCode;
            if (key == Keys.Return)
            {
                EndEdit(Modified ? false : true);
            }
            else if (key == Keys.Escape)
            {
                EndEdit(true);
            }
            else
            {
                return;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Tab is suppressed as well, because the editors turn on AcceptsTab for a multiline box,
        /// where the character would otherwise be inserted.
        /// </summary>
        protected virtual void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter || e.KeyChar == (char)Keys.Tab || e.KeyChar == (char)Keys.Escape)
            {
                // エンターキーでの改行を防ぐ
                e.Handled = true;
            }
        }

        /// <summary>
        /// All clipboard capabilities are false in the base editor.
        /// </summary>
        public virtual bool CanCut { get { return false; } }
        public virtual bool CanCopy { get { return false; } }
        public virtual bool CanPaste { get { return false; } }
        public virtual bool CanDelete { get { return false; } }

		public class InplaceTextBox : TextBox
		{
            // キーを押したときに改行が入ることを防ぐ。しかしそれだけでは足りないので、KeyPressEventHandlerもオーバーライド必要
			protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
			{
				// Returning false without calling the base skips command-key processing, so keys
				// reach KeyDown and KeyPress as ordinary key events.
				return false;
			}
		}

		public class InplaceComboBox : ComboBox
		{
			/// <summary>
			/// Same command-key bypass as InplaceTextBox, applied to a combo box.
			/// </summary>
			protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
			{
				return false;
			}
		}
    };

	/// <summary>
	/// Adds spreadsheet-style navigation: when an edit ends through Tab, Return or an arrow key,
	/// the owner's caret moves, unless the edit began with the edit-begin key or a click.
	/// </summary>
	public class InputInplaceEditor : InplaceEditor
	{
		public InputInplaceEditor(bool permanent) : base(permanent)
		{
		}

        /// <summary>
        /// Example: with BeginByEditBeginKey false, Return with no Shift becomes Down and goes to
        /// Action(Down), which ends the edit and moves the caret down. With BeginByEditBeginKey
        /// true, Return only ends the edit, and arrow keys return unhandled so the text box moves
        /// its own caret.
        /// </summary>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
            Keys key = e.KeyCode;
            switch (key)
            {
                case Keys.Return:
                    {
                        if (!BeginByEditBeginKey)
                        {
                            key = e.Shift ? Keys.Up : Keys.Down;
                        }
                        break;
                    }

                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    {
                        if (BeginByEditBeginKey)
                        {
                            return;
                        }
                        break;
                    }
            }

            // In Keys, Tab is 9, Return is 13 and Escape is 27, while the arrow keys start at 37,
            // so this branch handles only Tab and Return and leaves other low codes unhandled.
            if ((int)key <= (int)Keys.Return)
            {
                if (key == Keys.Tab)
                {
                    Action(Keys.Tab, e.Shift ? CaretMove.Left : CaretMove.Right);
                }
                else if (key == Keys.Return)
                {
                    // もし入力された値が不正であればエディター行程を破棄
                    EndEdit(Modified ? false : true);
                }
                else
                {
                    return;
                }
            }
            else if (key == Keys.Escape)
            {
                EndEdit(true);
            }
            else
            {
                switch (key)
                {
                    case Keys.Left:
                        {
                            Action(Keys.Left, CaretMove.Left);
                            break;
                        }
                    case Keys.Right:
                        {
                            Action(Keys.Right, CaretMove.Right);
                            break;
                        }
                    case Keys.Up:
                        {
                            Action(Keys.Up, CaretMove.Up);
                            break;
                        }
                    case Keys.Down:
                        {
                            Action(Keys.Down, CaretMove.Down);
                            break;
                        }
                    default:
                        {
                            return;
                        }
                }
            }

            e.Handled = true;
        }

        // 編集を終了できたらキャレットを移動する
        void Action(Keys key, CaretMove move)
        {
            if (key == Keys.Tab)
            {
                if (EndEdit(Modified ? false : true))
                {
                    Owner.MoveCaret(move);
                }
            }
            else
            {
                if (BeginByEditBeginKey)
                {
                    return;
                }

                if (EndEdit(Modified ? false : true))
                {
                    Owner.MoveCaret(move);
                }
            }
        }
    };

    /// <summary>
    /// Edits a value as free text and returns the raw string, which EndEdit passes to
    /// ValidateValue.
    /// </summary>
    public class TextInplaceEditor:InputInplaceEditor
    {
        private TextBox _EditControl;
        public TextInplaceEditor() : base(true)
        { }

        /// <summary>
        /// Needs a prior successful BeginEdit, because _EditControl is used without a null check.
        /// </summary>
        public override void Dispose()
        {
            OwnerCtrl.Focus();
            OwnerCtrl.Controls.Remove(_EditControl);
            _EditControl.Hide();
            _EditControl.Dispose();
            _EditControl = null;
        }

        public override object GetValue()
        {
            return _EditControl.Text;
        }

        /// <summary>
        /// Text of the initial value taken in BeginEdit; Modified compares the box contents with
        /// it.
        /// </summary>
        string PrevText;
        /// <summary>
        /// Returns false and creates nothing when readOnly is set. InitialValue must be set first,
        /// since its Value is read to fill PrevText.
        /// </summary>
        public override bool BeginEdit(Rectangle rect, string text, bool readOnly)
        {
            TextBox editor = null;
            if (readOnly == false)
            {
                editor = new TextInplaceEditor.InplaceTextBox();
                editor.AcceptsTab = true;
                editor.Multiline = true;
                editor.Bounds = rect;
                editor.Parent = OwnerCtrl;
                editor.WordWrap = false;

                editor.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
                editor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnKeyPress);
                editor.MouseDown += new System.Windows.Forms.MouseEventHandler(OnMouseDown);
                editor.LostFocus += new EventHandler(OnLostFocus);
                editor.Show();
                editor.Focus();
                PrevText = InitialValue.Value.ToString();

                // Given text is shown with the caret after it (for "ab", SelectionStart is 2) and
                // is fully selected in edit-begin-key mode; with null text, the previous value is
                // shown fully selected.
                if(text != null)
                {
                editor.Text = text;
                editor.SelectionStart = text.Length;
                editor.SelectionLength = 1;
                if (BeginByEditBeginKey)
                {
                    editor.SelectAll();
                }
            }
            else
                {
                    editor.Text = PrevText;
                    editor.SelectAll();
                }
            }
            else
            {
                return false;
            }

            _EditControl = editor;
            return true;
        }

		/// <summary>
		/// True only when an edit box exists and its text differs from PrevText.
		/// </summary>
		public override bool Modified {
			get {
                // エディットできないテキストボックスがModifiedを返したとき
                if (_EditControl == null)
				{
					return false;
				}

				// 入力中のテキストが違えば、編集結果を入手
				if (ControlText != PrevText)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}
        protected string ControlText { get { return _EditControl.Text; } }

    }

	/// <summary>
	/// Edits an integer parameter in a text box and lets the mouse wheel step the value.
	/// </summary>
	public class IntegerInplaceEditor : InputInplaceEditor
	{
        /// <summary>
        /// Static step copied into each instance at construction, so every wheel notch changes the
        /// value by one.
        /// </summary>
        private static int _increase = 1;
		private TextBox _EditControl;
		private int _increaseWheel = _increase;

		public IntegerInplaceEditor() : base(true)
		{}

		public override void Dispose()
		{
			OwnerCtrl.Focus();
			OwnerCtrl.Controls.Remove(_EditControl);
			_EditControl.Hide();
			_EditControl.Dispose();
			_EditControl = null;
		}

		/// <summary>
		/// int.Parse throws FormatException or OverflowException when the text is not an in-range
		/// integer.
		/// </summary>
		public override object GetValue()
		{
			return int.Parse(_EditControl.Text);
		}

		public override bool BeginEdit(Rectangle rect, string text, bool readOnly)
		{
			TextBox editor = null;
			if (readOnly == false)
			{
				editor = new InplaceEditor.InplaceTextBox();
				editor.AcceptsTab = true;
				editor.Multiline = true;
				editor.Bounds = rect;
				editor.Parent = OwnerCtrl;

                editor.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
				editor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnKeyPress);
                editor.LostFocus += new EventHandler(OnLostFocus);
				editor.MouseDown += new System.Windows.Forms.MouseEventHandler(OnMouseDown);
				editor.MouseWheel += new System.Windows.Forms.MouseEventHandler(OnMouseWheel);
				editor.Show();
				editor.Focus();
				if(text == null)
				{
					// The cast throws InvalidCastException if InitialValue does not implement
					// IConstParameterValue.
					text = ((IConstParameterValue)InitialValue).ToString();	// LostFocus からEndEditが行われたときにブランクになる
				}

				editor.Text = text;
				editor.SelectionStart = text.Length;
				editor.SelectionLength = 1;
				if (BeginByEditBeginKey)
				{
					editor.SelectAll();
				}
			}
			else
			{
				return false;
			}

			_EditControl = editor;
			return true;
		}

		/// <summary>
		/// Any failure, whether parsing the text or unboxing InitialValue.Value to int, counts as
		/// not modified. Example: initial 5 and text "7" gives true, while text "abc" gives false,
		/// so Return cancels.
		/// </summary>
		public override bool Modified {
			get {
                int initialValue = 0;
                int controlValue = 0;

				try
				{
					initialValue = (int)InitialValue.Value;
					controlValue = int.Parse(_EditControl.Text);
				}
				catch
				{
                    return false;
				}

				// 入力中の文字列の数値と、編集前の数値が違えば、編集結果を入手。
				if (controlValue != initialValue )
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// The wheel delta is divided by 120 with integer division: one notch (120) gives 1, -240
		/// gives -2, and 60 gives 0. With text "10" and delta -240 the candidate is 8, which is
		/// shown and selected only if InitialValue accepts it; any exception is swallowed and the
		/// text is kept.
		/// </summary>
		protected void OnMouseWheel(object sender, MouseEventArgs e)
		{
            ValidationResult validationResult = null;
			int delta = e.Delta / 120;
            int value = 0;
            try
            {
                value = int.Parse(_EditControl.Text);

                value += _increaseWheel * delta;

                validationResult = InitialValue.ValidateValue(value);
                if (validationResult.IsValid)
                {
                    _EditControl.Text = value.ToString();

                    _EditControl.SelectAll();
                }
            }
            catch
            {
            }
		}
	}

	/// <summary>
	/// ulong counterpart of IntegerInplaceEditor, with the same parsing, Modified and wheel rules.
	/// </summary>
	public class ULongInplaceEditor : InputInplaceEditor
	{
        private static ulong _increase = 1;
		private TextBox _EditControl;
        private ulong _increaseWheel = _increase;

		public ULongInplaceEditor() : base(true)
		{
		}

		public override void Dispose()
		{
			OwnerCtrl.Focus();
			OwnerCtrl.Controls.Remove(_EditControl);
			_EditControl.Hide();
			_EditControl.Dispose();
			_EditControl = null;
		}

		public override object GetValue()
		{
			// ulong.Parse throws on text that is not a non-negative integer within ulong range.
			return ulong.Parse(_EditControl.Text);
		}

		public override bool BeginEdit(Rectangle rect, string text, bool readOnly)
		{
			TextBox editor = null;
			if (readOnly == false)
			{
				editor = new InplaceEditor.InplaceTextBox();
				editor.AcceptsTab = true;
				editor.Multiline = true;
				editor.Bounds = rect;
				editor.Parent = OwnerCtrl;

                editor.KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
				editor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(OnKeyPress);
                editor.LostFocus += new EventHandler(OnLostFocus);
				editor.MouseDown += new System.Windows.Forms.MouseEventHandler(OnMouseDown);
				editor.MouseWheel += new System.Windows.Forms.MouseEventHandler(OnMouseWheel);
				editor.Show();
				editor.Focus();
                if (text == null)
                {
                    text = ((IConstParameterValue)InitialValue).ToString();	// LostFocus からEndEditが行われたときにブランクになる
                }

                editor.Text = text;
                editor.SelectionStart = text.Length;
                editor.SelectionLength = 1;
                if (BeginByEditBeginKey)
                {
                    editor.SelectAll();
                }
            }
			else
			{
				return false;
			}

			_EditControl = editor;
			return true;
		}

		public override bool Modified {
			get {
				ulong initialValue = 0;
                ulong controlValue= 0;
				try
				{

					// Unboxing throws unless InitialValue.Value is a boxed ulong, and then
					// Modified reports false.
					initialValue = (ulong)InitialValue.Value;
					controlValue = ulong.Parse(_EditControl.Text);
				}
				catch
				{
                    return false;
				}

				// 入力中の文字列の数値と、編集前の数値が違えば、編集結果を入手。
				if (controlValue != initialValue )
				{
					return true;
				}

				return false;
			}
		}

		protected void OnMouseWheel(object sender, MouseEventArgs e)
		{
            ValidationResult validationResult = null;
			// The magnitude of the delta is kept as a ulong because that type cannot hold a
			// negative number; the sign of e.Delta then chooses subtraction or addition, so -120
			// gives delta 1 and subtracts one step.
			ulong delta = (ulong)System.Math.Abs(e.Delta)/ 120;
            ulong value = 0;

			try
			{
				value = ulong.Parse(_EditControl.Text);

				if(e.Delta < 0)
                {
                    value -= (ulong)_increaseWheel * delta;
                }
                else
                {
                   value += (ulong)_increaseWheel * delta; 
                }

                // The stepped value is checked against the initial parameter before it replaces
                // the text.
                validationResult = InitialValue.ValidateValue(value);
                if (validationResult.IsValid)
                {
                    _EditControl.Text = value.ToString();

                    _EditControl.SelectAll();
                }
			}
			catch
			{
			}
		}
	}
};
