/*
 * Converts a sound project into binary output. It runs pre-convert hooks and shell commands,
 * prepares a dependency-tracking file manager, lets a SoundArchiveBuilder queue work into a
 * CompileScheduler, and finishes through the scheduler's Completed event. Run does the synchronous
 * setup. The scheduler later calls Attached_SchedulerCompleted, which runs post-convert steps,
 * picks the success, cancel or failure ending and raises ConversionCompleted. Lines added to the
 * shared SoundArchiveContext logger are forwarded to LineOutput until an ending method
 * unsubscribes. Cancel and Wait need a prior Run, because they use the scheduler it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using BraraTia.SoundFoundation.Core.Diagnostics;
using BraraTia.SoundFoundation.Core.IO;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Resources;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public class SoundProjectConverter
    {
        /// <summary>
        /// Raised for each line the context logger adds while a run is attached, relayed through
        /// Attached_LineAdded.
        /// </summary>
        public event EventHandler<OutputLineEventArgs> LineOutput;
        /// <summary>
        /// Raised from a finally block after the ending step, so handlers see it whether the run
        /// succeeded, was canceled or failed.
        /// </summary>
        public event EventHandler ConversionCompleted;
        /// <summary>
        /// Handlers receive the run's logger; if the context is failed after they return, the run
        /// ends before any pre-convert command is executed.
        /// </summary>
        public event EventHandler<CustomConversionEventArgs> PreConvert;
        /// <summary>
        /// Raised only after a successful scheduler run; if the context is failed afterward, the
        /// post-convert commands are skipped.
        /// </summary>
        public event EventHandler<CustomConversionEventArgs> PostConvert;

        public SoundProjectConverter(SoundProjectConversionTraits traits)
        {
            Ensure.Argument.NotNull(traits);

            this.traits = traits;
            this.Settings = new SoundProjectConversionSettings();
        }

        public SoundProjectConversionTraits Traits
        {
            get { return this.traits; }
        }

        public SoundProjectConversionSettings Settings
        {
            get { return this.settings; }
            set { this.settings = value; }
        }

        public bool IsSucceeded
        {
            get { return this.scheduler != null && this.scheduler.IsSucceeded; }
        }

        public bool IsFailed
        {
            get { return this.scheduler != null && this.scheduler.IsFailed; }
        }

        /// <summary>
        /// Returns false before any Run and after a success, even if a cancel request reached the
        /// scheduler, so IsSucceeded and IsCanceled are never both true.
        /// </summary>
        public bool IsCanceled
        {
            get
            {
                if (this.scheduler == null)
                    return false;
                if (this.IsSucceeded)
                    return false;

                return this.scheduler.IsCanceled;
            }
        }

        /// <summary>
        /// Empty when no run is attached, because end() clears projectService.
        /// </summary>
        string TargetProjectFilePath
        {
            get
            {
                if (this.projectService == null)
                    return string.Empty;

                return this.projectService.ProjectDocument.Resource.Key;
            }
        }

        /// <summary>
        /// Directory of the project document, used as the working directory for both pre- and
        /// post-convert commands.
        /// </summary>
        string WorkDirectoryPath
        {
            get { return Path.GetDirectoryName(TargetProjectFilePath); }
        }

        public void Run(SoundProjectService projectService, IEnumerable<BankService> bankServices)
        {
            Run(projectService, bankServices, false);
        }

        /// <summary>
        /// isForced makes the file manager clean its outputs first, is handed to the scheduler, and
        /// is negated for the last FileManager.Initialize argument.
        /// </summary>
        public void Run(SoundProjectService projectService, IEnumerable<BankService> bankServices, bool isForced)
        {
            Ensure.Argument.NotNull(projectService);
            Ensure.Argument.NotNull(bankServices);

            // Zero means no limit was configured, so the core count is used instead; for example,
            // one processor reporting 8 cores gives 8 parallel jobs.
            var parallelCount = this.Settings.ParallelConversionCountMax;
            if (parallelCount == 0)
                parallelCount = GetPhysicalCoreCount();

            // Created before the try, so the status properties and Cancel refer to this run even
            // while pre-convert commands are still executing.
            this.scheduler = new CompileScheduler { ExecutionCountMax = parallelCount };
            this.stopwatch.Reset();
            this.stopwatch.Start();

            SoundArchiveBuilder builder = null;

            try
            {
                this.context = new SoundArchiveContext(this.traits, this.Settings);
                // Subscribed before the first AddLine, so the begin message also reaches
                // LineOutput.
                this.context.Logger.LineAdded += new EventHandler<OutputLineEventArgs>(Attached_LineAdded);
                this.context.Logger.AddLine(new InformationLine(string.Format(MessageResource.Message_BeginConvert, projectService.Project.Name)));
                this.projectService = projectService;

                if (!RunPreConvert(this.context))
                {
                    // Passing false leaves the dependency file unsaved, since nothing was built.
                    EndWithFailed(projectService.Project, false);
                    return;
                }

                // Cancel can arrive while pre-convert commands run; ExecuteCommands then stops
                // issuing commands but still returns true, so the flag is checked here.
                if (this.scheduler.IsCanceled)
                {
                    EndWithCanceled(projectService.Project);
                    return;
                }

                this.manager = new FileManager(this.traits.IntermediateOutputTraits, this.traits.BinaryOutputTraits);
                var dependFilePath = SoundProjectDocumentEx.GetDependFilePath(this.projectService.ProjectDocument);
                // Passes the dependency file path, the project output path made relative to the
                // dependency file's folder, "./", and the negated force flag.
                this.manager.Initialize(
                    dependFilePath,
                    PathEx.MakeRelative(this.projectService.ProjectOutputPath, Path.GetDirectoryName(dependFilePath)),
                    "./",
                    !isForced);

                // A forced run discards previous outputs before the builder runs.
                if (isForced)
                    this.manager.Clean();

                builder = new SoundArchiveBuilder(this.manager);
                builder.Initialize(projectService, bankServices);

                if (!builder.Build(this.context))
                {
                    EndWithFailed(projectService.Project, false);
                    return;
                }
            }
            catch
            {
                // The builder is still null if the exception came before it was created; cleanup
                // needs both the builder and the context.
                if (this.context != null && builder != null)
                    builder.Cleanup(this.context);
                EndWithFailed(projectService.Project, false);
                throw;
            }

            try
            {
                // Completed handlers run in subscription order, so builder cleanup happens before
                // Attached_SchedulerCompleted ends the run and raises ConversionCompleted.
                this.scheduler.Completed += delegate
                {
                    builder.Cleanup(this.context);
                };
                this.scheduler.Completed += new EventHandler(Attached_SchedulerCompleted);
                this.context.Logger.AddLine(new InformationLine(MessageResource.Message_Converting));
                this.scheduler.IsForced = isForced;
                this.scheduler.Run(this.context);
            }
            catch
            {
                if (this.context != null && builder != null)
                    builder.Cleanup(this.context);
                // Unlike the earlier failure paths, this overload saves the dependency file, since
                // scheduling had already begun.
                EndWithFailed(projectService.Project);
                throw;
            }
        }

        /// <summary>
        /// Requests cancellation from the scheduler first, then from any console process running
        /// commands; an InvalidOperationException from the process is ignored, and the scheduler
        /// request has already been made by then.
        /// </summary>
        public void Cancel()
        {
            this.scheduler.Cancel();
            if (this.process != null)
            {
                try
                {
                    this.process.Cancel();
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        public void Wait()
        {
            this.scheduler.Wait();
        }

        protected virtual void OnLineOutput(OutputLineEventArgs e)
        {
            if (this.LineOutput != null)
                this.LineOutput(this, e);
        }

        protected virtual void OnConversionCompleted(EventArgs e)
        {
            if (this.ConversionCompleted != null)
                this.ConversionCompleted(this, e);
        }

        protected virtual void OnPreConvert(CustomConversionEventArgs e)
        {
            if (this.PreConvert != null)
                this.PreConvert(this, e);
        }

        protected virtual void OnPostConvert(CustomConversionEventArgs e)
        {
            if (this.PostConvert != null)
                this.PostConvert(this, e);
        }

        /// <summary>
        /// Returns false when a PreConvert handler left the context failed; otherwise it returns
        /// the result of running the project's pre-convert commands.
        /// </summary>
        private bool RunPreConvert(SoundArchiveContext context)
        {
            this.OnPreConvert(new CustomConversionEventArgs(context.Logger));
            if (context.IsFailed)
                return false;

            return ExecutePreConvertCommands(context.Logger);
        }

        private bool RunPostConvert(SoundArchiveContext context)
        {
            this.OnPostConvert(new CustomConversionEventArgs(context.Logger));
            if (context.IsFailed)
                return false;

            return ExecutePostConvertCommands(context.Logger);
        }

        /// <summary>
        /// Logs the elapsed time, detaches the logger forwarding, and saves the dependency file
        /// through end().
        /// </summary>
        private void EndWithSucceeded(SoundProject project)
        {
            if (this.context != null)
            {
                this.context.Logger.AddLine(new InformationLine(string.Format(MessageResource.Message_EndConvertSucceeded_WithTime, project.Name, this.ToElapsedSeconds(this.stopwatch))));
                // Removing a newly created delegate works because delegates compare equal by
                // target and method.
                this.context.Logger.LineAdded -= new EventHandler<OutputLineEventArgs>(Attached_LineAdded);
            }

            this.end();
        }

        private void EndWithCanceled(SoundProject project)
        {
            if (this.context != null)
            {
                this.context.Logger.AddLine(new InformationLine(string.Format(MessageResource.Message_EndConvertCanceled, project.Name)));
                this.context.Logger.LineAdded -= new EventHandler<OutputLineEventArgs>(Attached_LineAdded);
            }

            this.end();
        }

        private void EndWithFailed(SoundProject project)
        {
            EndWithFailed(project, true);
        }

        /// <summary>
        /// commitsDependFile is false for failures before any scheduled build work, which leaves
        /// the saved dependency state untouched.
        /// </summary>
        private void EndWithFailed(SoundProject project, bool commitsDependFile)
        {
            if (this.context != null)
            {
                this.context.Logger.AddLine(new InformationLine(string.Format(MessageResource.Message_EndConvertFailed, project.Name)));
                this.context.Logger.LineAdded -= new EventHandler<OutputLineEventArgs>(Attached_LineAdded);
            }

            this.end(commitsDependFile);
        }

        private void end()
        {
            end(true);
        }

        /// <summary>
        /// Errors while saving are swallowed, so the field resets always happen; context and
        /// scheduler are kept, so status queries still work after the run.
        /// </summary>
        private void end(bool commitsDependFile)
        {
            if (this.manager != null)
            {
                if (commitsDependFile)
                {
                    try
                    {
                        this.manager.SaveDependencies();
                    }
                    catch
                    {
                    }
                }
            }

            this.manager = null;
            this.process = null;
            this.projectService = null;
        }

        /// <summary>
        /// For example, 2500 ms gives 2.5 seconds.
        /// </summary>
        private float ToElapsedSeconds(Stopwatch stopwatch)
        {
            const int msUnit = 1000;

            return stopwatch.ElapsedMilliseconds / (float)msUnit;
        }

        // プロジェクトに定義されたコマンドを、プロジェクトが保存されているフォルダをカレントに実行する
        private bool ExecutePreConvertCommands(ILogger logger)
        {
            // Each skip returns true, so a run with nothing to execute continues as a success.
            if (this.Settings.IsPreConvertCommandsIgnored)
                return true;

            if (this.projectService.Project.IsPreConvertCommandsEnabled == false)
                return true;

            if (this.projectService.Project.PreConvertCommands.Count == 0)
                return true;

            // Empty command strings are dropped; if none remain, no header is logged and the
            // result is true.
            var temp = new List<string>();

            foreach (var cmd in this.projectService.Project.PreConvertCommands)
            {
                if (cmd.Length == 0)
                    continue;

                temp.Add(cmd);
            }

            if (temp.Count == 0)
                return true;

            logger.AddLine(new InformationLine(MessageResource.Message_ExecutePreConvertCommands));
            return ExecuteCommands(temp, this.WorkDirectoryPath, logger);
        }

        /// <summary>
        /// Applies the same filtering as the pre-convert path, using the post-convert settings
        /// flag, project flag and command list.
        /// </summary>
        private bool ExecutePostConvertCommands(ILogger logger)
        {
            if (this.Settings.IsPostConvertCommandsIgnored)
                return true;

            if (this.projectService.Project.IsPostConvertCommandsEnabled == false)
                return true;

            if (this.projectService.Project.PostConvertCommands.Count == 0)
                return true;

            var temp = new List<string>();

            foreach (var cmd in this.projectService.Project.PostConvertCommands)
            {
                if (cmd.Length == 0)
                    continue;

                temp.Add(cmd);
            }

            if (temp.Count == 0)
                return true;

            logger.AddLine(new InformationLine(MessageResource.Message_ExecutePostConvertCommands));
            return ExecuteCommands(temp, this.WorkDirectoryPath, logger);
        }

        // コマンドを順に実行
        private bool ExecuteCommands(IEnumerable commands, string workDir, ILogger logger)
        {
            try
            {
                // Stored in the field so Cancel can reach the running process; the finally block
                // clears it again, also on the early return.
                this.process = new ConsoleProcess();
                using (var p = this.process)
                {
                    p.OutputLineReceived += delegate (object sender, CommandLineEventArgs e) { OutputStandardMessage(logger, e.Line); };
                    p.ErrorLineReceived += delegate (object sender, CommandLineEventArgs e) { OutputErrorMessage(logger, e.Line); };
                    if (p.Start(workDir))
                    {
                        foreach (string cmd in commands)
                        {
                            // Checked before each command, so a cancel stops any further commands,
                            // while the process still receives Exit.
                            if (this.IsCanceled)
                                break;

                            p.WriteCommandLine(cmd, true);
                        }

                        p.Exit();
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                logger.AddLine(new ErrorLine(e.Message));
            }
            finally
            {
                this.process = null;
            }

            return true;
        }

        private void OutputStandardMessage(ILogger logger, string message)
        {
            if (message.Length == 0)
                return;
            logger.AddLine(new InformationLine(message));
        }

        private void OutputErrorMessage(ILogger logger, string message)
        {
            if (message.Length == 0)
                return;
            logger.AddLine(new ErrorLine(message));
        }

        /// <summary>
        /// 0xffffffff marks the count as not yet computed; because the field is static, every
        /// converter in the process reuses the value after the first query.
        /// </summary>
        static uint logicalProcesserCount = 0xffffffff;

        /// <summary>
        /// Sums NumberOfCores over the Win32_Processor WMI objects, counting one for any object
        /// whose value is not a uint. For example, two processors with 6 cores each give 12. A
        /// failed query or a zero total yields 1, so the scheduler always gets a positive limit.
        /// </summary>
        private uint GetPhysicalCoreCount()
        {
            uint coreCount;

            if (logicalProcesserCount != 0xffffffff)
                return logicalProcesserCount;

            coreCount = 0;
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");
                ManagementObjectCollection collection = searcher.Get();
                if (collection != null)
                {
                    using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = collection.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            ManagementObject managementObject = (ManagementObject)enumerator.Current;
                            var property = managementObject.Properties["NumberOfCores"];
                            if (property.Value is uint)
                                coreCount += (uint)property.Value;
                            else
                                ++coreCount;
                        }
                    }
                }
            }
            catch
            {
            }

            if (coreCount == 0)
                coreCount = 1;

            logicalProcesserCount = coreCount;
            return logicalProcesserCount;
        }

        private void Attached_LineAdded(object sender, OutputLineEventArgs e)
        {
            this.OnLineOutput(e);
        }

        /// <summary>
        /// Runs when the scheduler completes. Post-convert steps run only on success, and their
        /// boolean result does not change the ending chosen below; exceptions they throw are logged
        /// rather than propagated.
        /// </summary>
        private void Attached_SchedulerCompleted(object sender, EventArgs e)
        {
            try
            {
                if (this.IsSucceeded)
                    this.RunPostConvert(this.context);
            }
            catch (Exception ex)
            {
                this.context.Logger.AddLine(new ErrorLine(ex.Message));
            }

            try
            {
                // Stopped after post-convert, so the reported time includes the post-convert
                // commands.
                this.stopwatch.Stop();

                if (this.IsSucceeded)
                {
                    this.EndWithSucceeded(this.context.Project);
                }
                else
                {
                    if (this.IsCanceled)
                        this.EndWithCanceled(this.context.Project);
                    else
                        this.EndWithFailed(this.context.Project);
                }
            }
            finally
            {
                // In finally, so ConversionCompleted is raised even when an ending step throws.
                this.OnConversionCompleted(EventArgs.Empty);
            }
        }

        private SoundProjectConversionTraits traits = null;
        /// <summary>
        /// Shared with the builder and the scheduler; it carries the logger and the failed state
        /// that is checked after each hook.
        /// </summary>
        private SoundArchiveContext context = null;
        private FileManager manager = null;
        private SoundProjectService projectService = null;
        /// <summary>
        /// Non-null only while ExecuteCommands is running, which lets Cancel reach the process.
        /// </summary>
        private ConsoleProcess process;
        private CompileScheduler scheduler = null;
        private Stopwatch stopwatch = new Stopwatch();

        SoundProjectConversionSettings settings;
    }
}
