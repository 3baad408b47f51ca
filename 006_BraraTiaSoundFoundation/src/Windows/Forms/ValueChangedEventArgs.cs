/*
 * Holds two flags for a ValueChanged event, fixed at construction: whether the value is final and
 * whether related controls are in step. Unlike the other event data types here, it does not derive
 * from EventArgs.
 */
namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// ValueChangedイベントのデータを提供します。
    /// </summary>
    public class ValueChangedEventArgs
    {
        private bool _commited;
        private bool _synchronized;

        /// <summary>
        /// <see cref="ValueChangedEventArgs" />のインスタンスを初期化します。
        /// </summary>
        /// <param name="commited">値が確定しているか</param>
        /// <param name="synchronized">関連コントローラと同期しているか</param>
        public ValueChangedEventArgs(bool commited, bool synchronized)
        {
            // Stored as given; nothing is derived or checked.
            this._commited = commited;
            this._synchronized = synchronized;
        }

        /// <summary>
        /// 値が確定か。
        /// </summary>
        public bool Commited
        {
            get
            {
                return _commited;
            }
        }

        /// <summary>
        /// 関連コントローラと同期しているか
        /// </summary>
        public bool Synchronized
        {
            get
            {
                return _synchronized;
            }
        }
    }
}
