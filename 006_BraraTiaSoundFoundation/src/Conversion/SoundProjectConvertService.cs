/*
 * Runs a sound project conversion on a background thread and then writes derived outputs: an HTML
 * map, C++ ID headers and list reports. Convert opens each distinct bank once, stores the project
 * and options in fields, and starts a worker thread. The worker raises BeginConvert through the
 * invoker, runs a SoundProjectConverter, and queues EndConvert. The converter's PostConvert
 * callback writes the extra outputs while the project fields are still set. The EndConvert path
 * closes the banks and clears the shared fields, and only then can another Convert start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BraraTia.SoundFoundation.Conversion.BraraTiaBinary;
using BraraTia.SoundFoundation.Conversion.BraraTiaReport;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Threading;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// Holds at most one conversion at a time; the per-run fields below are filled by Convert and
    /// cleared by the EndConvert path.
    /// </summary>
    public class SoundProjectConvertService : ISoundProjectConvertService
    {
        #region Fields

        private readonly SoundProjectConversionTraits _traits;
        private readonly BankServiceManager _bankManager;
        private readonly IInvoker _invoker;
        private Thread _convertThread;
        private SoundProjectConverter _converter;
        private SoundProjectService _projectService;
        private BankServiceReference[] _bankServiceReferences;
        /// <summary>
        /// When true, every output is rewritten; when false, IsConvertNeeded compares timestamps to
        /// decide whether to skip a file.
        /// </summary>
        private bool _isBinaryConvertRequired;
        private string _installDirectoryPath = string.Empty;
        private string _generator = string.Empty;

        /// <summary>
        /// Starts signaled, so Wait returns at once when no conversion has run. Convert resets it
        /// and the worker sets it again when it finishes.
        /// </summary>
        private readonly ManualResetEvent _isConvertFinished = new ManualResetEvent(true);

        #endregion Fields

        #region Constructors

        public SoundProjectConvertService(SoundProjectConversionTraits traits,
            IInvoker invoker, BankServiceManager bankServiceManager)
        {
            Ensure.Argument.NotNull(traits);
            Ensure.Argument.NotNull(invoker);
            Ensure.Argument.NotNull(bankServiceManager);

            _traits = traits;
            _invoker = invoker;
            _bankManager = bankServiceManager;

            // Zero is passed through unchanged to the converter settings.
            ParallelConversionCountMax = 0;
            IsPreConvertCommandsIgnored = false;
            IsPostConvertCommandsIgnored = false;
        }

        #endregion Constructors

        #region Properties

        #region ISoundProjectConvertService member

        public string Generator
        {
            get { return _generator; }
            set
            {
                // Null is rejected; an empty string is allowed and is handed to the report
                // exporter as is.
                Ensure.Argument.NotNull(value);
                _generator = value;
            }
        }

        public string OutputDirectoryPath
        {
            // Reads _projectService, so this and the two paths derived from it work only while
            // IsConverting is true. Path.Combine returns the project's output path alone when that
            // path is rooted; otherwise the path is taken relative to the project file's folder.
            get { return Path.Combine(Path.GetDirectoryName(TargetProjectFilePath), _projectService.Project.OutputDirectoryPath); }
        }

        public string DvdDataPath
        {
            get { return Path.Combine(OutputDirectoryPath, "dvddata"); }
        }

        public string BinarySoundArchiveFilePath
        {
            // For a project file "Game.rspj", this gives "<output>/dvddata/Game.brsar".
            get { return Path.Combine(DvdDataPath, Path.GetFileNameWithoutExtension(TargetProjectFilePath) + ".brsar"); }
        }

        public uint ParallelConversionCountMax { get; set; }

        public bool IsPreConvertCommandsIgnored { get; set; }

        public bool IsPostConvertCommandsIgnored { get; set; }

        public bool IsConverting
        {
            // Stays true from Convert until the queued EndConvert notification has run on the
            // invoker, not merely until the worker thread ends.
            get { return _projectService != null; }
        }

        protected bool IsCanceled
        {
            get
            {
                // False when no converter exists yet or after it has been released.
                return _converter != null && _converter.IsCanceled;
            }
        }

        protected string TargetProjectFilePath
        {
            // The project document's resource key is used as the project file path.
            get { return _projectService.ProjectDocument.Resource.Key; }
        }

        protected string WorkDirectoryPath
        {
            get { return Path.GetDirectoryName(TargetProjectFilePath); }
        }

        #endregion

        #endregion

        #region Events

        #region ISoundProjectConvertService member

        public event EventHandler<SoundProjectConvertEventArgs> BeginConvert;
        public event EventHandler<SoundProjectConvertEventArgs> EndConvert;

        public event EventHandler<OutputLineEventArgs> OutputLine;

        #endregion ISoundProjectConvertService member

        #endregion Events

        #region Methods

        #region ISoundProjectConvertService member

        public void Convert(SoundProjectService projectService)
        {
            Convert(projectService, null, false);
        }

        public void Convert(SoundProjectService projectService, string installDirectoryPath)
        {
            Convert(projectService, installDirectoryPath, false);
        }

        public void Reconvert(SoundProjectService projectService)
        {
            Reconvert(projectService, null);
        }

        public void Reconvert(SoundProjectService projectService, string installDirectoryPath)
        {
            Convert(projectService, installDirectoryPath, true);
        }

        /// <summary>
        /// Does nothing when no converter exists yet, for example before the worker has created
        /// one.
        /// </summary>
        public void Cancel()
        {
            if (_converter == null) { return; }
            _converter.Cancel();
        }

        public void Wait()
        {
            // Blocks until the worker thread finishes. EndConvert and the clearing of the shared
            // fields are queued with BeginInvoke, so they may still be pending when this returns.
            _isConvertFinished.WaitOne();
        }

        #endregion ISoundProjectConvertService member

        protected virtual void OnBeginConvertEvent(SoundProjectConvertEventArgs e)
        {
            var handler = BeginConvert;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnEndConvertEvent(SoundProjectConvertEventArgs e)
        {
            // The handler runs inside try so that the references are released even if a subscriber
            // throws.
            try
            {
                var handler = EndConvert;

                if (handler != null)
                {
                    handler(this, e);
                }
            }
            finally
            {
                // 自動参照解放
                Dispose_Internal_AutoDisposer(this, e);
            }
        }

        protected void OnOutputLine(OutputLineEventArgs e)
        {
            var handler = OutputLine;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// An exception from a subscriber is not caught here and still propagates after the finally
        /// block. A FileNotSupportedException from Close is ignored. The fields are always cleared,
        /// which is what lets the next Convert call start.
        /// </summary>
        private void Dispose_Internal_AutoDisposer(object sender, SoundProjectConvertEventArgs e)
        {
            try
            {
                foreach (var reference in _bankServiceReferences) { reference.Close(); }
            }
            catch (FileNotSupportedException) { }
            finally
            {
                _bankServiceReferences = null;
                _projectService = null;
                _converter = null;
            }
        }

        #region Internal classes

        private delegate void SoundProjectConvertEventHandlerInternal(SoundProjectConvertEventArgs e);

        private void OutputLine_Internal(OutputLine line)
        {
            OutputLine_Internal(new[] { line });
        }

        private void OutputLine_Internal(OutputLine[] lines)
        {
            // Marshals the lines to the invoker's thread without waiting, so the worker thread is
            // not blocked by listeners.
            _invoker.BeginInvoke(() => { OnOutputLine(new OutputLineEventArgs(lines)); });
        }

        private delegate void OutputTextEventHandlerInternal(OutputLineEventArgs e);

        private void Converter_LineOutput_Internal(object sender, OutputLineEventArgs e)
        {
            // Re-raises the converter's lines from this service, on the invoker's thread.
            _invoker.BeginInvoke(() => { OnOutputLine(new OutputLineEventArgs(e.Lines)); });
        }

        private void Converter_PostConvert_Internal(object sender, CustomConversionEventArgs e)
        {
            // Order matters: the map HTML is read from the XML map, the headers come next, then
            // the reports. The first exception skips the remaining outputs and is logged as an
            // error line through the converter's logger instead of failing the run.
            try
            {
                OutputBinary();
                OutputHeader();
                OutputReport();
            }
            catch (Exception exception)
            {
                e.Logger.AddLine(new ErrorLine(exception.Message));
            }
        }

        #endregion Internal classes

        private void Convert(SoundProjectService projectService, string installDirectoryPath, bool isBinaryConvertRequired)
        {
            do
            {
                // A call made while a conversion is in progress returns silently without queuing
                // the new request.
                if (_projectService != null)
                {
                    break;
                }

                // Banks are opened before any state is set, so an exception from OpenItem leaves
                // the service idle.
                _bankServiceReferences = GetBankServiceReferences(projectService);
                _projectService = projectService;
                _isBinaryConvertRequired = isBinaryConvertRequired;
                _installDirectoryPath = installDirectoryPath;
                _isConvertFinished.Reset();

                try
                {
                    _convertThread = new Thread(Convert_Internal);
                    _convertThread.Start();
                }
                catch
                {
                    _isConvertFinished.Set();
                    throw;
                }
            }
            while (false);
        }

        /// <summary>
        /// Opens each bank file once even when several sound set banks share a path; for example,
        /// three items over two paths give two references.
        /// </summary>
        private BankServiceReference[] GetBankServiceReferences(SoundProjectService projectService)
        {
            var references = new List<BankServiceReference>();
            var paths = new HashSet<string>();

            foreach (var item in projectService.SoundSetBanks)
            {
                if (paths.Contains(item.FilePath)) { continue; }
                references.Add(_bankManager.OpenItem(item.FilePath));
                paths.Add(item.FilePath);
            }

            return references.ToArray();
        }

        #region Converting process

        private void Convert_Internal()
        {
            bool succeeded = false;
            // BeginConvert reports success as true because it describes the start of the run, not
            // its outcome.
            Action notifyBeginConvert = OutputBeginConvertEvent;
            // The lambda captures succeeded, so it reports the final value. IsCanceled is read
            // only when the queued call runs.
            Action notifyEndConvert = () => { OnEndConvertEvent(new SoundProjectConvertEventArgs(_projectService, succeeded, IsCanceled)); };

            // Gives the worker thread the UI culture, so messages produced during conversion match
            // the application's language.
            ThreadEx.InitializeCurrentUICulture(Thread.CurrentThread);
            try
            {
                // Invoke waits until BeginConvert handlers have run on the invoker's thread before
                // conversion starts.
                _invoker.Invoke(notifyBeginConvert);
                succeeded = Convert_Internal2();
            }
            catch (Exception exception)
            {
                // Any failure, including one raised by a BeginConvert handler, is reported as an
                // output line and counted as unsuccessful.
                OutputLine_Internal(new ErrorLine(exception.Message));
                succeeded = false;
            }
            finally
            {
                // エラー情報を取り出してから消すためBeginInvokeしている
                _invoker.BeginInvoke(notifyEndConvert);

                _convertThread = null;
                _isConvertFinished.Set();
            }
        }

        private bool Convert_Internal2()
        {
            // A new converter is made for each run, with settings copied from this service's
            // properties and from the project.
            _converter = new SoundProjectConverter(_traits);
            _converter.Settings.ParallelConversionCountMax = ParallelConversionCountMax;
            _converter.Settings.IsPreConvertCommandsIgnored = IsPreConvertCommandsIgnored;
            _converter.Settings.IsPostConvertCommandsIgnored = IsPostConvertCommandsIgnored;
            _converter.Settings.ExcludeStringTable = _projectService.Project.ExcludeStringTable;
            _converter.Settings.DoWarnUnReferencedItems = _projectService.Project.DoWarnUnreferenedItems;
            _converter.LineOutput += Converter_LineOutput_Internal;
            // PostConvert is what triggers OutputBinary, OutputHeader and OutputReport.
            _converter.PostConvert += Converter_PostConvert_Internal;

            do
            {
                try
                {
                    _converter.Run(_projectService, _bankServiceReferences.Select(BankDocument), _isBinaryConvertRequired);
                    _converter.Wait();
                }
                catch (Exception)
                {
                    // An exception from Run or Wait is turned into a false result. Its message is
                    // not reported here, unlike exceptions in Convert_Internal.
                    return false;
                }
            }
            while (false);

            return _converter.IsSucceeded;
        }

        /// <summary>
        /// Returns true when the output is missing, or when the project file or any sound set
        /// document was written at or after the output. For example, with the output at 10:00 and a
        /// sound set saved at 10:05, this returns true; equal times also return true because of
        /// &gt;=.
        /// </summary>
        private bool IsConvertNeeded(string outputPath)
        {
            if (outputPath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            do
            {
                if (File.Exists(outputPath))
                {
                    break;
                }

                return true;
            }
            while (false);

            var outputTime = File.GetLastWriteTime(outputPath);
            var isNeededToConvert = false;

            foreach (var item in _projectService.SoundSetDocuments)
            {
                if (File.GetLastWriteTime(item.Resource.Key) >= outputTime)
                {
                    isNeededToConvert = true;
                    break;
                }
            }

            do
            {
                if (!(File.GetLastWriteTime(TargetProjectFilePath) >= outputTime))
                {
                    break;
                }

                return true;
            }
            while (false);

            return isNeededToConvert;
        }

        #endregion Converting process

        #region Output binary

        /// <summary>
        /// Nothing in this class reads this path; it differs from BinarySoundArchiveFilePath in
        /// using ProjectOutputPath and the configured extension.
        /// </summary>
        private string GetBinaryOutputPath()
        {
            return Path.Combine(_projectService.ProjectOutputPath,
                _projectService.Project.Name + "." + _traits.BinaryOutputTraits.SoundArchiveBinaryFileExtension);
        }

        /// <summary>
        /// The XML map at this path is the source that OutputBinary reads.
        /// </summary>
        private string GetBinaryMapOutputPath()
        {
            return Path.Combine(_projectService.ProjectOutputPath,
                _projectService.Project.Name + ".xml");
        }

        private string GetMapOutputPath()
        {
            return Path.Combine(_projectService.ProjectOutputPath,
                _projectService.Project.Name + "Map.html");
        }

        #endregion Output binary

        #region Intermediate header output

        private string GetHeaderOutputPath()
        {
            return Path.Combine(
                    _projectService.ProjectOutputPath,
                    _projectService.Project.Name + "." + _traits.IntermediateOutputTraits.SoundIDCppHeaderFileExtension);
        }

        /// <summary>
        /// Inserts a label between the project name and the header extension, for example
        /// "Name.SOUND.&lt;ext&gt;".
        /// </summary>
        private string GetHeaderOutputPath_(string extension)
        {
            return Path.Combine(
                _projectService.ProjectOutputPath,
                _projectService.Project.Name + "." + extension + "." + _traits.IntermediateOutputTraits.SoundIDCppHeaderFileExtension);
        }

        private void OutputBinary()
        {
            do
            {
                var outputPath = GetMapOutputPath();

                // Freshness is judged by the HTML map, not by the XML map it is made from.
                if (!_isBinaryConvertRequired && !IsConvertNeeded(outputPath)) { break; }

                // FileMode.Open throws if the XML map is missing; the PostConvert handler then
                // logs the error and skips the headers and reports.
                using (var sourceMapStream = File.Open(GetBinaryMapOutputPath(), FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(outputPath));

                    using (var stream = File.Open(outputPath, FileMode.Create, FileAccess.Write))
                    {
                        new SoundArchiveBinaryMapExporter().Export(sourceMapStream, stream);
                    }
                }
            }
            while (false);
        }

        private void OutputHeader()
        {
            do
            {
                var outputPath = GetHeaderOutputPath();

                // Only the main header's timestamp is checked. When it is rewritten, all the label
                // headers below are also rewritten.
                if (!_isBinaryConvertRequired && !IsConvertNeeded(outputPath)) { break; }

                Directory.CreateDirectory(Path.GetDirectoryName(outputPath));

                using (var serial = new StreamWriter(outputPath, false, Encoding.UTF8))
                {
                    new SoundIDCppHeaderExporter().Export(serial, _projectService);
                }

                // The label headers are written only when the project enables label output; they
                // share the main header's folder, which was created above.
                if (!_projectService.Project.OutputLabel)
                {
                    break;
                }

                outputPath = GetHeaderOutputPath_("SOUND");

                using (var serial = new StreamWriter(outputPath, false, Encoding.UTF8))
                {
                    new SoundIDCppHeaderExporter().ExportSoundIDs(serial, _projectService);
                }

                // The ID returned by the wave sound set export is passed to the sequence sound set
                // export, so these two calls must stay in this order.
                uint soundSetId = 0;
                outputPath = GetHeaderOutputPath_("WSDSET");

                using (var serial = new StreamWriter(outputPath, false, Encoding.UTF8))
                {
                    soundSetId = new SoundIDCppHeaderExporter().ExportSoundGroupWaveSoundSetIDs(serial, _projectService);
                }

                outputPath = GetHeaderOutputPath_("SEQSET");

                using (var serial = new StreamWriter(outputPath, false, Encoding.UTF8))
                {
                    new SoundIDCppHeaderExporter().ExportSoundGroupSequenceSoundSetIDs(
                        serial, _projectService, soundSetId);
                }

                outputPath = GetHeaderOutputPath_("BANK");

                using (var serial = new StreamWriter(outputPath, false, Encoding.UTF8))
                {
                    new SoundIDCppHeaderExporter().ExportSoundSetBankIDs(serial, _projectService);
                }

                outputPath = GetHeaderOutputPath_("PLAYER");

                using (var serial = new StreamWriter(outputPath, false, Encoding.UTF8))
                {
                    new SoundIDCppHeaderExporter().ExportPlayerIDs(serial, _projectService);
                }

                outputPath = GetHeaderOutputPath_("WAVEARCHIVE");

                using (var serial = new StreamWriter(outputPath, false, Encoding.UTF8))
                {
                    new SoundIDCppHeaderExporter().ExportWaveArchiveIDs(serial, _projectService);
                }

                outputPath = GetHeaderOutputPath_("GROUP");

                using (var serial = new StreamWriter(outputPath, false, Encoding.UTF8))
                {
                    new SoundIDCppHeaderExporter().ExportGroupIDs(serial, _projectService);
                }
            }
            while (false);
        }

        #endregion Intermediate header output

        #region Output report

        private void OutputReport()
        {
            // Each list output path is taken relative to the project file's folder and made
            // absolute; a rooted path in the setting is used as is.
            foreach (var listOutput in _projectService.Project.SoundListOutputSettings.ListOutputs)
            {
                var outputPath = Path.GetFullPath(
                    Path.Combine(Path.GetDirectoryName(_projectService.ProjectFilePath), listOutput.FilePath));

                // The folder is created even when the report is up to date and is then skipped.
                Directory.CreateDirectory(Path.GetDirectoryName(outputPath));

                do
                {
                    if (!_isBinaryConvertRequired && !IsConvertNeeded(outputPath)) { break; }

                    using (var serial = new StreamWriter(outputPath, false, Encoding.UTF8))
                    {
                        // The Generator value set on this service is written into each report by
                        // the exporter.
                        new SoundProjectReportExporter { Generator = Generator }
                            .Export(serial, _projectService, listOutput);
                    }
                }
                while (false);
            }
        }

        #endregion Output report

        private void OutputBeginConvertEvent()
        {
            OnBeginConvertEvent(new SoundProjectConvertEventArgs(_projectService, true, IsCanceled));
        }

        /// <summary>
        /// Used as a projection in Select to pass each reference's target bank service to the
        /// converter.
        /// </summary>
        private static BankService BankDocument(BankServiceReference referenced)
        {
            return referenced.Target;
        }

        #endregion Methods
    }
}
