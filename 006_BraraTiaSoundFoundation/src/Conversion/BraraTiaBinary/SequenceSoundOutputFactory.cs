/*
 * Assigns each sequence sound its output target and registers cache items for the files it
 * produces. RunInternal gets the output from the file manager, sets it on the component and adds
 * it to the archive context. An SMF sequence also gets an intermediate text file under the key
 * ".Intermediate". Every sequence gets its binary under the empty key. An item already in the
 * output's dictionary is kept as it is, so a repeated run does not register it again.
 */
using System;
using System.IO;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class SequenceSoundOutputFactory
        : ComponentProcessor<SoundArchiveContext, SequenceSound>
    {
        private FileManager m_FileManager;

        public SequenceSoundOutputFactory(FileManager fileManager)
        {
            ToolDevelopmentKit.Ensure.Argument.NotNull(fileManager);

            m_FileManager = fileManager;
        }

        protected sealed override void RunInternal(SoundArchiveContext context, SequenceSound component)
        {
            var output  = m_FileManager.GetOutput(component);
            component.SetOutputTarget(output);
            context.AddFile(component, output);

            if (component.FileType == SequenceSoundFileType.Smf)
            {
                if (!output.ItemDictionary.ContainsKey(".Intermediate"))
                {
                    // The text path keeps the directory part of FilePath and swaps only the
                    // extension.
                    var path = GetSequenceSoundTextFilePath(component, m_FileManager.IntermeidateOutputTraits.TextSequenceSoundFileExtension);
                    m_FileManager.RegisterCacheItem(output, ".Intermediate", path);
                }
            }

            if (!output.ItemDictionary.ContainsKey(string.Empty))
            {
                var path = GetSequenceSoundBinaryFilePath(component, m_FileManager.BinaryOutputTraits.SequenceSoundBinaryFileExtension);
                m_FileManager.RegisterCacheItem(output, string.Empty, path);
            }
        }

        private string GetSequenceSoundTextFilePath(SequenceSound component, string extension)
        {
            // Only SMF sequences have a text intermediate, so any other file type gets an empty
            // path.
            if (component.FileType != SequenceSoundFileType.Smf)
                return string.Empty;

            return Path.ChangeExtension(component.FilePath, extension);
        }

        private string GetSequenceSoundBinaryFilePath(SequenceSound component, string extension)
        {
            // Unlike the text path, the binary path is a bare file name with no directory. For
            // example, FilePath "seq/bgm01.smf" with extension "ext" gives "bgm01.ext".
            var name = Path.GetFileNameWithoutExtension(component.FilePath);
            // A path with no file-name part, such as an empty path or one ending in a separator,
            // is treated as an internal error.
            if (name.Length == 0)
                throw new Exception("internal error : invalid file path.");

            return name + "." + extension;
        }
    }
}
