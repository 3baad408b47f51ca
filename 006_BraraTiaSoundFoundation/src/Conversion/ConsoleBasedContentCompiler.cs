/*
 * Runs a compile step as an external console program and turns its output into log lines.
 * RunInternal builds a Process through InitializeProcess, whose file name and arguments come from
 * the subclass, then starts it and waits for it to exit. While it runs, each line on standard
 * output becomes an information line and each line on standard error becomes an error line in the
 * context's logger. The context is kept in a field only for the length of the run, so the output
 * handlers, which fire on other threads, can reach the logger.
 */
using System;
using System.Diagnostics;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// コンソールアプリケーションを起動する、コンテンツコンパイラの基底クラスを表します。
    /// </summary>
    /// <typeparam name="TContext">変換状態です。</typeparam>
    public abstract class ConsoleBasedContentCompiler<TContext> : ContentCompiler<TContext>
        where TContext : ConversionContext
    {
        //==========================================================================
        // インスタンス フィールド
        //==========================================================================
        #region インスタンス フィールド

        /// <summary>
        /// 変換状態を表します。
        /// </summary>
        private TContext m_context;

        #endregion

        //==========================================================================
        // コンストラクタ
        //==========================================================================
        #region コンストラクタ

        /// <summary>
        /// <see cref="ConsoleBasedContentCompiler{TContext}"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        protected ConsoleBasedContentCompiler() { }

        #endregion

        //==========================================================================
        // インスタンス メソッド
        //==========================================================================
        #region インスタンス メソッド

        /// <summary>
        /// 実行するファイル名を取得します。
        /// </summary>
        /// <param name="context">変換状態です。</param>
        protected abstract string GetFileName(TContext context);

        /// <summary>
        /// コマンドライン引数を取得します。
        /// </summary>
        /// <param name="context">変換状態です。</param>
        protected abstract string GetArguments(TContext context);

        /// <summary>
        /// 変換処理を実行します。
        /// </summary>
        /// <param name="context">変換状態です。</param>
        protected override void RunInternal(TContext context)
        {
            var process = new Process();
            InitializeProcess(context, process);

            try
            {
                // The context is stored before Start so the handlers have it from the first output
                // line on.
                m_context = context;

                if (false == process.Start())
                {
                    // The exception is rethrown by ContentCompiler.Run after it sets the Error
                    // state, and the scheduler's worker logs it as an internal error line.
                    throw new Exception("internal error : failed to start compile process.");
                }

                // Asynchronous reading of both streams can begin only after Start. The
                // parameterless WaitForExit also waits for both readers to reach end of stream, so
                // all output is logged before the context is cleared.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                process.WaitForExit();

                if (0 != process.ExitCode)
                {
                    throw new Exception("internal error : compile process exited with code " + process.ExitCode + ".");
                }
            }
            finally
            {
                // A nonzero exit code raises an exception. Only lines the tool writes reach the log.
                process.Close();
                m_context = null;
            }
        }

        /// <summary>
        /// <paramref name="process"/> を初期化します。
        /// </summary>
        /// <param name="context">変換状態です。</param>
        /// <param name="process">変換に用いるプロセスです。</param>
        protected virtual void InitializeProcess(TContext context, Process process)
        {
            process.StartInfo.FileName = GetFileName(context);
            process.StartInfo.Arguments = GetArguments(context);
            process.StartInfo.CreateNoWindow = true;
            // Redirecting the streams requires UseShellExecute to be false; without the
            // redirection the handlers below receive nothing.
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;

            // A new process is created for each run, so these subscriptions do not pile up across
            // runs.
            process.OutputDataReceived += OnOutputDataReceived;
            process.ErrorDataReceived += OnErrorDataReceived;
        }

        /// <summary>
        /// <see cref="ConsoleBasedContentCompiler{TContext}"/> で、
        /// 標準出力から情報を作成します。
        /// </summary>
        /// <param name="message">メッセージです。</param>
        /// <returns>作成された情報です。</returns>
        protected virtual Logs.InformationLine CreateInformationLine(string message)
        {
            // Each non-null line from standard output passes through here; a subclass can override
            // this to build a different line from the same text.
            return new Logs.InformationLine(message);
        }

        /// <summary>
        /// <see cref="ConsoleBasedContentCompiler{TContext}"/> で、
        /// 標準エラー出力からエラーを作成します。
        /// </summary>
        /// <param name="message">メッセージです。</param>
        /// <returns>作成されたエラーです。</returns>
        protected virtual Logs.ErrorLine CreateErrorLine(string message)
        {
            return new Logs.ErrorLine(message);
        }

        #endregion

        private void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Null data marks the end of the stream and is not logged.
            if (null == e.Data)
            {
                return;
            }

            m_context.Logger.AddLine(CreateInformationLine(e.Data));
        }

        private void OnErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (null == e.Data)
            {
                return;
            }

            m_context.Logger.AddLine(CreateErrorLine(e.Data));
        }
    }
}
