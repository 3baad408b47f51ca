/*
 * Sets the output target for a wave sound or velocity region. It then registers the component's
 * binary wave file as a cache item under the empty key, unless the output already has one. The
 * file name is built from three parts: the component's FilePath parameter without its directory or
 * extension, a tag chosen by its WaveEncoding parameter, and the binary wave extension from the
 * file manager's traits.
 */
using System;
using System.IO;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class WaveOutputFactory<TContext, TComponent>
        : ComponentProcessor<TContext, TComponent>
        where TContext : ComponentContext
        where TComponent : Component
    {
        private FileManager m_FileManager;

        public WaveOutputFactory(FileManager fileManager)
        {
            ToolDevelopmentKit.Ensure.Argument.NotNull(fileManager);

            m_FileManager = fileManager;
        }

        protected sealed override void RunInternal(TContext context, TComponent component)
        {
            // The generic constraint allows any Component, so this check narrows it at run time to
            // the two types this factory is registered for.
            ToolDevelopmentKit.Ensure.Argument.True(component is WaveSound || component is VelocityRegion);

            var output = m_FileManager.GetOutput(component);
            component.SetOutputTarget(output);
            var trait = m_FileManager.BinaryOutputTraits;

            // An item already present is kept, so only the first run registers the path.
            if (!output.ItemDictionary.ContainsKey(string.Empty))
            {
                var path = GetWaveBinaryFilePath(component, trait.WaveBinaryFileExtension);
                m_FileManager.RegisterCacheItem(output, string.Empty, path);
            }
        }

        private string GetWaveBinaryFilePath(TComponent component, string extension)
        {
            string result = Path.GetFileNameWithoutExtension(_GetFilePath(component));
            if (result.Length == 0)
                throw new Exception("internal error : invalid file path.");

            // For example, FilePath "sounds/hit.wav" with Pcm16 and extension "ext" gives
            // "hit.pcm16.ext". Adpcm maps to the "dspadpcm" tag.
            switch (_GetWaveEncoding(component))
            {
                case WaveEncoding.Pcm8  : return result + ".pcm8."   + extension;
                case WaveEncoding.Pcm16 : return result + ".pcm16."  + extension;
                case WaveEncoding.Adpcm : return result + ".dspadpcm." + extension;
                case WaveEncoding.ImaAdpcm : return result + ".imaadpcm." + extension;
            }

            // Reached only for an encoding other than Pcm8, Pcm16, Adpcm or ImaAdpcm.
            throw new Exception("internal error : invalid wave encoding.");
        }

        private string _GetFilePath(TComponent component)
        {
            return component.Parameters["FilePath"].Value as string;
        }

        private WaveEncoding _GetWaveEncoding(TComponent component)
        {
            // The parameter value is unboxed directly, so it must already hold a WaveEncoding.
            return (WaveEncoding)component.Parameters["WaveEncoding"].Value;
        }
    }
}
