/*
 * Wires dependencies between the compilers that the factories registered for a sequence sound. The
 * sequence compiler depends on the intermediate compiler when one exists. Program bank compilers
 * attach to the intermediate compiler if it exists, and otherwise to the sequence compiler. The
 * linker must run after both the sequence and bank factories, because it reads their compilers
 * from the context.
 */
using System;
using System.Collections.Generic;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Core.ComponentModel;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    class SequenceSoundCompilerLinker : ComponentProcessor<SoundArchiveContext, SequenceSound>
    {
        protected sealed override void RunInternal(SoundArchiveContext context, SequenceSound component)
        {
            var target = component.GetOutputTarget();
            // Expects the factory to have registered a compiler under the empty key.
            var sequenceSoundCompiler = context.GetCompiler(target, String.Empty);
            var smfCompiler = default(IContentCompiler);

            if (context.ContainsCompiler(target, SequenceSoundCompilerFactory.OutputID_Intermediate))
            {
                smfCompiler = context.GetCompiler(target, SequenceSoundCompilerFactory.OutputID_Intermediate);
            }

            if (smfCompiler != null)
            {
                sequenceSoundCompiler.Dependencies.Add(smfCompiler);
            }

            // With an intermediate compiler, the chain is sequence → intermediate → banks; without
            // one, it is sequence → banks.
            foreach (var dependency in this.GetProgramBanks(context, component))
            {
                if (smfCompiler != null)
                {
                    smfCompiler.Dependencies.Add(dependency);
                }
                else
                {
                    sequenceSoundCompiler.Dependencies.Add(dependency);
                }
            }
        }

        /// <summary>
        /// This is an iterator, so the exception below surfaces while the foreach in RunInternal
        /// enumerates, not when it is called.
        /// </summary>
        private IEnumerable<IContentCompiler> GetProgramBanks(SoundArchiveContext context, SequenceSound sequenceSound)
        {
            foreach (var soundSetBank in sequenceSound.SoundSetBanks)
            {
                var output = soundSetBank.GetOutputTarget();

                if (output == null)
                {
                    throw new Exception("bank output not found.");
                }

                // Yields every compiler the context holds for the bank's target, which includes
                // one per wave archive ID.
                foreach (var programBankCompiler in context.GetCompilers(output))
                {
                    yield return programBankCompiler;
                }
            }
        }
    }
}
