/*
 * Registers the compilers that convert one sequence sound, keyed in the shared archive context by
 * the sound's output target. RunInternal first adds an optional intermediate compiler, created
 * only when the output has a ".Intermediate" item, and then the main sequence sound compiler for
 * the empty-key item. When a compiler already exists under the same target and key, the sound
 * joins that compiler's component list instead of getting a new one. The linker later looks up
 * both compilers by these same keys to wire their dependencies.
 */
using System;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Conversion.BraraTiaBinary.Format;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Core.ComponentModel;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    class SequenceSoundCompilerFactory : ComponentProcessor<SoundArchiveContext, SequenceSound>
    {
        private delegate IComponentCompiler CreateCompilerHandler(SoundArchiveContext context, SequenceSound component, IOutputItem output);

        /// <summary>
        /// Key for both the intermediate output item and its compiler; SequenceSoundCompilerLinker
        /// uses it to find the intermediate compiler.
        /// </summary>
        public const String OutputID_Intermediate = ".Intermediate";

        protected sealed override void RunInternal(SoundArchiveContext context, SequenceSound component)
        {
            IOutput output = component.GetOutputTarget();

            this.CreateIntermediateCompiler(context, component);
            this.CreateSequenceSoundCompiler(context, component);
        }

        private void CreateIntermediateCompiler(SoundArchiveContext context, SequenceSound component)
        {
            var smfItem = GetSmfItem(component);

            // The loop body runs at most once because both paths end in break, so it acts as a
            // null check: without an intermediate item, no compiler is registered.
            while (smfItem != null)
            {
                var key = component.GetOutputTarget();

                // Sounds that share an output target share one compiler, so only the first sound
                // creates it.
                if (context.ContainsCompiler(key, OutputID_Intermediate))
                {
                    context.GetCompiler(key, OutputID_Intermediate).Components.Add(component);
                    break;
                }
                else
                {
                    context.AddCompiler(key, OutputID_Intermediate, this.CreateMidiCompiler(context, component, smfItem));
                }

                break;
            }
        }

        private void CreateSequenceSoundCompiler(SoundArchiveContext context, SequenceSound component)
        {
            var sequenceItem = GetSequenceSoundItem(component);

            // Runs at most once and only when the empty-key item is non-null.
            while (sequenceItem != null)
            {
                var key = component.GetOutputTarget();

                if (context.ContainsCompiler(key, String.Empty))
                {
                    context.GetCompiler(key, String.Empty).Components.Add(component);
                }
                else
                {
                    context.AddCompiler(key, String.Empty, this.CreateBrsarCompiler(context, component, sequenceItem));
                }

                break;
            }
        }

        private IComponentCompiler CreateMidiCompiler(SoundArchiveContext context, SequenceSound component, IOutputItem output)
        {
            // The SMF compiler takes its converter path from the archive traits and its time base
            // from the project settings.
            return new SmfCompiler(component, output)
            {
                ConverterExePath = context.Traits.SmfConverterPath,
                TimeBase = context.Project.SmfConvertTimeBase
            };
        }

        private IComponentCompiler CreateBrsarCompiler(SoundArchiveContext context, SequenceSound component, IOutputItem output)
        {
            return new SequenceSoundCompiler(component, output)
            {
                ConverterExePath = context.Traits.SequenceSoundTextConverterPath
            };
        }

        private IOutputItem GetSequenceSoundItem(SequenceSound component)
        {
            // Reads the empty-key item by indexer, so that item must exist on the output target.
            return component.GetOutputTarget().ItemDictionary[String.Empty];
        }

        private IOutputItem GetSmfItem(SequenceSound component)
        {
            IOutputItem item = null;
            // TryGetValue leaves item null when the key is absent, and the caller then skips the
            // intermediate compiler.
            component.GetOutputTarget().ItemDictionary.TryGetValue(OutputID_Intermediate, out item);

            return item;
        }
    }
}
