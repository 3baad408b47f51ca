/*
 * For a wave sound set, registers one WaveSoundCompiler per wave archive entry. Each compiler is
 * keyed by the archive ID under the set's target and writes to the output item that has the same
 * ID. For example, two archive entries yield two compilers, one under each entry's key.
 */
using System;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    class WaveSoundCompilerFactory : ComponentProcessor<SoundArchiveContext, WaveSoundSet>
    {
        protected sealed override void RunInternal(SoundArchiveContext context, WaveSoundSet component)
        {
            var target = component.GetOutputTarget();

            foreach (var item in component.GetWaveArchiveDictionary())
            {
                var key = item.Key;
                var output = this.GetOutputItem(component, key);

                // Each item key must also exist in the target's ItemDictionary, because
                // GetOutputItem reads it by indexer.
                context.AddCompiler(target, key, CreateCompiler(component, item.Value, output));
            }
        }

        private WaveSoundCompiler CreateCompiler(WaveSoundSet component, WaveArchive waveArchive, IOutputItem output)
        {
            return new WaveSoundCompiler(component, waveArchive, output);
        }

        private IOutputItem GetOutputItem(WaveSoundSet component, String key)
        {
            return component.GetOutputTarget().ItemDictionary[key];
        }
    }
}
