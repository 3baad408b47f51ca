/*
 * Runs an external command-line program as a child process for one conversion step and routes its
 * console output into the context's logger. A subclass supplies the program name and arguments
 * from the context. Run configures the process through InitializeProcess, logs the command line,
 * starts the process and waits for it to end. While Run executes, the context is held in a field
 * so the stdout and stderr handlers can reach its Logger, and it is cleared afterwards. A failed
 * start or a nonzero exit code is raised as an exception.
 */
using System;
using System.Diagnostics;
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// コンソールベースのプログラムを呼び出して制御するクラスの基底クラスです。
    /// </summary>
    public abstract class ConsoleBasedConverter< TContext >
        where TContext : ConversionContext
    {
        #region フィールド

        /// <summary>
        /// Read by the output handlers, which fire as lines arrive; it is set only for the duration
        /// of Run and is null outside it.
        /// </summary>
        private TContext currentContext;
        /// <summary>
        /// Optional text placed before the logged command line; null is treated as empty.
        /// </summary>
        private string logPrefix;

        #endregion

        #region 抽象メソッド

        /// <summary>
        /// 実行するプログラムのファイル名を取得します。
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <returns>ファイル名</returns>
        protected abstract string GetFileName( TContext context );

        /// <summary>
        /// 実行するプログラムの引数を取得します。
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <returns>引数</returns>
        protected abstract string GetArguments( TContext context );

        #endregion

        #region プロパティー

        /// <summary>
        /// ログの先頭に追加する文字列を取得または設定します。
        /// </summary>
        public string LogPrefix
        {
            get
            {
                return this.logPrefix;
            }

            set
            {
                this.logPrefix = value;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 指定した情報でプログラムを実行します。
        /// </summary>
        /// <param name="context">コンテキスト</param>
        public void Run( TContext context )
        {
            Process process = new Process();
            this.InitializeProcess( context, process );

            try
            {
                // Assigned before Start so that handlers firing as soon as output arrives already
                // find a context.
                this.currentContext = context;

                // Logs the full command line. For example, with no prefix, FileName tool.exe and
                // Arguments -o out, the line is "tool.exe -o out". This builds an InformationLine
                // directly rather than going through the CreateInformationLine hook.
                this.currentContext.Logger.AddLine( new InformationLine(
                    string.Format( "{0}{1} {2}",
                    ( this.LogPrefix != null ) ? this.LogPrefix : string.Empty,
                    process.StartInfo.FileName,
                    process.StartInfo.Arguments ) ) );

                // プロセスを実行する
                if ( process.Start() == false )
                {
                    throw new Exception( "internal error : failed to start compile process." );
                }

                // Asynchronous reading can only begin after Start. From then on, each received
                // line raises the handlers attached in InitializeProcess.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                // The parameterless overload also waits until the redirected streams reach end of
                // file, so all handler calls have finished before the context is cleared in
                // finally.
                process.WaitForExit();

                if ( process.ExitCode != 0 )
                {
                    throw new Exception( "internal error : compile process exited with code " + process.ExitCode + "." );
                }
            }
            finally
            {
                process.Close();

                this.currentContext = null;
            }
        }

        /// <summary>
        /// プロセスを初期化します。
        /// 必要に応じてオーバーライドすることができます。
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="process">プロセス</param>
        protected virtual void InitializeProcess( TContext context, Process process )
        {
            // Redirecting stdout and stderr requires UseShellExecute to be false. The handlers
            // attached below are what read the redirected output.
            process.StartInfo.FileName = GetFileName( context );
            process.StartInfo.Arguments = GetArguments( context );
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.OutputDataReceived += this.process_OutputDataReceived;
            process.ErrorDataReceived += this.process_ErrorDataReceived;
        }

        protected virtual InformationLine CreateInformationLine( string message )
        {
            return new InformationLine( message );
        }

        protected virtual ErrorLine CreateErrorLine( string message )
        {
            return new ErrorLine( message );
        }

        #endregion

        #region イベントハンドラ

        //=========================================================================
        /// <summary>
        /// 標準出力を受信した際に実行されるイベントハンドラです。
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void process_OutputDataReceived( object sender, DataReceivedEventArgs e )
        {
            // A null Data marks the end of the stream. Empty lines are dropped rather than logged.
            if ( e.Data == null || e.Data.Length == 0 )
            {
                return;
            }

            this.currentContext.Logger.AddLine( this.CreateInformationLine( e.Data ) );
        }

        /// <summary>
        /// 標準エラー出力を受信した際に実行されるイベントハンドラです。
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void process_ErrorDataReceived( object sender, DataReceivedEventArgs e )
        {
            if ( e.Data == null || e.Data.Length == 0 )
            {
                return;
            }

            this.currentContext.Logger.AddLine( this.CreateErrorLine( e.Data ) );
        }

        #endregion
    }
}
