/*
 * Runs the command-line sound project converter. Run parses the arguments into a Settings object,
 * opens the named project through the project service, and copies the settings onto the conversion
 * service. It then starts a reconversion (-c) or a normal conversion and blocks until it ends. The
 * constructor wires the services together around one shared set of intermediate output traits and
 * subscribes to the converter's output lines. Those lines go to standard output or standard error
 * by level and by the silent and verbose flags, and the success flag from the end-of-conversion
 * event becomes Run's return value.
 */
using System;
using System.IO;
using System.Reflection;
using BraraTia.SoundFoundation.Conversion;
using BraraTia.SoundFoundation.Conversion.BraraTiaBinary;
using BraraTia.SoundFoundation.Core.IO;
using BraraTia.SoundFoundation.Core.Reflection;
using BraraTia.SoundFoundation.Core.Threading;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundProjectConverter.Resources;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundProjectConverter
{
    public class ConsoleApplication
    {
        /// <summary>
        /// Assigned by Run from the command line; Write reads its silent and verbose flags, so Run
        /// sets it before any conversion output can arrive.
        /// </summary>
        private Settings settings;

        private DocumentService documentService;

        private SoundProjectService soundProjectService;

        private BankServiceManager bankServiceManager;

        private ISoundProjectConvertService soundProjectConvertService;

        /// <summary>
        /// Starts true and is overwritten only by OnEndConvert, so Run returns true if the
        /// conversion service never raises EndConvert.
        /// </summary>
        private bool returnValue = true;

        public ConsoleApplication()
        {
            // Created once and passed to both services here and to the conversion traits below, so
            // all three share the same document type names and file extensions.
            var intermediateOutputTraits = this.CreateSoundIntermediateOutputTraits();
            this.documentService = new DocumentService(this.CreateDocumentServiceTraits());
            this.soundProjectService = new SoundProjectService(this.documentService, intermediateOutputTraits);
            this.bankServiceManager = new BankServiceManager(this.documentService, intermediateOutputTraits);

            // Passing null for the binary traits makes CreateSoundProjectConversionTraits build
            // the default binary extensions itself.
            this.soundProjectConvertService = new SoundProjectConvertService(this.CreateSoundProjectConversionTraits(intermediateOutputTraits, null), new DirectInvoker(), this.bankServiceManager);
            // Subscribed in the constructor so converter messages are already routed when Run
            // starts a conversion.
            this.soundProjectConvertService.OutputLine += this.OnOutputLine;
        }

        private IDocumentServiceTraits CreateDocumentServiceTraits()
        {
            var assembly = Assembly.GetEntryAssembly();
            var productName = AssemblyEx.GetTitle(assembly);
            var productVersion = assembly.GetName().Version.ToString(3);

            var traits = new DocumentServiceTraits();
            traits.DocumentFactorys.Add(new SoundProjectDocumentFactoryCtr());
            traits.DocumentFactorys.Add(new SoundSetDocumentFactoryCtr());
            traits.DocumentFactorys.Add(new BankDocumentFactoryCtr());
            traits.DocumentReaders.Add(new SoundProjectDocumentReaderCtr());
            traits.DocumentReaders.Add(new SoundSetDocumentReaderCtr());
            traits.DocumentReaders.Add(new BankDocumentReaderCtr());
            traits.DocumentWriters.Add(new SoundProjectDocumentWriterCtr() { ProductName = productName, ProductVersion = productVersion });
            traits.DocumentWriters.Add(new SoundSetDocumentWriterCtr() { ProductName = productName, ProductVersion = productVersion });
            traits.DocumentWriters.Add(new BankDocumentWriterCtr() { ProductName = productName, ProductVersion = productVersion });
            return traits;
        }

        /// <summary>
        /// Fixes the document type names and file extensions of the intermediate files the services
        /// read and write.
        /// </summary>
        private SoundIntermediateOutputTraits CreateSoundIntermediateOutputTraits()
        {
            var traits = new SoundIntermediateOutputTraits();
            traits.SoundProjectDocumentTypeName = "VALLELIO SoundProject Document 1.0.0.0";
            traits.SoundSetDocumentTypeName = "VALLELIO SoundSet Document 1.1.0.0";
            traits.BankDocumentTypeName = "VALLELIO Bank Document 1.0.0.0";
            traits.SoundProjectFileExtension = "cspj";
            traits.SoundSetFileExtension = "csst";
            traits.BankFileExtension = "cbnk";
            traits.TextSequenceSoundFileExtension = "cseq";
            traits.BankIncludeFileExtension = "cinl";
            traits.SoundIDCppHeaderFileExtension = "csid";
            return traits;
        }

        /// <summary>
        /// Fixes the file extension of each kind of converted binary output.
        /// </summary>
        private SoundBinaryOutputTraits CreateSoundBinaryOutputTraits()
        {
            var traits = new SoundBinaryOutputTraits();
            traits.BankBinaryFileExtension = "bcbnk";
            traits.SequenceSoundBinaryFileExtension = "bcseq";
            traits.SoundArchiveBinaryFileExtension = "bcsar";
            traits.StreamSoundBinaryFileExtension = "bcstm";
            traits.WaveArchiveBinaryFileExtension = "bcwar";
            traits.WaveBinaryFileExtension = "bcwav";
            traits.WaveSoundBinaryFileExtension = "bcwsd";
            return traits;
        }

        /// <summary>
        /// Either argument may be null, in which case the matching Create method builds a default,
        /// and each binary kind gets its own four-character signature.
        /// </summary>
        private SoundProjectConversionTraits CreateSoundProjectConversionTraits(
            SoundIntermediateOutputTraits intermediateOutputTraits,
            SoundBinaryOutputTraits binaryOutputTraits)
        {
            // The helper converter executables are looked up in the directory that holds the entry
            // assembly's file.
            var executableDirectoryPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            var traits = new SoundProjectConversionTraits(true);
            traits.IntermediateOutputTraits = intermediateOutputTraits != null ? intermediateOutputTraits : this.CreateSoundIntermediateOutputTraits();
            traits.BinaryOutputTraits = binaryOutputTraits != null ? binaryOutputTraits : this.CreateSoundBinaryOutputTraits();
            traits.SignatureInfo = new BinarySignatureInfo
            {
                BankSignature = "CBNK",
                GroupSignature = "CGRP",
                SequenceSoundSignature = "CSEQ",
                SoundArchiveSignature = "CSAR",
                StreamSoundSignature = "CSTM",
                WaveArchiveSignature = "CWAR",
                WaveSignature = "CWAV",
                WaveSoundSignature = "CWSD"
            };
            traits.SequenceSoundTextConverterPath = Path.Combine(executableDirectoryPath, "VALLELIO_SequenceConverter.exe");
            traits.SmfConverterPath = Path.Combine(executableDirectoryPath, "VALLELIO_SmfConverter.exe");
            return traits;
        }

        /// <summary>
        /// Returns false on any command-line error, when help is requested, when no file is named
        /// or when the project fails to open; otherwise it returns the success flag reported when
        /// conversion ends.
        /// </summary>
        public bool Run(string[] args)
        {
            // Any exception from parsing, such as a non-numeric or out-of-range -p value, is
            // reported as an invalid parameter followed by the usage text.
            try
            {
                this.settings = this.ParseCommandLine(args);
            }
            catch
            {
                this.WriteError(MessageResource.Message_InvalidCommandLineParameter);
                Console.WriteLine("--");
                this.ShowUsage();
                return false;
            }

            // Help takes precedence over the file path and also makes Run return false, so the
            // process exits with 1.
            if (settings.DoesShowHelp)
            {
                this.ShowUsage();
                return false;
            }

            // An empty path means neither the positional argument nor any option supplied one.
            if (settings.FilePath == string.Empty)
            {
                this.WriteError(MessageResource.Message_ProjectFileNotSet);
                Console.WriteLine("--");
                this.ShowUsage();
                return false;
            }
            else
            {
                // Shown only in verbose mode, and never in silent mode.
                this.Write(string.Format(MessageResource.Message_LoadingProject, Path.GetFileName(settings.FilePath)), true);
                try
                {
                    // Any exception while opening ends the run with a single error line; the
                    // exception's own message is not shown.
                    this.soundProjectService.Open(settings.FilePath);
                }
                catch
                {
                    this.WriteError(MessageResource.Message_FailedToLoadProjectFile);
                    return false;
                }
            }

            // The settings are copied onto the converter before it starts, and the EndConvert
            // handler is attached before Convert or Reconvert so the outcome is captured.
            this.soundProjectConvertService.ParallelConversionCountMax = this.settings.ParallelConversionCountMax;
            this.soundProjectConvertService.IsPreConvertCommandsIgnored = this.settings.IsPreConvertCommandsIgnored;
            this.soundProjectConvertService.IsPostConvertCommandsIgnored = this.settings.IsPostConvertCommandsIgnored;
            this.soundProjectConvertService.EndConvert += this.OnEndConvert;
            if (settings.IsReconvert)
            {
                this.soundProjectConvertService.Reconvert(this.soundProjectService);
            }
            else
            {
                this.soundProjectConvertService.Convert(this.soundProjectService);
            }

            // Blocks until the conversion finishes, so returnValue holds the outcome reported
            // through OnEndConvert when it is read.
            this.soundProjectConvertService.Wait();
            return this.returnValue;
        }

        private void SetReturnValue(bool value)
        {
            this.returnValue = value;
        }

        /// <summary>
        /// The positional value is the file path. When it is empty, each flag option in turn may
        /// supply the path through its own option value, and once a path is set later options no
        /// longer replace it. Short and long forms are checked separately, so when both -p and
        /// --parallel are given the --parallel value wins. Parse and range errors propagate to Run.
        /// </summary>
        private Settings ParseCommandLine(string[] args)
        {
            BraraTia.ToolDevelopmentKit.Ensure.Argument.NotNull(args);

            var parser = new CommandLineParser();
            parser.ParseArguments(args);

            var settings = new Settings();
            settings.FilePath = parser.GetValue();

            // -c is the only option here with no long form.
            if (parser.ContainsOption("c"))
            {
                settings.IsReconvert = true;
                if (string.IsNullOrEmpty(settings.FilePath))
                {
                    settings.FilePath = parser.GetOptionValue("c");
                }
            }

            if (parser.ContainsOption("p"))
            {
                // Example: "-p 4" sets 4; "-p 0" or "-p 100" is rejected by the Settings setter,
                // and "-p x" fails in uint.Parse.
                settings.ParallelConversionCountMax = uint.Parse(parser.GetOptionValue("p"));
            }

            if (parser.ContainsOption("parallel"))
            {
                settings.ParallelConversionCountMax = uint.Parse(parser.GetOptionValue("parallel"));
            }

            if (parser.ContainsOption("s"))
            {
                settings.IsSilent = true;
                if (string.IsNullOrEmpty(settings.FilePath))
                {
                    settings.FilePath = parser.GetOptionValue("s");
                }
            }

            if (parser.ContainsOption("silent"))
            {
                settings.IsSilent = true;
                if (string.IsNullOrEmpty(settings.FilePath))
                {
                    settings.FilePath = parser.GetOptionValue("silent");
                }
            }

            if (parser.ContainsOption("v"))
            {
                settings.IsVerbose = true;
                if (string.IsNullOrEmpty(settings.FilePath))
                {
                    settings.FilePath = parser.GetOptionValue("v");
                }
            }

            if (parser.ContainsOption("verbose"))
            {
                settings.IsVerbose = true;
                if (string.IsNullOrEmpty(settings.FilePath))
                {
                    settings.FilePath = parser.GetOptionValue("verbose");
                }
            }

            if (parser.ContainsOption("h"))
            {
                settings.DoesShowHelp = true;
                if (string.IsNullOrEmpty(settings.FilePath))
                {
                    settings.FilePath = parser.GetOptionValue("h");
                }
            }

            if (parser.ContainsOption("help"))
            {
                settings.DoesShowHelp = true;
                if (string.IsNullOrEmpty(settings.FilePath))
                {
                    settings.FilePath = parser.GetOptionValue("help");
                }
            }

            if (parser.ContainsOption("ignore-pre-convert-commands"))
            {
                settings.IsPreConvertCommandsIgnored = true;
                if (string.IsNullOrEmpty(settings.FilePath))
                {
                    settings.FilePath = parser.GetOptionValue("ignore-pre-convert-commands");
                }
            }

            if (parser.ContainsOption("ignore-post-convert-commands"))
            {
                settings.IsPostConvertCommandsIgnored = true;
                if (string.IsNullOrEmpty(settings.FilePath))
                {
                    settings.FilePath = parser.GetOptionValue("ignore-post-convert-commands");
                }
            }

            return settings;
        }

        private void Write(string message)
        {
            this.Write(message, false);
        }

        /// <summary>
        /// Silent mode suppresses every message, verbose-only ones included; otherwise verbose-only
        /// messages need the verbose flag. Errors bypass this check because they go through
        /// WriteError.
        /// </summary>
        private void Write(string message, bool isVerboseOnly)
        {
            if (this.settings.IsSilent)
            {
                return;
            }

            if (!this.settings.IsVerbose && isVerboseOnly)
            {
                return;
            }

            Console.WriteLine(message);
        }

        /// <summary>
        /// Writes to standard error whatever the silent and verbose flags say.
        /// </summary>
        private void WriteError(string message)
        {
            Console.Error.WriteLine(message);
        }

        private void ShowUsage()
        {
            var assembly = Assembly.GetEntryAssembly();
            var productName = AssemblyEx.GetTitle(assembly);
            var productVersion = assembly.GetName().Version.ToString(3);
            var copyright = AssemblyEx.GetCopyright(assembly);
            Console.WriteLine(productName + " Ver." + productVersion);
            Console.WriteLine(copyright);
            Console.WriteLine();
            Console.WriteLine("Usage:");
            Console.WriteLine("  " + productName + " [options] <file_name>");
            Console.WriteLine();
            Console.WriteLine("Options:");
            Console.WriteLine("  -c                                    : convert all files");
            Console.WriteLine("  -p, --parallel <conversion_count_max> : max parallel conversion count");
            Console.WriteLine("  -s, --silent                          : don't echo commands");
            Console.WriteLine("  -v, --verbose                         : explain what is being done");
            Console.WriteLine("  -h, --help                            : display this help and exit");
            Console.WriteLine("      --ignore-pre-convert-commands     : ignore pre-convert-commands");
            Console.WriteLine("      --ignore-post-convert-commands    : ignore post-convert-commands");
        }

        /// <summary>
        /// Maps each line by level: errors go to standard error, warnings and information to normal
        /// output, and details to verbose-only output. Lines of any other level are dropped.
        /// </summary>
        private void OnOutputLine(object sender, OutputLineEventArgs e)
        {
            foreach (var line in e.Lines)
            {
                switch (line.Level)
                {
                    case OutputLevel.Error:
                        this.WriteError(line.Text);
                        break;
                    case OutputLevel.Warning:
                    case OutputLevel.Information:
                        this.Write(line.Text);
                        break;
                    case OutputLevel.Detail:
                        this.Write(line.Text, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Raised when the conversion ends; records whether it succeeded as Run's result.
        /// </summary>
        private void OnEndConvert(object sender, SoundProjectConvertEventArgs e)
        {
            this.SetReturnValue(e.Succeeded);
        }

        /// <summary>
        /// Holds the parsed options, defaulting to an empty file path, every flag off and one
        /// parallel conversion.
        /// </summary>
        private class Settings
        {
            private string filePath = string.Empty;

            private bool isReconvert;

            private uint parallelConversionCountMax = 1;

            private bool isSilent;

            private bool isVerbose;

            private bool doesShowHelp;

            private bool isPreConvertCommandsIgnored;

            private bool isPostConvertCommandsIgnored;

            /// <summary>
            /// Repeats the field defaults through the properties, so the parallel count of 1 also
            /// passes the range check.
            /// </summary>
            public Settings()
            {
                this.IsReconvert = false;
                this.ParallelConversionCountMax = 1;
                this.IsSilent = false;
                this.IsVerbose = false;
                this.DoesShowHelp = false;
                this.IsPreConvertCommandsIgnored = false;
                this.IsPostConvertCommandsIgnored = false;
            }

            public string FilePath
            {
                get
                {
                    return this.filePath;
                }

                set
                {
                    BraraTia.ToolDevelopmentKit.Ensure.Argument.NotNull(value);
                    this.filePath = value;
                }
            }

            public bool IsReconvert
            {
                get
                {
                    return this.isReconvert;
                }

                set
                {
                    this.isReconvert = value;
                }
            }

            /// <summary>
            /// Accepts only 1 through 99; any other value throws ArgumentOutOfRangeException, which
            /// Run reports as an invalid command line.
            /// </summary>
            public uint ParallelConversionCountMax
            {
                get
                {
                    return this.parallelConversionCountMax;
                }

                set
                {
                    if (value < 1 || 99 < value)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    this.parallelConversionCountMax = value;
                }
            }

            public bool IsSilent
            {
                get
                {
                    return this.isSilent;
                }

                set
                {
                    this.isSilent = value;
                }
            }

            public bool IsVerbose
            {
                get
                {
                    return this.isVerbose;
                }

                set
                {
                    this.isVerbose = value;
                }
            }

            public bool DoesShowHelp
            {
                get
                {
                    return this.doesShowHelp;
                }

                set
                {
                    this.doesShowHelp = value;
                }
            }

            public bool IsPreConvertCommandsIgnored
            {
                get
                {
                    return this.isPreConvertCommandsIgnored;
                }

                set
                {
                    this.isPreConvertCommandsIgnored = value;
                }
            }

            public bool IsPostConvertCommandsIgnored
            {
                get
                {
                    return this.isPostConvertCommandsIgnored;
                }

                set
                {
                    this.isPostConvertCommandsIgnored = value;
                }
            }
        }
    }
}
