/*
 * Checks a bank's components and, if the checks pass, registers a bank compiler with the
 * conversion context. Initialize must be called first with the bank service and wave archive,
 * which every later step reads. Build runs the duplicate-name, file-path and program-number
 * checks, which report problems through the context logger instead of throwing. It returns false
 * when the context is then marked failed. Otherwise it runs per-velocity-region selectors for
 * output items, compilers and dependencies, and adds a BankCompiler for the whole bank to the
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Resources;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class BankBuilder
    {
        #region メンバ変数

        /// <summary>
        /// Passed to the output item factory selector and the dependency linker selector.
        /// </summary>
        private FileManager fileManager_;

        private BankService bankService_;

        /// <summary>
        /// Not null-checked in Initialize; it goes unchanged into the BankCompiler.
        /// </summary>
        private WaveArchive waveArchive_;

        #endregion

        #region コンストラクタ

        public BankBuilder(FileManager fileManager)
        {
            Ensure.Argument.NotNull(fileManager);

            fileManager_ = fileManager;
        }

        #endregion



        #region プロパティ

        /// <summary>
        /// Depends only on the bank service, so a null wave archive still counts as initialized.
        /// </summary>
        public bool IsInitialized { get { return bankService_ != null; } }

        #endregion

        #region その他の関数

        /// <summary>
        /// A later call replaces both the bank service and the wave archive used by subsequent
        /// builds.
        /// </summary>
        public void Initialize(BankService bankService, WaveArchive waveArchive)
        {
            Ensure.Argument.NotNull(bankService);
            Ensure.Argument.NotNull(bankService.BankDocument);

            bankService_ = bankService;
            waveArchive_ = waveArchive;
        }

        public
        bool Build(BankContext context, IOutput output, IOutputItem outputItem, IOutputItem includeOutputItem)
        {
            Ensure.Argument.NotNull(context);
            Ensure.Argument.NotNull(outputItem);

            if (!IsInitialized)
            {
                throw new Exception("internal error : not initialized.");
            }

            // All three checks run even if an earlier one logs errors, so every problem is
            // reported in one pass; failure is tested only afterwards.
            Prepare(context);
            CheckFilePaths(context);
            CheckProgramNumbers(context);

            if (context.IsFailed) return false;

            // These selectors run only on a bank that passed the checks, in this order: output
            // items, then compilers, then dependency links.
            SelectOutputItemFactories(context);
            SelectCompilerFactories(context);
            ResolveDependencies(context);

            // The true result means the compiler was registered, not that compilation has run.
            CreateBankCompiler(context, output, outputItem, includeOutputItem);

            return true;
        }

        private void Prepare(BankContext parent)
        {
            CheckDuplicatedNames(parent);
        }

        /// <summary>
        /// Reports a name once when at least two enabled components other than key or velocity
        /// regions share it. For example, three enabled instruments named "A" give one error that
        /// lists every component with that name, regions and disabled ones included.
        /// </summary>
        private void CheckDuplicatedNames(BankContext parent)
        {
            foreach (string duplicatedName in bankService_.ComponentDictionary.DuplicatedNames)
            {
                Component[] components = bankService_.ComponentDictionary[duplicatedName];
                bool found = false;

                foreach (Component component in components)
                {
                    if (component is KeyRegion) continue;
                    if (component is VelocityRegion) continue;
                    if (!component.IsEnabled) continue;

                    if (!found)
                    {
                        found = true;
                        continue;
                    }

                    // The second argument is the name of the first component in the list, which
                    // may be one the loop skipped.
                    parent.Logger.AddLine(
                        new ErrorLine(
                            string.Format(MessageResource.Message_NameAlreadyExists,
                                          duplicatedName,
                                          components[0].Name),
                            components));
                    // Stops after the first error so each duplicated name is reported only once.
                    break;
                }
            }
        }

        /// <summary>
        /// Disabled velocity regions are skipped; every enabled one goes through the file path
        /// validator.
        /// </summary>
        private void CheckFilePaths(BankContext parent)
        {
            var validator = new FilePathValidatorSelector();

            foreach (VelocityRegion component in bankService_.VelocityRegions)
            {
                if (!component.IsEnabled) continue;

                validator.Run(parent, component);
            }
        }

        /// <summary>
        /// Program numbers must lie in 0 to 0x7fff (32767) and be unique across all instruments,
        /// disabled ones included. Numbers 5, 5, 5 give two duplicate errors, because the first
        /// occurrence is only recorded.
        /// </summary>
        private void CheckProgramNumbers(BankContext parent)
        {
            var set = new HashSet<int>();

            foreach (Instrument instrument in bankService_.Instruments)
            {
                if (instrument.ProgramNo < 0 || instrument.ProgramNo > 0x7fff)
                {
                    parent.Logger.AddLine(
                        new ErrorLine(
                            string.Format(MessageResource.Message_ProgramNoOutOfRange,
                                          instrument.ProgramNo),
                            instrument));
                }

                // An out-of-range number is still recorded, so a repeat of it also gets a
                // duplicate error.
                if (set.Contains(instrument.ProgramNo))
                {
                    parent.Logger.AddLine(
                        new ErrorLine(
                            string.Format(MessageResource.Message_ProgramNoAlreadyExisting,
                                          instrument.ProgramNo),
                            instrument));
                }
                else
                {
                    set.Add(instrument.ProgramNo);
                }
            }
        }

        private void SelectOutputItemFactories(BankContext parent)
        {
            var selector = new OutputItemFactorySelector(fileManager_);

            // Unlike the file path check, this loop and the two below include disabled velocity
            // regions.
            foreach (VelocityRegion component in bankService_.VelocityRegions)
            {
                selector.Run(parent, component);
            }
        }

        private void SelectCompilerFactories(BankContext parent)
        {
            var selector = new CompilerFactorySelector();

            foreach (VelocityRegion component in bankService_.VelocityRegions)
            {
                selector.Run(parent, component);
            }
        }

        private void ResolveDependencies(BankContext parent)
        {
            var selector = new DependedFileLinkerSelector(fileManager_);

            foreach (VelocityRegion component in bankService_.VelocityRegions)
            {
                selector.Run(parent, component);
            }
        }

        private void CreateBankCompiler(BankContext parent, IOutput output, IOutputItem outputItem, IOutputItem includeOutputItem)
        {
            var compiler = new BankCompiler(bankService_.Bank, waveArchive_, outputItem, includeOutputItem);

            // Registered under the given output with an empty string as the second argument.
            parent.AddCompiler(output, string.Empty, compiler);
        }

        #endregion
    }
}
