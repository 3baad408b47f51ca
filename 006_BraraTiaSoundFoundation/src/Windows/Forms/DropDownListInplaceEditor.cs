/*
 * Edits a value in place by letting the user pick one entry from a fixed drop-down list, with no
 * typing. BeginEdit binds the combo box to the choices passed in Argument, preselects an entry by
 * index or by a value match, and opens the list. Committing a selection ends editing at once;
 * GetValue then returns the selected entry's underlying Value. The nested Argument class carries
 * the choices and an optional index to preselect.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// ドロップダウンリスト型インプレスエディタ
    /// </summary>
    public class DropDownListInplaceEditor : InplaceEditor
    {
        #region 変数

        /// <summary>
        /// コンボボックス
        /// </summary>
        private ComboBox comboBox;

        /// <summary>
        /// 値のリスト
        /// </summary>
        private IParameterValue[] values;
        #endregion // 変数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DropDownListInplaceEditor()
        : base(true)
        {
        }

        /// <summary>
        /// 終了処理を行います.
        /// </summary>
        public override void Dispose()
        {
            // Focus goes back to the owner control before the combo box is removed; clearing the
            // field makes Modified return false afterwards.
            OwnerCtrl.Focus();
            OwnerCtrl.Controls.Remove( this.comboBox );
            this.comboBox.Hide();
            this.comboBox.Dispose();
            this.comboBox = null;
        }

        /// <summary>
        /// 値を取得します.
        /// </summary>
        /// <returns>値</returns>
        public override object GetValue()
        {
            // Because the list is bound to the value array, SelectedItem is the IParameterValue
            // itself; null is returned when nothing is selected.
            IParameterValue value = this.comboBox.SelectedItem as IParameterValue;

            if ( value == null )
                return null;

            return value.Value;
        }

        /// <summary>
        /// 編集を開始します.
        /// </summary>
        /// <param name="rect">矩形</param>
        /// <param name="text">初期値</param>
        /// <param name="readOnly">ReadOnlyかどうか</param>
        /// <returns>編集を開始できたかどうか</returns>
        public override bool BeginEdit( Rectangle rect, string text, bool readOnly )
        {
            ComboBox comboBox = null;

            // 標準のコントロールの場合はReadonlyで使用させない
            if ( readOnly )
                return false;

            comboBox = null;

            comboBox = CreateControl();
            comboBox.Bounds = rect;

            // コントロールをセットアップ
            comboBox.Parent      = OwnerCtrl;
            comboBox.MaxDropDownItems = 12;
            // DropDownList style permits only listed entries, so the result is always one of the
            // supplied values or null.
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.PreviewKeyDown +=new PreviewKeyDownEventHandler(OnPreviewKeyDown);
            comboBox.KeyDown    += new KeyEventHandler( this.OnKeyDown );
            comboBox.KeyPress   += new KeyPressEventHandler( this.OnKeyPress );
            comboBox.LostFocus  += new EventHandler( this.OnLostFocus );
            // SelectionChangeCommitted is raised by a user choice rather than by the preselection
            // in code, so setting the starting selection does not end editing.
            comboBox.SelectionChangeCommitted += new EventHandler( this.OnSelectionChangeCommitted );

            // 引数をキャストして値リストを取得する
            Argument argument = Arguments as Argument;
            this.values = argument.Items;
            comboBox.DataSource = this.values;

            if ( argument.EnabledIndex )
            {
                if ( argument.Index >= 0 && argument.Index < this.values.Length )
                {
                    // An out-of-range index leaves the selection as binding set it, and value
                    // matching is skipped: with three items and Index 5, neither branch selects
                    // anything.
                    comboBox.SelectedIndex = argument.Index;
                }
            }
            else
            {
                foreach ( IParameterValue value in this.values )
                {
                    // Matches by string form, so a value 1 matches an initial value of "1"; the
                    // first match wins.
                    if ( value.Value.ToString() == InitialValue.Value.ToString() )
                    {
                        comboBox.SelectedItem = value;
                        break;
                    }
                }
            }

            comboBox.DroppedDown = true;
            comboBox.Show();
            comboBox.Focus();

            this.comboBox = comboBox;

            return true;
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
                    // Reference comparison between the selected object and InitialValue; a
                    // different object with an equal value still counts as modified.
                    if ( this.comboBox.SelectedItem != InitialValue )
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// コントロールを作成します.
        /// </summary>
        /// <returns>作成するコントロール</returns>
        protected virtual ComboBox CreateControl()
        {
            return new InplaceComboBox();
        }

        /// <summary>
        /// SelectionChangeCommitedイベントを処理します.
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">引数</param>
        private void OnSelectionChangeCommitted( object sender, EventArgs e )
        {
            // A committed choice ends editing right away, without waiting for Enter or loss of
            // focus.
            EndEdit( false );
        }

        /// <summary>
        /// インプレスエディタに必要な引数
        /// </summary>
        public class Argument : IInplaceEditorArgument
        {
            #region インプレスエディタの機能

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="items">値リスト</param>
            public Argument(IParameterValue[] items)
            {
                this.Items = items;
            }

            /// <summary>
            /// 値リスト
            /// </summary>
            public IParameterValue[] Items
            {
                get { return values; }
                set { this.values = value; }
            }

            /// <summary>
            /// インデックスが有効かどうか
            /// </summary>
            public bool EnabledIndex
            {
                get { return enabledIndex; }
                set { this.enabledIndex = value; }
            }

            /// <summary>
            /// ドロップダウンリストに表示するインデックス
            /// </summary>
            public int Index
            {
                get { return this.index; }
                set
                {
                    this.index = value;
                    // Setting Index switches BeginEdit from value matching to index selection;
                    // EnabledIndex stays true unless it is reset after Index is assigned.
                    EnabledIndex = true;
                }
            }
            #endregion

            #region 変数
            /// <summary>
            /// ドロップダウンリストにフォーカスを合わせるインデックス
            /// </summary>
            private int index;

            /// <summary>
            /// 値リスト
            /// </summary>
            private IParameterValue[] values;

            /// <summary>
            /// インデックスが有効かどうか
            /// </summary>
            private bool enabledIndex;
            #endregion //変数
        }
    }
}
