/*
 * Builds a sound archive from a loaded sound project in a fixed series of passes over a
 * SoundArchiveContext. Initialize must run first: it stores the project service and indexes the
 * bank services by full file path. Build then validates names, registers enabled items and gives
 * them numeric and string IDs, and resolves references. It goes on to validate paths, generate
 * derived items, check errors, create output items and compilers, link and optimize them, and add
 * one archive-level compiler that depends on the per-item compilers. The passes share state
 * through the context and through values written onto the items; Cleanup removes the values whose
 * parameter keys end in "@Temporary".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using    BraraTia.ToolDevelopmentKit;
using    BraraTia.SoundFoundation.Core.IO;
using    BraraTia.SoundFoundation.Core.Events;
using    BraraTia.SoundFoundation.Core.Parameters;
using    BraraTia.SoundFoundation.Projects;
using    BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using    BraraTia.SoundFoundation.Logs;
using    BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// Holds the project service and bank lookup between Initialize and Build; one instance keeps
    /// bank entries across calls because the dictionary is never cleared.
    /// </summary>
    internal class SoundArchiveBuilder
    {
        private FileManager fileManager;
        private SoundProjectService projectService;
        /// <summary>
        /// Keys are Path.GetFullPath of each bank document's resource key; RegisterItems indexes it
        /// with SoundSetBank.FilePath as-is, so that path must equal one of these keys or the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        private Dictionary<String, BankService> bankServiceDictionary = new Dictionary<String, BankService>();

        public SoundArchiveBuilder(FileManager fileManager)
        {
            BraraTia.ToolDevelopmentKit.Ensure.Argument.NotNull(fileManager);

            this.fileManager = fileManager;
        }

        /// <summary>
        /// Build throws when this is false, so Initialize must be called before the first Build.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return (this.projectService != null);
            }
        }

        public FileManager FileManager
        {
            get
            {
                return this.fileManager;
            }
        }

        public IDictionary<string, BankService> BankServiceDictionary
        {
            get
            {
                return this.bankServiceDictionary;
            }
        }

        /// <summary>
        /// Calling this again with a bank whose full path is already present makes Dictionary.Add
        /// throw ArgumentException, because earlier entries are kept.
        /// </summary>
        public void Initialize(SoundProjectService projectService, IEnumerable<BankService> bankServices)
        {
            BraraTia.ToolDevelopmentKit.Ensure.Argument.NotNull(projectService);
            BraraTia.ToolDevelopmentKit.Ensure.Argument.NotNull(projectService.ProjectDocument);
            BraraTia.ToolDevelopmentKit.Ensure.Argument.NotNull(bankServices);

            this.projectService = projectService;

            foreach (var bankService in bankServices)
                this.bankServiceDictionary.Add(System.IO.Path.GetFullPath(bankService.BankDocument.Resource.Key), bankService);
        }

        /// <summary>
        /// Returns false when a failure is recorded after the checking passes or after compiler
        /// creation, and Cleanup has run on that path. Returns the context's failure state after
        /// the last pass. Any exception is logged, followed by Cleanup, and then rethrown.
        /// </summary>
        public bool Build(SoundArchiveContext context)
        {
            BraraTia.ToolDevelopmentKit.Ensure.Argument.NotNull(context);

            try
            {
                if (!this.IsInitialized)
                {
                    throw new Exception("internal error : not initialized.");
                }

                if (this.fileManager == null)
                {
                    this.fileManager = new FileManager(context.Traits.IntermediateOutputTraits,
                                                       context.Traits.BinaryOutputTraits);

                    string dependFilePath = SoundProjectDocumentEx.GetDependFilePath(this.projectService.ProjectDocument);

                    this.fileManager.Initialize(dependFilePath,
                                                PathEx.MakeRelative(this.projectService.ProjectOutputPath, System.IO.Path.GetDirectoryName(dependFilePath)),
                                                "./",
                                                true);
                }

                // The order is required: names must be valid and items registered with IDs before
                // references are resolved, and generation works only on items that were
                // registered.
                this.ValidateNames(context);
                this.RegisterItems(context);
                this.ResolveNames(context);
                this.ValidateFilePaths(context);
                this.GenerateItems(context);
                this.CheckErrors(context);

                // Stops before any output items or compilers are created when validation or error
                // checking has marked the context failed.
                if (context.IsFailed)
                {
                    this.Cleanup(context);
                    return false;
                }

                // Output items must exist before compilers are created, because
                // CreateSoundArchiveCompiler later looks up compilers by each item's output
                // target.
                this.CreateOutputItems(context);
                this.CreateCompilers(context);

                if (context.IsFailed)
                {
                    this.Cleanup(context);
                    return false;
                }

                // Linking, optimizing and renumbering run only after every compiler exists, and
                // the archive compiler is added last so that it can depend on all of them.
                this.LinkCompilers(context);
                this.OptimizeFiles(context);
                this.LinkDependedFiles(context);
                this.RenumberWaveArchiveItems(context);
                this.CreateSoundArchiveCompiler(context);

                // On this path Cleanup is not called, so temporary parameters written during the
                // passes stay on the items until the caller runs Cleanup.
                return (!context.IsFailed);
            }
            catch (Exception exception)
            {
                // Any failure while logging or cleaning up is swallowed so that the bare throw
                // below rethrows the original exception with its stack trace intact.
                try
                {
                    if (exception.Message != null && exception.Message.Length > 0)
                    {
                        context.Logger.AddLine(new InternalErrorLine(exception.Message));
                    }

                    this.Cleanup(context);
                }
                catch
                {
                }

                throw;
            }
        }

        /// <summary>
        /// Casts every registered item to Component and clears its whole subtree, so each item in
        /// AllItems must be a Component or the cast throws InvalidCastException.
        /// </summary>
        public void Cleanup(SoundArchiveContext context)
        {
            BraraTia.ToolDevelopmentKit.Ensure.Argument.NotNull(context);

            foreach (var item in context.AllItems)
                SoundArchiveBuilder.ClearTemporaryParameters((Component)item);
        }

        #region セットアップ

        #region コンテキストの初期化

        /// <summary>
        /// Runs per-item name validation on enabled sound set items only, then reports names shared
        /// by several components across the project.
        /// </summary>
        private void ValidateNames(SoundArchiveContext context)
        {
            var validator = new NameValidatorSelector();

            foreach (var item in projectService.SoundSetItems)
            {
                if (!item.IsEnabled)
                {
                    continue;
                }

                validator.Run(context, item);
            }

            this.ValidateDuplicatedNames(context);
        }

        /// <summary>
        /// Empty names are skipped, so unnamed components never produce a duplicate-name error. A
        /// single error line carries every clashing component, and the message uses the first
        /// component's name.
        /// </summary>
        private void ValidateDuplicatedNames(SoundArchiveContext context)
        {
            foreach (string name in this.projectService.ComponentDictionary.DuplicatedNames)
            {
                if (name.Length == 0)
                {
                    continue;
                }

                var components = this.projectService.ComponentDictionary[name];

                var duplicatedComponents = this.GetDuplicatedComponents(components);

                if (duplicatedComponents.Length == 0)
                {
                    continue;
                }

                context.Logger.AddLine(new ErrorLine(string.Format(MessageResource.Message_NameAlreadyExists, name, duplicatedComponents[0].Name), duplicatedComponents));
            }
        }

        /// <summary>
        /// Returns an empty array unless at least two enabled components that are not
        /// SoundSetItemPack share the name. Example: three components where one is disabled and one
        /// is a pack leave one component, so the result is empty and no error is logged.
        /// </summary>
        private Component[] GetDuplicatedComponents(Component[] components)
        {
            if (components.Length < 2)
            {
                return new Component[0];
            }

            var result = new List<Component>();

            foreach (var component in components)
            {
                if (!component.IsEnabled)
                {
                    continue;
                }

                if (component is SoundSetItemPack)
                {
                    continue;
                }

                result.Add(component);
            }

            if (result.Count < 2)
            {
                return new Component[0];
            }

            return result.ToArray();
        }

        /// <summary>
        /// Registers enabled items in a fixed category order. A name already present in its
        /// category is skipped, so the first item with a name wins. One stringId counter runs
        /// across all categories. Example: two stream sounds get string IDs 0 and 1, and the first
        /// wave sound gets 2.
        /// </summary>
        private void RegisterItems(SoundArchiveContext context)
        {
            var stringId = new UInt32();
            // Shared by stream, wave and sequence sounds. Example: with two stream sounds, the
            // first wave sound gets sound ID 2 and not 0.
            var soundId = new UInt32();

            context.Project = projectService.Project;

            foreach (var streamSound in projectService.StreamSounds)
            {
                if (!streamSound.IsEnabled)
                {
                    continue;
                }

                if (context.StreamSounds.ContainsKey(streamSound.Name))
                {
                    continue;
                }

                {
                    context.StreamSounds.Add(streamSound);

                    streamSound.SetID(new ItemID(ItemType.Sound, soundId));

                    soundId++;

                    context.StringTableItems.Add(streamSound);

                    streamSound.SetStringID(stringId);

                    stringId++;
                }
            }

            foreach (var waveSoundSet in projectService.WaveSoundSets)
            {
                if (!waveSoundSet.IsEnabled)
                {
                    continue;
                }

                // Restarts at zero for each wave sound set, so the index is the position among
                // that set's registered children, not a project-wide count.
                var waveSoundIndex = new UInt32();

                foreach (var child in waveSoundSet.Children)
                {
                    // The cast assumes every child of a WaveSoundSet is a WaveSound; any other
                    // child type throws InvalidCastException.
                    var waveSound = (WaveSound)child;

                    if (!waveSound.IsEnabled)
                    {
                        continue;
                    }

                    if (waveSound.Parent is WaveSoundSet && !waveSound.Parent.IsEnabled)
                    {
                        continue;
                    }

                    if (context.WaveSounds.ContainsKey(waveSound.Name))
                    {
                        continue;
                    }

                    context.WaveSounds.Add(waveSound);

                    waveSound.SetID(new ItemID(ItemType.Sound, soundId));

                    soundId++;

                    waveSound.SetIndex(waveSoundIndex);

                    waveSoundIndex++;

                    context.StringTableItems.Add(waveSound);

                    waveSound.SetStringID(stringId);

                    stringId++;
                }
            }

            foreach (var sequenceSound in projectService.SequenceSounds)
            {
                if (!sequenceSound.IsEnabled)
                {
                    continue;
                }

                // A sequence sound inside a disabled SequenceSoundSet is skipped even when the
                // sound itself is enabled.
                if (sequenceSound.Parent is SequenceSoundSet && !sequenceSound.Parent.IsEnabled)
                {
                    continue;
                }

                if (context.SequenceSounds.ContainsKey(sequenceSound.Name))
                {
                    continue;
                }

                {
                    context.SequenceSounds.Add(sequenceSound);

                    sequenceSound.SetID(new ItemID(ItemType.Sound, soundId));

                    soundId++;

                    context.StringTableItems.Add(sequenceSound);

                    sequenceSound.SetStringID(stringId);

                    stringId++;
                }
            }

            // Wave sound sets and sequence sound sets share this counter. Example: two wave sound
            // sets take 0 and 1, so the first sequence sound set gets 2.
            var soundGroupId = new UInt32();

            foreach (var waveSoundSet in projectService.WaveSoundSets)
            {
                if (!waveSoundSet.IsEnabled)
                {
                    continue;
                }

                if (context.WaveSoundSets.ContainsKey(waveSoundSet.Name))
                {
                    continue;
                }

                {
                    // The set's target wave archive is stored under the empty-string key of the
                    // set's wave archive dictionary, for the later passes that read that
                    // dictionary.
                    if (waveSoundSet.TargetWaveArchive != null)
                    {
                        waveSoundSet.GetWaveArchiveDictionary().Add(string.Empty, waveSoundSet.TargetWaveArchive);
                    }

                    context.WaveSoundSets.Add(waveSoundSet);

                    waveSoundSet.SetID(new ItemID(ItemType.SoundGroup, soundGroupId));

                    soundGroupId++;

                    context.StringTableItems.Add(waveSoundSet);

                    waveSoundSet.SetStringID(stringId);

                    stringId++;
                }
            }

            foreach (var sequenceSoundSet in projectService.SequenceSoundSets)
            {
                if (!sequenceSoundSet.IsEnabled)
                {
                    continue;
                }

                if (context.SequenceSoundSets.ContainsKey(sequenceSoundSet.Name))
                {
                    continue;
                }

                {
                    context.SequenceSoundSets.Add(sequenceSoundSet);

                    sequenceSoundSet.SetID(new ItemID(ItemType.SoundGroup, soundGroupId));

                    soundGroupId++;

                    context.StringTableItems.Add(sequenceSoundSet);

                    sequenceSoundSet.SetStringID(stringId);

                    stringId++;
                }
            }

            var bankId = new UInt32();

            foreach (var soundSetBank in projectService.SoundSetBanks)
            {
                if (!soundSetBank.IsEnabled)
                {
                    continue;
                }

                if (context.SoundSetBanks.ContainsKey(soundSetBank.Name))
                {
                    continue;
                }

                {
                    context.SoundSetBanks.Add(soundSetBank);

                    soundSetBank.SetID(new ItemID(ItemType.SoundSetBank, bankId));

                    bankId++;

                    context.StringTableItems.Add(soundSetBank);

                    soundSetBank.SetStringID(stringId);

                    stringId++;

                    // Connects the sound set bank to its loaded bank through the dictionary that
                    // Initialize built. The pair is then kept in context.BankDictionary.
                    var bankService = bankServiceDictionary[soundSetBank.FilePath];

                    context.BankDictionary.Add(soundSetBank, bankService.Bank);

                    if (soundSetBank.TargetWaveArchive != null)
                    {
                        soundSetBank.GetWaveArchiveDictionary().Add(string.Empty, soundSetBank.TargetWaveArchive);
                    }
                }
            }

            var waveArchiveId = new UInt32();

            foreach (var waveArchive in projectService.WaveArchives)
            {
                if (!waveArchive.IsEnabled)
                {
                    continue;
                }

                if (context.WaveArchives.ContainsKey(waveArchive.Name))
                {
                    continue;
                }

                {
                    context.WaveArchives.Add(waveArchive);

                    waveArchive.SetID(new ItemID(ItemType.WaveArchive, waveArchiveId));

                    waveArchiveId++;

                    if (!waveArchive.Name.EndsWith("@AutoGenerated"))
                    {
                        context.StringTableItems.Add(waveArchive);
                        waveArchive.SetStringID(stringId);
                        stringId++;
                    }
                }
            }

            var groupId = new UInt32();

            foreach (var group in projectService.Groups)
            {
                if (!group.IsEnabled)
                {
                    continue;
                }

                if (context.Groups.ContainsKey(group.Name))
                {
                    continue;
                }

                // Groups with output type None are left out entirely: they get no ID and no string
                // ID and are not seen by later passes.
                if (group.OutputType == GroupOutputType.None)
                {
                    continue;
                }

                {
                    context.Groups.Add(group);

                    context.StringTableItems.Add(group);

                    group.SetID(new ItemID(ItemType.Group, groupId));

                    groupId++;

                    group.SetStringID(stringId);

                    stringId++;
                }
            }

            var playerId = new UInt32();

            foreach (var player in projectService.Players)
            {
                if (!player.IsEnabled)
                {
                    continue;
                }

                if (context.Players.ContainsKey(player.Name))
                {
                    continue;
                }
                
                {
                    context.Players.Add(player);

                    context.StringTableItems.Add(player);

                    player.SetID(new ItemID(ItemType.Player, playerId));

                    playerId++;

                    player.SetStringID(stringId);

                    stringId++;
                }
            }
        }

        /// <summary>
        /// Resolves each registered item's references by name through the project-wide component
        /// dictionary. This is why it runs after every item has been registered.
        /// </summary>
        private void ResolveNames(SoundArchiveContext context)
        {
            var resolver = new NameResolverSelector(projectService.ComponentDictionary);

            foreach (var item in context.AllItems)
                resolver.Run(context, item);
        }

        /// <summary>
        /// Disabled items are skipped even when they are present in AllItems.
        /// </summary>
        private void ValidateFilePaths(SoundArchiveContext context)
        {
            var validator = new FilePathValidatorSelector();

            foreach (var item in context.AllItems)
            {
                if (!item.IsEnabled)
                {
                    continue;
                }

                validator.Run(context, item);
            }
        }

        /// <summary>
        /// Only groups, wave sound sets and sound set banks get generated items, in that order.
        /// </summary>
        private void GenerateItems(SoundArchiveContext context)
        {
            {
                var generator = new ItemGeneratorSelector();

                {
                    foreach (var group in context.Groups)
                    {
                        generator.Run(context, group);
                    }
                }

                {
                    foreach (var waveSoundSet in context.WaveSoundSets)
                    {
                        generator.Run(context, waveSoundSet);
                    }
                }

                {
                    foreach (var soundSetBank in context.SoundSetBanks)
                    {
                        generator.Run(context, soundSetBank);
                    }
                }
            }
        }

        private void CreateOutputItems(SoundArchiveContext context)
        {
            // The factory receives the builder's FileManager, so output item paths come from the
            // same traits that the archive file name uses.
            var factory = new OutputItemFactorySelector(this.fileManager);

            foreach (var item in context.AllItems)
            {
                factory.Run(context, item);
            }
        }

        #endregion コンテキストの初期化

        #region エラーチェック

        /// <summary>
        /// Group contents are checked first and unreferenced items second; Build looks at
        /// context.IsFailed right after this call.
        /// </summary>
        private void CheckErrors(SoundArchiveContext context)
        {
            ValidateGroupItems(context);
            WarnUnreferencedItems(context);
        }

        /// <summary>
        /// Runs only when the settings enable it and checks only sound set banks and players. It
        /// logs warnings, not errors.
        /// </summary>
        private void WarnUnreferencedItems(SoundArchiveContext context)
        {
            if (!context.Settings.DoWarnUnReferencedItems)
            {
                return;
            }

            foreach (var soundSetBank in context.SoundSetBanks)
            {
                this.WarnIfUnreferenced(context, soundSetBank);
            }

            foreach (var player in context.Players)
            {
                WarnIfUnreferenced(context, player);
            }
        }

        /// <summary>
        /// GetIsUsed is read from the item as it stands after name resolution and generation have
        /// run.
        /// </summary>
        private void WarnIfUnreferenced(SoundArchiveContext context, SoundSetItem item)
        {
            if (item.GetIsUsed())
            {
                return;
            }

            context.Logger.AddLine(new WarningLine(string.Format(MessageResource.Message_UnreferencedItemFound, item.Name), item));
        }

        /// <summary>
        /// Group items with no target, or whose target sits in a disabled hierarchy, are skipped.
        /// Only live targets are checked against the group's register type rules.
        /// </summary>
        private void ValidateGroupItems(SoundArchiveContext context)
        {
            foreach (var group in context.Groups)
            {
                foreach (var groupItem in group.GetAllItems())
                {
                    if (groupItem.Target == null)
                    {
                        continue;
                    }

                    if (!groupItem.Target.IsHierarchyEnabled)
                    {
                        continue;
                    }

                    this.ValidateGroupItem(context, groupItem);
                }
            }
        }

        /// <summary>
        /// A failed check is logged as an error on the group item's parent, using the validation
        /// result's text as the message.
        /// </summary>
        private void ValidateGroupItem(SoundArchiveContext context, GroupItem groupItem)
        {
            var result = GroupItemRegisterTypeValidator.Validate(groupItem);
            if (result.IsValid)
            {
                return;
            }

            context.Logger.AddLine(new ErrorLine(result.ToString(), groupItem.Parent));
        }

        #endregion エラーチェック

        #endregion セットアップ

        #region ビルド

        /// <summary>
        /// Each registered item goes through the factory, which gets this builder rather than only
        /// the context.
        /// </summary>
        private void CreateCompilers(SoundArchiveContext context)
        {
            var factory = new SoundArchiveCompilerFactorySelector(this);

            foreach (var item in context.AllItems)
            {
                factory.Run(context, item);
            }
        }

        private void LinkCompilers(SoundArchiveContext context)
        {
            var linker = new CompilerLinkerSelector();

            foreach (var item in context.AllItems)
                linker.Run(context, item);
        }

        /// <summary>
        /// Wave archives are optimized before groups, and both run after all compilers are linked.
        /// </summary>
        private void OptimizeFiles(SoundArchiveContext context)
        {
            var optimizer = new FileOptimizerSelector();

            foreach (var waveArchive in context.WaveArchives)
            {
                optimizer.Run(context, waveArchive);
            }

            foreach (var group in context.Groups)
            {
                optimizer.Run(context, group);
            }
        }

        private void LinkDependedFiles(SoundArchiveContext context)
        {
            var linker = new DependedFileLinkerSelector(this.fileManager);

            foreach (var item in context.AllItems)
                linker.Run(context, item);
        }

        /// <summary>
        /// Output targets and items are renumbered for every wave archive, after optimization and
        /// the depended-file linking.
        /// </summary>
        private void RenumberWaveArchiveItems(SoundArchiveContext context)
        {
            foreach (var waveArchive in context.WaveArchives)
            {
                waveArchive.GetItemOutputTargets().RenumberItems();
                waveArchive.GetItems().RenumberItems();
            }
        }

        /// <summary>
        /// The binary and XML outputs share one dirty check, and each is tested against its own
        /// file path. Dependencies are added only for stream sounds, wave sound sets, sequence
        /// sounds, banks and wave archives; groups, players and single wave sounds add none.
        /// </summary>
        private void CreateSoundArchiveCompiler(SoundArchiveContext context)
        {
            var binaryOutputItem = new FileOutputItem(this.GetSoundArchiveBinaryFilePath(),
                                                      filePath => this.IsSoundArchiveDirty(context, filePath));
            var xmlOutputItem = new FileOutputItem(this.GetSoundArchiveXmlFilePath(),
                                                   filePath => this.IsSoundArchiveDirty(context, filePath));

            IContentCompiler compiler = new SoundArchiveCompiler(this.projectService.Project, binaryOutputItem, xmlOutputItem);
            context.Compilers.Add(compiler);

            foreach (var streamSound in context.StreamSounds)
                this.AddDependencies(context, compiler, streamSound);

            foreach (var waveSoundSet in context.WaveSoundSets)
                this.AddDependencies(context, compiler, waveSoundSet);

            foreach (var sequenceSound in context.SequenceSounds)
                this.AddDependencies(context, compiler, sequenceSound);

            foreach (var soundSetBank in context.SoundSetBanks)
                this.AddDependencies(context, compiler, soundSetBank);

            foreach (var waveArchive in context.WaveArchives)
                this.AddDependencies(context, compiler, waveArchive);
        }

        /// <summary>
        /// Adds every compiler that the context records for the item's output target, so the
        /// archive compiler waits for them.
        /// </summary>
        private void AddDependencies(SoundArchiveContext context,
                   IContentCompiler   compiler,
                   SoundSetItem       item)
        {
            foreach (var dependency in context.GetCompilers(item.GetOutputTarget()))
                compiler.Dependencies.Add(dependency);
        }

        /// <summary>
        /// Returns true when the output file is missing, or when any input is newer than it. The
        /// inputs are the project file, any sound set file, and any file in an item's output
        /// target. Example: if the archive was written at time T and one sound set file was saved
        /// after T, the result is true.
        /// </summary>
        private bool IsSoundArchiveDirty(SoundArchiveContext context, string binaryFilePath)
        {
            // バイナリを出力するかどうか
            if (!File.Exists(binaryFilePath))
            {
                return true;
            }

            // Every comparison below uses this one timestamp of the existing output file.
            DateTime lastWriteTime = File.GetLastWriteTime(binaryFilePath);

            //サウンドプロジェクトが更新されていたらtrue
            if (File.GetLastWriteTime(projectService.ProjectDocument.Resource.Key) > lastWriteTime)
            {
                return true;
            }

            // 1 つでも読み込んだ時間以降にファイルが更新されていたら true
            {
                // File.GetLastWriteTime returns a fixed early time for a path that does not exist,
                // so a missing sound set file never counts as newer.
                foreach (var key in projectService.Project.SoundSetEntries)
                {
                    if (File.GetLastWriteTime(key.TargetFilePath) > lastWriteTime)
                    {
                        return true;
                    }
                }
            }

            // 1 つでも読み込んだ時間以降にファイルが更新されていたら true
            {
                foreach (var item in context.AllItems)
                {
                    var binaryOutputTarget = item.GetOutputTarget();

                    // Items without an output target add nothing to the check.
                    if (binaryOutputTarget == null)
                    {
                        continue;
                    }

                    foreach (var file in binaryOutputTarget.ItemDictionary.Values)
                    {
                        // Empty paths are skipped because File.GetLastWriteTime throws
                        // ArgumentException on an empty string.
                        if (file.Path.Length == 0)
                        {
                            continue;
                        }

                        if (File.GetLastWriteTime(file.Path) > lastWriteTime)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;

        }

        /// <summary>
        /// Combines the project output folder with the project name, a dot and the binary extension
        /// from the traits. Example: project "Foo" with extension "ext" gives "Foo.ext" inside
        /// ProjectOutputPath.
        /// </summary>
        private string GetSoundArchiveBinaryFilePath()
        {
            return Path.Combine(this.projectService.ProjectOutputPath, this.projectService.Project.Name + "." + this.fileManager.BinaryOutputTraits.SoundArchiveBinaryFileExtension);
        }

        /// <summary>
        /// Same folder and base name as the binary, with the extension fixed to ".xml".
        /// </summary>
        private string GetSoundArchiveXmlFilePath()
        {
            return Path.Combine(this.projectService.ProjectOutputPath, this.projectService.Project.Name + ".xml");
        }

        #endregion ビルド

        #region 一時パラメータのクリア

        /// <summary>
        /// Clears the children before the component itself, recursing depth-first. Each node is
        /// cast to IParameterProvider, so a Component that does not implement it throws
        /// InvalidCastException.
        /// </summary>
        private static void ClearTemporaryParameters(Component component)
        {
            foreach (var child in component.Children)
                SoundArchiveBuilder.ClearTemporaryParameters(child);

            SoundArchiveBuilder.ClearTemporaryParameters((IParameterProvider)component);
        }

        private static void ClearTemporaryParameters(IParameterProvider parameterProvider)
        {
            var keys = parameterProvider.Parameters.Keys;
            for (int index = 0; index < keys.Length; index++)
            {
                string key = keys[index];

                if (key.EndsWith("@Temporary") == false)
                    continue;

                parameterProvider.Parameters.RemoveValue(key);
            }
        }

        #endregion 一時パラメータのクリア
    }
}
