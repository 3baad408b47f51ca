/*
 * A closable handle on a BankService. Closing it, whether explicitly, through Dispose or from the
 * finalizer, marks it closed once and raises Closed a single time. BankServiceManager counts these
 * handles and closes the service when none are left.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using System;
    using System.Runtime.CompilerServices;

    using BraraTia.ToolDevelopmentKit;

    /// <summary>
    /// バンクサービスへの参照を表す。
    /// </summary>
    public class BankServiceReference : IDisposable
    {
        #region Methods

        /// <summary>
        /// <see cref="BankServiceReference"/> オブジェクトを初期化する。
        /// </summary>
        /// <param name="target">バンクサービスへの参照の対象。</param>
        /// <exception cref="ArgumentNullException">targetがnull参照である。</exception>
        public BankServiceReference(BankService target)
        {
            Ensure.Argument.NotNull(target);

            this.Target = target;
        }

        /// <summary>
        /// <see cref="BankServiceReference"/> オブジェクトのファイナライザ。
        /// </summary>
        ~BankServiceReference()
        {
            // A reference that is never closed still raises Closed when it is collected, so the
            // manager's count still drops; the handlers then run on the finalizer thread.
            this.Close();
        }

        #endregion

        #region Events

        /// <summary>
        /// 利用中のコンポーネントへの参照が閉じられた時に発生する。
        /// </summary>
        public event EventHandler Closed
        {
            // Synchronized locks on this instance while the delegate is combined, so concurrent
            // subscriptions are not lost.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.closed += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.closed -= value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// コンポーネントのオブジェクトへの参照を取得する。
        /// </summary>
        public BankService Target
        {
            get;
            private set;
        }

        /// <summary>
        /// 利用中のコンポーネントへの参照が 閉じられているかどうかを示す値を取得する。
        /// </summary>
        public bool IsClosed
        {
            get
            {
                return this.isClosed;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// 利用中のバンクサービスへの参照を閉じる。
        /// </summary>
        public void Close()
        {
            // Makes Close idempotent, so Dispose after Close, or the finalizer after either,
            // raises nothing.
            if (this.isClosed)
            {
                return;
            }

            // Set before the event is raised, so a handler that calls Close again returns at once.
            this.isClosed = true;
            this.OnClosed(EventArgs.Empty);
        }

        /// <summary>
        /// IDisposableの実装。
        /// </summary>
        void IDisposable.Dispose()
        {
            // With this explicit implementation a using block closes the reference; other callers
            // call Close.
            this.Close();
        }

        /// <summary>
        /// <see cref="Closed"/> イベントを発生させる。
        /// </summary>
        /// <param name="e">イベントの引数を格納した <see cref="System.EventArgs"/>。</param>
        protected virtual void OnClosed(EventArgs e)
        {
            if (this.closed != null)
            {
                this.closed(this, e);
            }
        }

        #endregion

        #region Variables

        /// <summary>
        /// Only ever goes from false to true.
        /// </summary>
        private bool isClosed;

        private EventHandler closed;

        #endregion
    }
}
