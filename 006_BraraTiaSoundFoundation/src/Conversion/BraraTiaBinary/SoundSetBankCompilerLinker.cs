/*
 * For each wave archive of a bank, makes the bank compiler registered under that archive ID depend
 * on the wave archive's compiler with the same ID at the archive's own target. Both factories must
 * already have registered these compilers.
 */
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit.Core.ComponentModel;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    class SoundSetBankCompilerLinker : ComponentProcessor<SoundArchiveContext, SoundSetBank>
    {
        protected sealed override void RunInternal(SoundArchiveContext context, SoundSetBank component)
        {
            var target = component.GetOutputTarget();

            foreach(var waveArchive in component.GetWaveArchiveDictionary())
            {
                var bankCompiler = context.GetCompiler(target, waveArchive.Key);
                var waveArchiveCompiler = context.GetCompiler(waveArchive.Value.GetOutputTarget(), waveArchive.Key);

                bankCompiler.Dependencies.Add(waveArchiveCompiler);
            }
        }
    }
}
