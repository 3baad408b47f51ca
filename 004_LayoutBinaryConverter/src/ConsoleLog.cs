/*
 * Sends program messages to two sinks at once: each LogWriterPair writes a line to its primary
 * writer and then to its secondary writer, skipping any that is null. Output and Error start with
 * only the console streams. StartLogging puts one shared log file in front of both and drops the
 * console echo for Output, and StopLogging undoes that. All state is static and shared by every
 * caller.
 */
using System;
using System.IO;

public class ConsoleLog
{
        private static LogWriterPair output;
        private static LogWriterPair error;
        private static bool logging;
        private static TextWriter logFile;
        static ConsoleLog()
        {
                output = new LogWriterPair();
                error = new LogWriterPair();
                logging = false;
                output.Secondary = Console.Out;
                error.Secondary = Console.Error;
        }
        public static void DetachConsoleOutput()
        {
                output.Secondary = null;
        }
        public static void StartLogging()
        {
                // A second call while logging keeps the open file instead of replacing it.
                if(logging)
                {
                        return;
                }
                string exePath = Environment.GetCommandLineArgs()[0];
                try
                {
                        // The log is written to the current directory and named after the
                        // executable without its extension, e.g. tool.exe writes tool.log. Only an
                        // ArgumentException leaves logging off; other exceptions from opening the
                        // file propagate.
                        logFile = new StreamWriter(Path.GetFileNameWithoutExtension(exePath) + ".log");
                }
                catch(ArgumentException)
                {
                        return;
                }
                output.Primary = logFile;
                error.Primary = logFile;
                // Error keeps its console echo, so errors reach both the file and standard error,
                // while normal output reaches only the file.
                output.Secondary = null;
                logging = true;
        }
        public static void StopLogging()
        {
                if(logging)
                {
                        logging = false;
                        output.Primary = null;
                        error.Primary = null;
                        // Console output is restored even if DetachConsoleOutput had removed it
                        // earlier.
                        output.Secondary = Console.Out;
                        logFile.Dispose();
                        logFile = null;
                }
        }
        public static void Close()
        {
                StopLogging();
        }
        public static LogWriterPair Output
        {
                get { return output; }
        }
        public static LogWriterPair Error
        {
                get { return error; }
        }
        public class LogWriterPair
        {
                private TextWriter primary;
                private TextWriter secondary;

                public TextWriter Primary
                {
                        get { return primary; }
                        set { primary = value; }
                }
                public TextWriter Secondary
                {
                        get { return secondary; }
                        set { secondary = value; }
                }
                public void NewLine()
                {
                        WriteLine("");
                }
                public void WriteLine(string text)
                {
                        if(primary != null)
                        {
                                primary.WriteLine(text);
                        }
                        if(secondary != null)
                        {
                                secondary.WriteLine(text);
                        }
                }
        }
}
