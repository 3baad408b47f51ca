/*
 * For each wave archive entry of a wave sound set, makes the set's compiler depend on that wave
 * archive's compiler.
 */
namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class WaveSoundSetCompilerLinker : ComponentProcessor<SoundArchiveContext, BraraTia.SoundFoundation.Projects.WaveSoundSet>
    {
        protected sealed override void RunInternal(SoundArchiveContext context, BraraTia.SoundFoundation.Projects.WaveSoundSet component)
        {
            var output = component.GetOutputTarget();
            foreach (var item in component.GetWaveArchiveDictionary())
            {
                var waveSoundSetCompiler = context.GetCompiler(output, item.Key);
                // Both compilers are looked up with the same dictionary key, differing only in
                // output target (set versus archive).
                waveSoundSetCompiler.Dependencies.Add(
                    context.GetCompiler(item.Value.GetOutputTarget(), item.Key));
            }
        }
    }
}
