/*
 * Builds the compilers for one sound set bank, one per wave archive entry. For each entry, a
 * BankBuilder runs in its own BankContext, and its results are copied into the archive context.
 * Those results are the log lines, tagged with this bank; compilers for velocity regions not yet
 * registered; and the bank compiler, keyed by archive ID. Only the first entry processed receives
 * the include output item. The builder's BankServiceDictionary must hold an entry for the bank's
 * FilePath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Conversion.BraraTiaBinary.Format;
using BraraTia.SoundFoundation.Conversion.BraraTiaBinary.IO;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Core.ComponentModel;
using BraraTia.SoundFoundation.Logs;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    class SoundSetBankCompilerFactory : ComponentProcessor<SoundArchiveContext, SoundSetBank>
    {
        public const String OutputID_Include = ".Include";

        /// <summary>
        /// Supplies the per-file bank services and the file manager that BankBuilder uses.
        /// </summary>
        private SoundArchiveBuilder builder;

        public SoundSetBankCompilerFactory(SoundArchiveBuilder builder)
        {
            Ensure.Argument.NotNull(builder);

            this.builder = builder;
        }

        protected sealed override void RunInternal(SoundArchiveContext context, SoundSetBank component)
        {
            var includeOutput= this.GetIncludeOutputItem(component);

            foreach (var waveArchive in component.GetWaveArchiveDictionary())
            {
                var output = this.GetOutputItem(component, waveArchive.Key);

                this.CreateCompilers(context, component, waveArchive.Key, waveArchive.Value, output, includeOutput);
                // The include item is cleared after the first pass. With two wave archives, only
                // the first one processed gets it, and the second gets null.
                includeOutput = null;
            }
        }

        private void CreateCompilers(SoundArchiveContext context, SoundSetBank component, String archiveID, WaveArchive waveArchive, IOutputItem waveArchiveOutput, IOutputItem includeOutput)
        {
            var target = component.GetOutputTarget();
            // A fresh BankContext is created per wave archive, with its endianness taken from the
            // archive traits.
            var bankContext = new BankContext(new BankConversionTraits(context.Traits.IsLittleEndian));

            var service = this.builder.BankServiceDictionary[component.FilePath];
            var bankBuilder = new BankBuilder(this.builder.FileManager);

            bankBuilder.Initialize(service, waveArchive);
            bankBuilder.Build(bankContext, target, waveArchiveOutput, includeOutput);

            // Each bank log line is copied with this bank appended to its components, so the
            // message also references the bank.
            foreach (var line in bankContext.Logger.Lines)
            {
                context.Logger.AddLine(RemakeLineWithNewReferencedComponents(line, component));
            }

            // When the archive context is failed, the method returns after copying the logs and
            // registers no compilers for this wave archive.
            if (context.IsFailed)
            {
                return;
            }

            foreach (var velocityRegion in service.VelocityRegions)
            {
                var velocityRegionTarget = velocityRegion.GetOutputTarget();

                // The first bank to reach a velocity region registers its compiler and records
                // itself as a related component; later banks leave that compiler unchanged.
                if (!context.ContainsCompiler(velocityRegionTarget, String.Empty))
                {
                    context.AddCompiler(velocityRegionTarget, String.Empty, bankContext.GetCompiler(velocityRegionTarget, String.Empty));
                    context.GetCompiler(velocityRegionTarget, String.Empty).RelatedComponents.Add(component);

                    continue;
                }
            }

            // Keyed by archive ID so SoundSetBankCompilerLinker can pair it with the wave archive
            // compiler that has the same ID.
            context.AddCompiler(target, archiveID, bankContext.GetCompiler(target, String.Empty));
        }

        /// <summary>
        /// Mutates the given line by replacing its component array with a copy that has the bank
        /// appended, then returns the same object.
        /// </summary>
        private OutputLine RemakeLineWithNewReferencedComponents(OutputLine line, SoundSetBank component)
        {
            var list = new List<Component>();
            list.AddRange(line.Components);
            list.Add(component);

            line.Components = list.ToArray();

            return line;
        }

        private IOutputItem GetOutputItem(SoundSetBank component, String archiveID)
        {
            return component.GetOutputTarget().ItemDictionary[archiveID];
        }

        private IOutputItem GetIncludeOutputItem(SoundSetBank component)
        {
            return component.GetOutputTarget().ItemDictionary[OutputID_Include];
        }
    }
}
