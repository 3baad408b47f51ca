/*
 * Runs an external SMF converter as a console process and builds its command line from the input
 * path, output path and time base. Each message the process logs is attached to the target
 * components. The executable path is fixed at construction and must be non-null and non-empty.
 * InputPath and OutputPath must be set before the arguments are built, or an internal error is
 * thrown. The output file's directory is created while the process is being set up.
 */
using System;
using System.IO;

using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Logs;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public class SmfConverter : ConsoleBasedConverter<ConversionContext>
    {
        #region メンバ変数

        private string converterExePath_;
        private string inputPath_;
        private string outputPath_;
        private int timeBase_;

        private Component[] targetComponents_;

        #endregion

        #region コンストラクタ

        public SmfConverter(string converterExePath)
        {
            Ensure.Argument.NotNull(converterExePath);
            Ensure.Argument.StringNotEmpty(converterExePath);

            this.ConverterExePath = converterExePath;
        }

        #endregion

        #region プロパティ

        public string ConverterExePath
        {
            get { return converterExePath_; }
            private set { converterExePath_ = value; }
        }

        public string InputPath
        {
            get { return inputPath_; }
            set { inputPath_ = value; }
        }

        public string OutputPath
        {
            get { return outputPath_; }
            set { outputPath_ = value; }
        }

        public int TimeBase
        {
            get { return timeBase_; }
            set { timeBase_ = value; }
        }

        public Component[] TargetComponents
        {
            get { return targetComponents_; }
            set { targetComponents_ = value; }
        }

        #endregion

        #region 先祖からのオーバーライド

        /// <summary>
        /// The base setup runs first. CreateDirectory does nothing if the directory already exists.
        /// </summary>
        protected override void InitializeProcess(ConversionContext context, System.Diagnostics.Process process)
        {
            base.InitializeProcess(context, process);

            Directory.CreateDirectory(Path.GetDirectoryName(OutputPath));
        }

        protected override string GetFileName(ConversionContext context)
        {
            return this.ConverterExePath;
        }

        /// <summary>
        /// For example, InputPath "a.mid", OutputPath "out/a.bin" and TimeBase 96 give "\"a.mid\"
        /// -o \"out/a.bin\" --timebase 96". The quotes keep paths that contain spaces as single
        /// arguments.
        /// </summary>
        protected override string GetArguments(ConversionContext context)
        {
            if (InputPath == null || InputPath.Length == 0)
            {
                throw new Exception("internal error : invalid input path.");
            }

            if (OutputPath == null || OutputPath.Length == 0)
            {
                throw new Exception("internal error : invalid output path.");
            }

            // Only zero falls back to 48. Negative values are passed through unchanged.
            if (TimeBase == 0)
            {
                return string.Format(
                    "\"{0}\" -o \"{1}\" --timebase 48",
                    InputPath,
                    OutputPath);
            }

            return string.Format(
                "\"{0}\" -o \"{1}\" --timebase {2}",
                InputPath,
                OutputPath,
                TimeBase);
        }

        /// <summary>
        /// Passes the target components as they are, so they are whatever was last assigned to
        /// TargetComponents.
        /// </summary>
        protected override InformationLine CreateInformationLine(string message)
        {
            return new InformationLine(message, targetComponents_);
        }

        protected override ErrorLine CreateErrorLine(string message)
        {
            return new ErrorLine(message, targetComponents_);
        }

        #endregion
    }
}
