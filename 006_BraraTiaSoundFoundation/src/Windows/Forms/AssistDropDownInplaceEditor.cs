/*
 * Edits a value in place with an editable combo box whose drop-down list narrows, as the user
 * types, to the choices that begin with the typed text, ignoring case. BeginEdit builds the combo
 * box, fills it with the choices, preselects one and sets the starting text; each text change then
 * runs UpdateText, which rebuilds the list. The valueUpdating, selectingByKey and initializing
 * flags pass state between the event handlers and UpdateText. GetValue returns the raw text, and
 * Modified compares that text with the text present when editing began.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;

using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// ドロップダウン型インプレスエディタ(補助機能付き)
    /// </summary>
    public class AssistDropDownInplaceEditor : InplaceEditor
    {
        #region 変数

        /// <summary>
        /// コンボボックス
        /// </summary>
        private ComboBox comboBox;

        /// <summary>
        /// 編集開始時の値
        /// </summary>
        private string initialValue;

        /// <summary>
        /// 値更新中フラグ
        /// </summary>
        private bool valueUpdating;

        /// <summary>
        /// キー操作による選択中フラグ
        /// </summary>
        private bool selectingByKey;

        /// <summary>
        /// 初期化中フラグ(全ての選択肢を表示する)
        /// </summary>
        private bool initializing;

        /// <summary>
        /// 選択肢
        /// </summary>
        private IParameterValue[] values;
        #endregion // 変数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AssistDropDownInplaceEditor()
            : base(true)
        {
        }

        /// <summary>
        /// 終了処理を行います.
        /// </summary>
        public override void Dispose()
        {
            // Focus goes back to the owner control before the combo box is removed and disposed;
            // clearing the field afterwards makes Modified return false.
            OwnerCtrl.Focus();
            OwnerCtrl.Controls.Remove(this.comboBox);
            this.comboBox.Hide();
            this.comboBox.Dispose();
            this.comboBox = null;
        }

        /// <summary>
        /// 編集された値を取得します.
        /// </summary>
        /// <returns>編集された値</returns>
        public override object GetValue()
        {
            // The typed text is returned as is, so it need not be one of the choices.
            return this.comboBox.Text;
        }

        /// <summary>
        /// 編集を開始します.
        /// </summary>
        /// <param name="rect">矩形</param>
        /// <param name="text">テキスト</param>
        /// <param name="readOnly">ReadOnlyかどうか</param>
        /// <returns>編集を開始できたかどうか</returns>
        public override bool BeginEdit(Rectangle rect, string text, bool readOnly)
        {
            ComboBox comboBox = null;

            // Readonlyの場合
            if (readOnly)
            {
                return false;
            }

            comboBox = null;

            // 引数をキャストして選択肢を取得する
            DropDownInplaceEditor.Argument argument = Arguments as DropDownInplaceEditor.Argument;
            // The choices are kept in a field so that UpdateText can filter them again on every
            // text change.
            this.values = argument.Items;

            // コントロールを作成
            comboBox               = CreateControl();
            comboBox.Bounds        = rect;
            comboBox.PreviewKeyDown += new PreviewKeyDownEventHandler( OnPreviewKeyDown );
            comboBox.KeyDown       += new KeyEventHandler( this.OnKeyDown );
            comboBox.KeyPress      += new KeyPressEventHandler( this.OnKeyPress );
            comboBox.LostFocus     += new EventHandler( this.OnLostFocus );
            comboBox.MouseDown     += new MouseEventHandler( this.OnMouseDown );
            comboBox.Parent         = OwnerCtrl;
            comboBox.MaxDropDownItems    = 12;
            comboBox.DropDownStyle = ComboBoxStyle.DropDown;

            foreach ( IParameterValue value in this.values)
            {
                // The list holds display strings, not the value objects, so GetValue and the
                // filter both work on text.
                comboBox.Items.Add(value.ToString());
            }

            comboBox.DroppedDown = true;
            comboBox.Show();
            comboBox.Focus();
            // The handler is attached only after the items are added and the list is opened, so
            // building the list does not trigger filtering.
            comboBox.TextChanged += new EventHandler(this.OnTextChanged);
            // With initializing set, the selection and text changes below make UpdateText match
            // every choice, so the full list is shown at first.
            this.initializing = true;
            // The field has to be set before the selection and text are assigned, because
            // UpdateText, run from TextChanged, reads this.comboBox.
            this.comboBox = comboBox;

            if (argument.EnabledIndex)
            {
                // An index outside the choices is ignored; the value-matching branch is not tried
                // as a fallback.
                if (argument.Index >= 0 && argument.Index < this.values.Length)
                {
                    comboBox.SelectedIndex = argument.Index;
                }
            }
            else
            {
                foreach (IParameterValue value in this.values)
                {
                    if ( value.Value.ToString() == InitialValue.Value.ToString() )
                    {
                        comboBox.SelectedItem = value;
                        break;
                    }
                }
            }

            // 入力値がない場合初期化する
            if (text != null)
            {
                comboBox.Text = text;
                // Puts the caret after the text passed in; if editing began with the edit-begin
                // key, the whole text is selected instead.
                comboBox.SelectionStart = text.Length;
                comboBox.SelectionLength = 1;

                if (BeginByEditBeginKey)
                {
                    comboBox.SelectAll();
                }
            }
            else
            {
                // With no text passed in, the text starts as the initial value in string form and
                // is fully selected, so typing replaces it.
                text = InitialValue.Value.ToString();
                comboBox.Text = text;
                comboBox.SelectAll();
            }

            this.initializing = false;
            // Recorded after all setup, so Modified only reports changes the user makes.
            this.initialValue = text;
            return true;
        }
        
        /// <summary>
        /// 値のリストを取得します.
        /// </summary>
        protected IParameterValue[] Values
        {
            get { return this.values; }
        }

        /// <summary>
        /// コントロールを作成します.
        /// </summary>
        /// <returns>作成したコントロール</returns>
        protected virtual ComboBox CreateControl()
        {
            return new InplaceComboBox();
        }

        /// <summary>
        /// キー入力イベントを処理します.
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">引数</param>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
            base.OnKeyDown(sender, e);

            switch ( e.KeyCode )
            {
            case Keys.Up:
            case Keys.Down:
                // Moving through the list with Up or Down changes the text; this flag stops that
                // change from filtering the list down to the one item reached.
                this.selectingByKey = true;
                break;
            }
        }

        /// <summary>
        /// キーを押下したときのイベントを処理します.
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">引数</param>
        protected override void OnKeyPress( object sender, KeyPressEventArgs e )
        {
            base.OnKeyPress(sender, e);

            switch ( e.KeyChar )
            {   
            case '\\':
                // 保留文字の入力抑止
                e.Handled = true;
                break;
            }
        }

        /// <summary>
        /// テキストが更新された時のイベントを処理します.
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">引数</param>
        private void OnTextChanged(object sender, EventArgs e)
        {
            // キー操作による選択以外の場合のみフィルタ更新
            if ( !this.selectingByKey )
            {
                UpdateText();
            }
            // Cleared after every change, so only the change right after an Up or Down key skips
            // filtering.
            this.selectingByKey = false;
        }

        /// <summary>
        /// 値の編集中かどうかを取得または設定します.
        /// </summary>
        public override bool Modified
        {
            get
            {
                if ( this.comboBox != null )
                {
                    // Compares text only; picking a choice whose text equals the starting text
                    // counts as unchanged.
                    if ( this.comboBox.Text != this.initialValue )
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// テキストを更新します。
        /// </summary>
        private void UpdateText()
        {
            // 更新中のイベントは無視する
            if ( this.valueUpdating )
            {
                // Rebuilding the items and restoring the text below raises TextChanged again; this
                // guard stops that nested call.
                return;
            }
            this.valueUpdating = true;

            // Text and selection are saved first because clearing the items and the selection can
            // change them; they are restored at the end.
            String v_initInputText  = this.comboBox.Text;
            int v_initInputPosition = this.comboBox.SelectionStart;
            int v_initInputLength   = this.comboBox.SelectionLength;
            List<String> v_matchingList = new List<String>();

            // 一致しているパターンを取得する
            Regex v_matchingPattern = null;
            // Anchored prefix match on the escaped, lowercased input, with each choice also
            // lowercased: input "Ab" gives "^ab", which matches "abc" and "ABX" but not "cab".
            String v_escapedString = "^" + Regex.Escape(v_initInputText.ToLower());

            // 初期化中は全ての選択肢を表示する
            if ( this.initializing )
            {
                v_escapedString = ".*";
            }

            try
            {
                v_matchingPattern = new Regex(v_escapedString);
                foreach ( IParameterValue value in this.values)
                {
                    if ( v_matchingPattern.IsMatch(value.ToString().ToLower()) )
                    {
                        v_matchingList.Add(value.ToString());
                    }
                }
            }
            catch{}

            // 空白文字を追加
            if (v_matchingList.Count <= 0) v_matchingList.Add(string.Empty);
            
            this.comboBox.Items.Clear();
            this.comboBox.Items.AddRange(v_matchingList.ToArray());
            this.comboBox.SelectedIndex = -1;
            this.comboBox.SelectedItem  = null;
            // The list is reopened after every rebuild so the filtered choices stay visible while
            // typing.
            this.comboBox.DroppedDown   = true;
            this.comboBox.Text          = v_initInputText;
            this.comboBox.SelectionStart  = v_initInputPosition;
            this.comboBox.SelectionLength = v_initInputLength;
            this.valueUpdating = false;
        }
    }
}
