/*
 * Runs an external console tool to convert one input file into one output file, letting the
 * ConsoleBasedConverter base class drive the process. ConverterExePath supplies the program to
 * run, and InputPath and OutputPath become its command line. Both paths must be set before
 * conversion, or building the arguments throws. Each message line the tool reports is wrapped with
 * TargetComponents attached.
 */
using System;
using System.Diagnostics;
using System.IO;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public class SequenceSoundTextConverter : ConsoleBasedConverter<ConversionContext>
    {
        private string _converterExePath;
        private string _inputPath;
        private string _outputPath;
        private Component[] _targetComponents;

        public SequenceSoundTextConverter(string converterExePath)
        {
            // Both checks together mean ConverterExePath is never null or empty, since only this
            // constructor sets it.
            Ensure.Argument.NotNull(converterExePath);
            Ensure.Argument.StringNotEmpty(converterExePath);

            this.ConverterExePath = converterExePath;
        }

        public string ConverterExePath
        {
            get { return _converterExePath; }
            private set { _converterExePath = value; }
        }

        public string InputPath
        {
            get { return _inputPath; }
            set { _inputPath = value; }
        }

        public string OutputPath
        {
            get { return _outputPath; }
            set { _outputPath = value; }
        }

        public Component[] TargetComponents
        {
            get { return _targetComponents; }
            set { _targetComponents = value; }
        }

        protected override void InitializeProcess(ConversionContext context, Process process)
        {
            base.InitializeProcess(context, process);

            // Creates the folder that will hold OutputPath; a folder that already exists is left
            // as is.
            Directory.CreateDirectory(Path.GetDirectoryName(this.OutputPath));
        }

        protected override string GetFileName(ConversionContext context)
        {
            return this.ConverterExePath;
        }

        protected override string GetArguments(ConversionContext context)
        {
            if (this.InputPath == null || this.InputPath.Length == 0)
                throw new Exception("internal error : invalid input path.");

            if (this.OutputPath == null || this.OutputPath.Length == 0)
                throw new Exception("internal error : invalid output path.");

            // For InputPath a b.txt and OutputPath out.bin this gives "a b.txt" -o "out.bin", and
            // the quotes keep paths with spaces as single arguments.
            return string.Format("\"{0}\" -o \"{1}\"", this.InputPath, this.OutputPath);
        }

        protected override InformationLine CreateInformationLine(string message)
        {
            // TargetComponents is passed as it stands, so it is null here if never assigned.
            return new InformationLine(message, this.TargetComponents);
        }

        protected override ErrorLine CreateErrorLine(string message)
        {
            return new ErrorLine(message, this.TargetComponents);
        }
    }
}
