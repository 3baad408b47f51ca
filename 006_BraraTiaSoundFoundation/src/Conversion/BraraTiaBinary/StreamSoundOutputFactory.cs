/*
 * Gives each stream sound its output from the FileManager, builds its file path under the
 * project's external output directory, and registers that path with both the context and the
 * FileManager. The file name is checked first: the sound's name must be non-empty and its encoding
 * must be PCM8, PCM16 or ADPCM.
 */
using System;
using System.IO;

using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Resources;
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    class StreamSoundOutputFactory : ComponentProcessor<SoundArchiveContext, StreamSound>
    {
        private readonly FileManager mFileManager;

        public StreamSoundOutputFactory(FileManager fileManager)
        {
            Ensure.Argument.NotNull(fileManager);

            mFileManager = fileManager;
        }

        protected sealed override void RunInternal(SoundArchiveContext context, StreamSound component)
        {
            IOutput output = mFileManager.GetOutput(component);
            component.SetOutputTarget(output);

            var fileName = GetFileName(component);
            // Path.Combine uses the platform separator, and the Replace makes the result use
            // forward slashes on every platform. For example, "stream" and "Bgm.ext" give
            // "stream/Bgm.ext". Project must already be set on the context.
            var filePath = Path.Combine(context.Project.ExternalFileOutputDirectoryPath, fileName).Replace('\\', '/');

            context.AddExternalFile(component, output, filePath);

            mFileManager.RegisterOutputItem(output, string.Empty, filePath);
        }

        private string GetFileName(StreamSound component)
        {
            Ensure.Argument.StringNotEmpty(mFileManager.BinaryOutputTraits.StreamSoundBinaryFileExtension);

            string fileBaseName = component.Name;

            if (String.IsNullOrEmpty(fileBaseName))
            {
                throw new Exception("internal error : invalid stream sound name.");
            }

            // The encoding does not change the name; this switch only rejects encodings other than
            // these three.
            switch (component.Encoding)
            {
                case WaveEncoding.Pcm8:
                case WaveEncoding.Pcm16:
                case WaveEncoding.Adpcm:
                    break;

                default:
                    throw new Exception("internal error : invalid wave encoding.");
            }

            // Joins the name and the extension with a dot, so "Bgm" becomes "Bgm." followed by the
            // configured extension.
            return fileBaseName + "." + mFileManager.BinaryOutputTraits.StreamSoundBinaryFileExtension;
        }
    }
}
