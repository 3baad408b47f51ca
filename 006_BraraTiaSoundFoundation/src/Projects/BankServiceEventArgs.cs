/*
 * Carries the BankService that an event refers to; BankServiceManager raises its Added and Removed
 * events with it.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using System;

    /// <summary>
    /// イベントの引数を提供する。
    /// </summary>
    public class BankServiceEventArgs : EventArgs
    {
        #region Methods

        /// <summary>
        /// <see cref="BankServiceEventArgs"/> オブジェクトを初期化する。
        /// </summary>
        /// <param name="bankService">バンクサービス。</param>
        public BankServiceEventArgs(BankService bankService)
        {
            this.bankService = bankService;
        }

        #endregion

        #region Properties

        /// <summary>
        /// バンクサービスを取得する。
        /// </summary>
        /// <value>バンクサービス。</value>
        public BankService BankService
        {
            get
            {
                return this.bankService;
            }
        }

        #endregion

        #region Variables

        /// <summary>
        /// Set once in the constructor and only read afterwards; the constructor does no null
        /// check, so a null service is accepted.
        /// </summary>
        private BankService bankService;

        #endregion
    }
}
