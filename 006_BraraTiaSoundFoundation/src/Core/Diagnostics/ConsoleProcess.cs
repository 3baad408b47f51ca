/*
 * Runs each command line as its own process through the platform shell, in the directory set by
 * Start, and raises an event per line printed to standard output or error. Start must come first.
 * Exit waits for the last process and clears the directory, so a new Start is needed afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace BraraTia.SoundFoundation.Core.Diagnostics
{
    public class CommandLineEventArgs : EventArgs
    {
        public CommandLineEventArgs(string line)
        {
            this.Line = line ?? string.Empty;
        }

        public string Line { get; private set; }
    }

    /// <summary>
    /// Runs command lines through the system shell (cmd.exe on Windows, /bin/sh elsewhere) in a
    /// working directory and reports each line they print.
    /// </summary>
    public class ConsoleProcess : IDisposable
    {
        private string workDirectoryPath;
        private Process current;

        public event EventHandler<CommandLineEventArgs> OutputLineReceived;

        public event EventHandler<CommandLineEventArgs> ErrorLineReceived;

        /// <summary>Returns false when the working directory does not exist.</summary>
        public bool Start(string workDirectoryPath)
        {
            if (workDirectoryPath == null) { throw new ArgumentNullException("workDirectoryPath"); }
            // A missing directory returns false and leaves any earlier directory in place.
            if (!Directory.Exists(workDirectoryPath)) { return false; }
            this.workDirectoryPath = workDirectoryPath;
            return true;
        }

        /// <summary>Runs one command line; with wait, returns when it has finished.</summary>
        public void WriteCommandLine(string commandLine, bool wait)
        {
            if (this.workDirectoryPath == null) { throw new InvalidOperationException("not started."); }

            bool windows = Path.DirectorySeparatorChar == '\\';
            var info = new ProcessStartInfo(windows ? "cmd.exe" : "/bin/sh")
            {
                Arguments = windows ? "/c " + commandLine : "-c \"" + commandLine.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"",
                WorkingDirectory = this.workDirectoryPath,
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };

            var process = new Process() { StartInfo = info };
            // A null e.Data marks the end of the stream, so it is not reported; with no subscriber
            // the line is dropped.
            process.OutputDataReceived += (sender, e) => { if (e.Data != null && this.OutputLineReceived != null) { this.OutputLineReceived(this, new CommandLineEventArgs(e.Data)); } };
            process.ErrorDataReceived += (sender, e) => { if (e.Data != null && this.ErrorLineReceived != null) { this.ErrorLineReceived(this, new CommandLineEventArgs(e.Data)); } };
            process.Start();
            // Reading both streams asynchronously must begin after Start, and it keeps a full pipe
            // from stalling the child.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            this.current = process;

            if (wait)
            {
                process.WaitForExit();
                // current is cleared before disposing, so Cancel and Exit never touch a disposed
                // process.
                this.current = null;
                process.Dispose();
            }
        }

        /// <summary>Waits for the last command and ends the session.</summary>
        public void Exit()
        {
            if (this.current != null)
            {
                this.current.WaitForExit();
                this.current.Dispose();
                this.current = null;
            }
            this.workDirectoryPath = null;
        }

        /// <summary>Stops the running command.</summary>
        public void Cancel()
        {
            Process process = this.current;
            if (process != null && !process.HasExited) { process.Kill(); }
        }

        public void Dispose()
        {
            // Cancel runs first, so Exit's WaitForExit does not block on a command still running.
            Cancel();
            Exit();
        }
    }
}
