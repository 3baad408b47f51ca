/*
 * Code-behind for a color picker view with R, G, B, H, S and V text boxes. Each text box gets the
 * same two handlers. On focus, its whole text is selected. When Enter is pressed, its Text binding
 * is pushed to the source and the text is selected again, so the next keystrokes overwrite the
 * value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// ColorPickerView.xaml の相互作用ロジック
    /// </summary>
    public partial class ColorPickerView : UserControl
    {
        /// <summary>
        /// ColorPickerView制御クラスのコンストラクタです。
        /// </summary>
        public ColorPickerView()
        {
            // Must run before the subscriptions below, because the TextBoxR…TextBoxV fields are
            // only assigned while the XAML is loaded here.
            this.InitializeComponent();

            // テキストボックスがフォーカスを取得した時に選択するように
            this.TextBoxR.GotFocus += this.SelectAfterFocus;

            // テキストボックスのエンターが押された時にソースを更新するように
            this.TextBoxR.KeyDown += this.UpdateSourceAfterEnterKeyDown;

            // テキストボックスがフォーカスを取得した時に選択するように
            this.TextBoxG.GotFocus += this.SelectAfterFocus;

            // テキストボックスのエンターが押された時にソースを更新するように
            this.TextBoxG.KeyDown += this.UpdateSourceAfterEnterKeyDown;

            // テキストボックスがフォーカスを取得した時に選択するように
            this.TextBoxB.GotFocus += this.SelectAfterFocus;

            // テキストボックスのエンターが押された時にソースを更新するように
            this.TextBoxB.KeyDown += this.UpdateSourceAfterEnterKeyDown;

            // テキストボックスがフォーカスを取得した時に選択するように
            this.TextBoxH.GotFocus += this.SelectAfterFocus;

            // テキストボックスのエンターが押された時にソースを更新するように
            this.TextBoxH.KeyDown += this.UpdateSourceAfterEnterKeyDown;

            // テキストボックスがフォーカスを取得した時に選択するように
            this.TextBoxS.GotFocus += this.SelectAfterFocus;

            // テキストボックスのエンターが押された時にソースを更新するように
            this.TextBoxS.KeyDown += this.UpdateSourceAfterEnterKeyDown;

            // テキストボックスがフォーカスを取得した時に選択するように
            this.TextBoxV.GotFocus += this.SelectAfterFocus;

            // テキストボックスのエンターが押された時にソースを更新するように
            this.TextBoxV.KeyDown += this.UpdateSourceAfterEnterKeyDown;
        }

        #region SetUp

        /// <summary>
        /// テキストボックスのフォーカスが取得されたとき
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">RoutedEventArgs</param>
        private void SelectAfterFocus(object sender, RoutedEventArgs e)
        {
            // The handler is shared by all six boxes, so the sender identifies the box; a sender
            // that is not a TextBox becomes null and is ignored by SelectAllText.
            this.SelectAllText(sender as TextBox);
        }

        /// <summary>
        /// テキストボックスでキーが押されたとき
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">KeyEventArgs</param>
        private void UpdateSourceAfterEnterKeyDown(object sender, KeyEventArgs e)
        {
            // Key.Return and Key.Enter are the same enum value in WPF, so this catches the main
            // Enter key; all other keys fall through to normal text editing.
            if (e.Key == Key.Return)
            {
                this.UpdateSource(sender as TextBox);
            }
        }

        #endregion

        /// <summary>
        /// テキストボックス内の文字列を全て選択状態にします。
        /// </summary>
        /// <param name="textBox">対象のテキストボックス</param>
        private void SelectAllText(TextBox textBox)
        {
            if (textBox == null)
            {
                return;
            }

            // SelectAll is queued at DataBind priority instead of being called inside the GotFocus
            // handler, so the selection is applied after the current focus event has finished
            // dispatching.
            this.Dispatcher.BeginInvoke(
                new System.Action(textBox.SelectAll),
                DispatcherPriority.DataBind,
                null);
        }

        /// <summary>
        /// ソースを手動アップデートする。
        /// </summary>
        /// <param name="textBox">対象のテキストボックス</param>
        private void UpdateSource(TextBox textBox)
        {
            if (textBox == null)
            {
                return;
            }

            // テキストのバインディングを取得してソースを更新する
            BindingExpression bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);

            // A box whose Text has no binding gets no update and no reselection.
            if (bindingExpression == null)
            {
                return;
            }

            // Pushes the typed text to the bound source immediately, rather than waiting for
            // whatever trigger the binding itself uses; the selection that follows lets the user
            // type the next value straight over it.
            bindingExpression.UpdateSource();

            // 選択
            textBox.SelectAll();
        }


    }
}
