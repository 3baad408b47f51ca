/*
 * Runs a set of content compilers on background threads, starting each one only after every
 * compiler it depends on has finished. Run sorts the compilers into a run queue and a waiting set,
 * subscribes to the waiting ones and starts a monitor thread. When a waiting compiler turns Ready,
 * its state event moves it into the queue. The monitor starts queued compilers on their own
 * threads up to ExecutionCountMax and sleeps on queueItemPushed until a worker finishes or Cancel
 * signals. It ends on cancel, failure or an empty schedule, then raises Completed on its own
 * thread and sets processExited, which Wait and Cancel block on.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Core.Threading;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// コンパイラのスケジューラを表します。
    /// </summary>
    internal class CompileScheduler
    {
        //==========================================================================
        // 定数フィールド
        //==========================================================================
        #region 定数フィールド

        /// <summary>
        /// 
        /// 実行中のコンパイラの終了を待機するタイムアウト時間を表します。
        /// </summary>
        private const int WaitTimeout = 10000;

        #endregion

        //==========================================================================
        // インスタンス フィールド
        //==========================================================================
        #region インスタンス フィールド

        /// <summary>
        /// 排他制御のためのオブジェクトを表します。
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// スレッドを表します。
        /// </summary>
        private Thread endQueueMonitorThread;

        /// <summary>
        /// キューにアイテムが追加されたことを表します。
        /// </summary>
        private AutoResetEvent queueItemPushed = new AutoResetEvent(false);

        /// <summary>
        /// 変換処理が終了したことを表します。
        /// </summary>
        private ManualResetEvent processExited = new ManualResetEvent(true);

        /// <summary>
        /// IsForced プロパティの値を表します。
        /// </summary>
        private bool m_IsForced = false;

        /// <summary>
        /// <see cref="Cancel"/> メソッドが呼ばれたかどうかを表します。
        /// </summary>
        private bool m_IsCanceled;

        /// <summary>
        /// 変換のための状態を表します。
        /// </summary>
        private ConversionContext m_context;

        /// <summary>
        /// Completed イベントを表します。
        /// </summary>
        private EventHandler m_Completed;

        /// <summary>
        /// 並列数を表します。
        /// </summary>
        private uint m_executionCountMax = 1;

        /// <summary>
        /// まだ実行していないキュー領域を表します。
        /// </summary>
        private Queue<IContentCompiler> m_compilerQueue = new Queue<IContentCompiler>();

        /// <summary>
        /// 実行中のコンパイラのコレクションを表します。
        /// </summary>
        private HashSet<IContentCompiler> m_comilersInExecution = new HashSet<IContentCompiler>();

        /// <summary>
        /// 依存関係の充足を待っているコンパイラのコレクションを表します。
        /// </summary>
        private HashSet<IContentCompiler> m_comilersInWaiting = new HashSet<IContentCompiler>();

        /// <summary>
        /// <see cref="IsErrorQuit"/> プロパティを表します。
        /// </summary>
        private bool m_IsErrorQuit = true;

        #endregion

        //==========================================================================
        // コンストラクタ
        //==========================================================================
        #region コンストラクタ

        /// <summary>
        /// <see cref="CompileScheduler"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public CompileScheduler()
        {
            IsForced = false;
        }

        #endregion

        //==========================================================================
        // インスタンス イベント
        //==========================================================================
        #region インスタンス イベント

        /// <summary>
        /// 変換処理が完了した時に発生します。
        /// </summary>
        public event EventHandler Completed
        {
            // MethodImplOptions.Synchronized locks on this instance, so handlers can be added or
            // removed from any thread while OnCompleted reads the delegate on the monitor thread.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_Completed += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_Completed -= value; }
        }

        #endregion

        //==========================================================================
        // インスタンス プロパティ
        //==========================================================================
        #region インスタンス プロパティ

        /// <summary>
        /// 強制的に更新するかどうかの値を含むブール値を取得または設定します。
        /// </summary>
        public bool IsForced
        {
            get { return m_IsForced; }
            // TryDequeue copies this value onto each compiler as it starts it, so a change during
            // a run reaches only compilers not yet started. A forced compiler runs even when its
            // PreRunInternal declines.
            set { m_IsForced = value; }
        }

        /// <summary>
        /// 並列数を取得または設定します。
        /// </summary>
        public uint ExecutionCountMax
        {
            get { return m_executionCountMax; }
            // TryDequeue reads this on every start attempt. A value of 0 removes the limit, and
            // the default of 1 runs compilers one at a time; for example, with 2, a third queued
            // compiler waits until one of the two running workers finishes.
            set { m_executionCountMax = value; }
        }

        /// <summary>
        /// エラー時に変換を中止するか否かの値を取得または設定します。
        /// </summary>
        public bool IsErrorQuit
        {
            get { return m_IsErrorQuit; }
            // Defaults to true. When true, the monitor stops starting compilers as soon as the
            // context reports a failure; when false, it keeps starting queued ones after a
            // failure.
            set { m_IsErrorQuit = value; }
        }

        /// <summary>
        /// 変換が成功したかどうかを表す値を取得します。
        /// </summary>
        public bool IsSucceeded
        {
            get
            {
                // Before any run there is no context, so the scheduler reports neither success nor
                // failure.
                if (null == m_context)
                {
                    return false;
                }

                if (IsFailed)
                {
                    return false;
                }

                // Success needs every compiler finished: any compiler still waiting, queued or
                // running keeps this false, for example one left waiting on a dependency that
                // ended in Error.
                lock (lockObject)
                {
                    return m_comilersInWaiting.Count == 0 && m_comilersInExecution.Count == 0 && m_compilerQueue.Count == 0;
                }
            }
        }

        /// <summary>
        /// 変換が失敗したかどうかを表す値を取得します。
        /// </summary>
        public bool IsFailed
        {
            get
            {
                // Failure is read from the context each time rather than stored, so it reflects
                // whatever has been logged so far.
                return null == m_context ? false : m_context.IsFailed;
            }
        }

        /// <summary>
        /// 変換がキャンセルされたかどうかを表す値を取得します。
        /// </summary>
        public bool IsCanceled
        {
            // Stays true after a cancelled run until the next Initialize clears it.
            get { return m_IsCanceled; }
        }

        #endregion

        //==========================================================================
        // プロパティ
        //==========================================================================
        #region プロパティ

        /// <summary>
        /// スケジューリングが終了すべき状態を取得します。
        /// </summary>
        private bool IsEndThread
        {
            get
            {
                // Checked by the monitor at the top of each loop and by Cancel; cancellation wins
                // over every other state.
                if (m_IsCanceled)
                {
                    return true;
                }

                if (IsErrorQuit)
                {
                    // With IsErrorQuit, the first failure ends the schedule even while compilers
                    // are still waiting, queued or running.
                    if (IsFailed)
                    {
                        return true;
                    }
                }
                else if (IsFailed)
                {
                    // Without IsErrorQuit, a failed run ends once nothing is queued or running.
                    lock (lockObject)
                    {
                        // Waiting compilers are not counted here, since a compiler whose
                        // dependency ended in Error never leaves NotReady.
                        return m_compilerQueue.Count == 0 && m_comilersInExecution.Count == 0;
                    }
                }

                // Without a failure, the schedule ends only when the waiting, queued and running
                // collections are all empty.
                return IsSucceeded;
            }
        }

        #endregion

        //==========================================================================
        // インスタンス メソッド
        //==========================================================================
        #region インスタンス メソッド

        /// <summary>
        /// 依存関係の解決を行い、充足された依存関係を持つコンパイラを変換実行キューに格納します。
        /// </summary>
        /// <param name="compilers">依存関係を持つコンパイラのコレクションです。</param>
        private void Enqueue(IEnumerable<IContentCompiler> compilers)
        {
            // The lock is held for the whole sort, so a state event cannot move a compiler into
            // the queue before the sets are rebuilt. Clearing the three sets first keeps nothing
            // from an earlier run.
            lock (lockObject)
            {
                m_comilersInWaiting.Clear();
                m_compilerQueue.Clear();
                m_comilersInExecution.Clear();

                foreach (var compiler in compilers)
                {
                    switch (compiler.State)
                    {
                        case ContentCompilerState.NotReady:
                            {
                                // A NotReady compiler is parked in the waiting set and subscribed
                                // to, so it reaches the queue later through
                                // OnDependencyStateChanged.
                                m_comilersInWaiting.Add(compiler);
                                EnqueueInternal(compiler);
                            }
                            break;
                        case ContentCompilerState.Ready:
                            // TryEnqueueContentCompiler takes the same lock again, which a Monitor
                            // lock allows for the thread that already owns it.
                            TryEnqueueContentCompiler(compiler);
                            break;
                        // Compilers already Done are left out entirely, so they count as finished.
                        case ContentCompilerState.Done:
                            break;
                        // A compiler still Running or in Error cannot be scheduled again, so the
                        // whole run is refused.
                        case ContentCompilerState.Running:
                        case ContentCompilerState.Error:
                            throw new Exception("internal error : invalid compiler state.");
                    }
                }

                // If nothing is Ready but something waits, no compiler can ever start and make the
                // waiting ones Ready, so the monitor would never end. For example, two compilers
                // that are both NotReady give queue 0 and waiting 2. When every compiler is Done,
                // both counts are 0 and the monitor ends at once with success.
                if (m_compilerQueue.Count == 0 && m_comilersInWaiting.Count > 0)
                {
                    throw new Exception("internal error");
                }
            }
        }

        /// <summary>
        /// 変換を始める前の初期化を実装します。
        /// </summary>
        private void Initialize()
        {
            try
            {
                // Stale signals are cleared. processExited is reset so Wait and Cancel block until
                // this run's monitor sets it, and queueItemPushed is reset so the monitor does not
                // wake for an earlier signal.
                queueItemPushed.Reset();
                processExited.Reset();
                m_IsCanceled = false;
                // The monitor runs on a thread of its own, so Run returns at once and Completed
                // later fires on that thread.
                endQueueMonitorThread = new Thread(EndQueueMonitorThread);
                endQueueMonitorThread.Start();
            }
            catch
            {
                // If the thread fails to start, processExited is set again so Wait and Cancel do
                // not block on a monitor that never runs.
                processExited.Set();
                throw;
            }
        }

        /// <summary>
        /// 変換が終了するまで待機します。
        /// </summary>
        private void WaitForCompletion()
        {
            // processExited starts set, so waiting before any run has started returns at once.
            processExited.WaitOne();
        }

        /// <summary>
        /// 変換を開始します。
        /// </summary>
        /// <param name="context">変換の状態です。</param>
        public void Run(ConversionContext context)
        {
            // Only one run at a time is accepted. The monitor clears this field just before
            // raising Completed, so a new Run is accepted from then on, including from a Completed
            // handler.
            Ensure.Operation.True(endQueueMonitorThread == null);

            // On failure, the stored context is cleared again, so IsSucceeded and IsFailed both
            // report false.
            m_context = context;

            try
            {
                // Enqueue must come before Initialize: the monitor checks IsEndThread right away
                // and would take not-yet-filled sets as success.
                Enqueue(context.Compilers);
                Initialize();
            }
            catch
            {
                m_context = null;
                throw;
            }
        }

        /// <summary>
        /// スケジューラーが終了するまで待機します。
        /// </summary>
        public void Wait()
        {
            // Wait returns at once when no monitor thread is recorded. This is also the case from
            // the moment the monitor clears the field, before Completed is raised.
            if (null == endQueueMonitorThread)
            {
                return;
            }

            WaitForCompletion();
        }

        /// <summary>
        /// 変換をキャンセルします。
        /// </summary>
        public void Cancel()
        {
            // There is nothing to cancel once the end condition already holds.
            if (IsEndThread)
            {
                return;
            }

            // The flag makes IsEndThread true and the signal wakes the monitor from its wait.
            // Running compilers are not interrupted; Cancel blocks until the monitor has waited
            // for them and raised Completed.
            m_IsCanceled = true;
            queueItemPushed.Set();

            WaitForCompletion();
        }

        /// <summary>
        /// <see cref="Completed"/> イベントを発生させます。
        /// </summary>
        /// <param name="e">イベント引数です。</param>
        protected virtual void OnCompleted(EventArgs e)
        {
            // The delegate is copied to a local so a handler removed on another thread between the
            // null check and the call cannot leave a null delegate to invoke.
            EventHandler handler = m_Completed;

            if (null != handler)
            {
                handler(this, e);
            }
        }

        #endregion

        //==========================================================================
        // 補助メソッド
        //==========================================================================
        #region 補助メソッド

        /// <summary>
        /// 依存関係の充足を待つコンパイラの状態変化を監視します。
        /// </summary>
        /// <param name="compiler">監視するコンパイラです。</param>
        private void EnqueueInternal(IContentCompiler compiler)
        {
            // The scheduler subscribes to the waiting compiler's own state event, so it hears when
            // that compiler turns Ready after its last dependency is Done.
            compiler.StateChanged += OnDependencyStateChanged;
        }

        /// <summary>
        /// 依存関係が充足されたコンパイラを変換実行キューに格納します。
        /// </summary>
        /// <param name="compiler">格納するコンパイラです。</param>
        private void TryEnqueueContentCompiler(IContentCompiler compiler)
        {
            lock (lockObject)
            {
                // This is called from Enqueue and from state events on worker threads. Moving from
                // the waiting set to the queue under one lock means IsSucceeded never sees the
                // compiler in neither. No signal is sent here: the monitor picks the compiler up
                // when the worker that made it Ready calls CompletedInternal.
                if (m_comilersInWaiting.Contains(compiler))
                {
                    m_comilersInWaiting.Remove(compiler);
                }

                m_compilerQueue.Enqueue(compiler);
            }
        }

        /// <summary>
        /// 変換実行キューを監視し、コンパイラを実行するスレッドメソッドです。
        /// </summary>
        private void EndQueueMonitorThread()
        {
            ThreadEx.InitializeCurrentUICulture(Thread.CurrentThread);

            while (true)
            {
                // The end condition is tested before each start attempt, so after a cancel, or a
                // failure with IsErrorQuit, no further compiler is started.
                if (IsEndThread)
                {
                    break;
                }

                // After a successful start the loop tries again at once, so up to
                // ExecutionCountMax compilers are started back to back.
                if (TryDequeue())
                {
                    continue;
                }

                // The one-second timeout only repeats the wait; the loop leaves only when
                // queueItemPushed is set by a finishing worker or by Cancel. Several signals sent
                // before the wait count as one, which is enough because the outer loop retries
                // TryDequeue until it fails.
                while (false == queueItemPushed.WaitOne(1000))
                {
                }
            }

            // On cancel or failure compilers may still be running; the monitor waits for them, but
            // only for a limited time.
            WaitForAllThreadsExitAuto();
            endQueueMonitorThread = null;

            try
            {
                OnCompleted(EventArgs.Empty);
            }
            finally
            {
                // This is set in finally, so Wait and Cancel return even if a Completed handler
                // throws. A run started by a handler sets it when that run ends.
                if (null == endQueueMonitorThread)
                {
                    processExited.Set();
                }
            }
        }

        /// <summary>
        /// 実行中のすべてのコンパイラの終了をタイムアウトまで待機するメソッドです。
        /// </summary>
        private void WaitForAllThreadsExitAuto()
        {
            var sw = new Stopwatch();

            sw.Start();

            // Polls the running set every 100 ms and gives up after WaitTimeout of 10000 ms. For
            // example, a compiler still running after 10 seconds is left to finish on its own
            // thread while Completed is raised.
            while (true)
            {
                if (m_comilersInExecution.Count <= 0)
                {
                    break;
                }

                if (sw.ElapsedMilliseconds > WaitTimeout)
                {
                    break;
                }

                Thread.Sleep(100);
            }

            sw.Stop();
        }

        /// <summary>
        /// 変換処理を開始するメソッドです。
        /// </summary>
        /// <returns>コンパイラを開始した場合は true、それ以外の場合は false。</returns>
        private bool TryDequeue()
        {
            lock (lockObject)
            {
                if (0 >= m_compilerQueue.Count)
                {
                    return false;
                }

                // A limit of 0 means no limit. Otherwise, for example with a limit of 1 and one
                // compiler running, nothing starts until CompletedInternal removes it.
                if (0 < m_executionCountMax)
                {
                    if (m_comilersInExecution.Count >= m_executionCountMax)
                    {
                        return false;
                    }
                }

                var compiler = m_compilerQueue.Dequeue();

                compiler.IsForced = IsForced;
                // The compiler joins the running set while the lock is still held, so it is never
                // in no set at all, where IsSucceeded could report success early.
                m_comilersInExecution.Add(compiler);
                // Each compiler gets a new thread of its own.
                new Thread(CompilerWorker).Start(compiler);
                return true;
            }
        }

        /// <summary>
        /// コンパイラの実行をスレッドで行うときのスレッドメソッドです。
        /// </summary>
        /// <param name="obj">変換処理スレッドに渡されるオブジェクトです。</param>
        private void CompilerWorker(object obj)
        {
            ThreadEx.InitializeCurrentUICulture(Thread.CurrentThread);

            var compiler = obj as IContentCompiler;

            try
            {
                // Exceptions are logged rather than rethrown, so the worker thread ends normally.
                // Whether the run then counts as failed depends on the context's IsFailed, which
                // is read from its logger.
                compiler.Run(m_context);
            }
            catch (ConversionException ex)
            {
                // A ConversionException carries its own lines, which are logged as they are; any
                // other exception becomes one internal error line with its message.
                foreach (var line in ex.Lines)
                {
                    m_context.Logger.AddLine(line);
                }
            }
            catch (Exception ex)
            {
                m_context.Logger.AddLine(new InternalErrorLine(ex.Message));
            }
            finally
            {
                // This runs on success and failure alike, so the running set always shrinks and
                // the monitor is always woken.
                CompletedInternal(compiler);
            }
        }

        /// <summary>
        /// 実行されたコンパイラを実行スレッドコレクションから削除する際に行われる削除完了時の処理コードです。
        /// </summary>
        /// <param name="compiler">削除されたコンパイラです。</param>
        private void CompletedInternal(IContentCompiler compiler)
        {
            lock (lockObject)
            {
                m_comilersInExecution.Remove(compiler);
            }

            // The signal comes after the removal, so the monitor sees the freed slot and any
            // compilers that this one's Done state moved into the queue.
            queueItemPushed.Set();
        }

        #endregion

        //==========================================================================
        // インスタンス イベントハンドラ
        //==========================================================================
        #region インスタンス イベントハンドラ

        /// <summary>
        /// コンテンツコンパイラの状態が変化した時に呼ばれるイベントハンドラです。
        /// </summary>
        /// <param name="sender">状態が変化したコンパイラです。</param>
        /// <param name="e">この引数は使用しません。</param>
        private void OnDependencyStateChanged(object sender, ContentCompilerStateEventArgs e)
        {
            var compiler = sender as IContentCompiler;
            Ensure.Argument.NotNull(compiler);

            // Only the step to Ready matters. The subscription stays in place, so the compiler's
            // later Running, Done or Error events also arrive here and are ignored.
            if (compiler.State != ContentCompilerState.Ready)
            {
                return;
            }

            TryEnqueueContentCompiler(compiler);
        }

        #endregion

    }
}
