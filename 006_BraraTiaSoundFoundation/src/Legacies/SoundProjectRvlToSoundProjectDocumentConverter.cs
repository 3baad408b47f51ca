/*
 * Turns a loaded legacy sound maker project into a project document in the current format. The
 * output resource is the input key with the project extension, and the project takes the input
 * file's name. Each listed sound set becomes a binding to its converted sound set file, resolved
 * against the project's folder.
 */
using System.IO;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Legacies.FileFormat.Nw4rFileFormat;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// Converts a legacy XML project document into the current project document, as
    /// SoundProjectNtrToSoundProjectDocumentConverter does for the other legacy format: the project
    /// is named after its file and each sound set becomes an entry for its converted file.
    /// </summary>
    public class SoundProjectRvlToSoundProjectDocumentConverter : IDocumentConverter
    {
        private readonly SoundIntermediateOutputTraits intermediateOutputTraits;

        public SoundProjectRvlToSoundProjectDocumentConverter(SoundIntermediateOutputTraits intermediateOutputTraits)
        {
            Ensure.Argument.NotNull(intermediateOutputTraits);
            this.intermediateOutputTraits = intermediateOutputTraits;
        }

        public string InputDocumentTypeName { get { return "NW4R SoundProject LegacyDocument"; } }

        public string OutputDocumentTypeName { get { return this.intermediateOutputTraits.SoundProjectDocumentTypeName; } }

        /// <summary>
        /// Both documents must be of the expected concrete types, or the casts throw. The input
        /// project's FilePath must be set, since every sound set path is resolved against its
        /// folder.
        /// </summary>
        public void Convert(Document inputDocument, Document outputDocument)
        {
            Nw4rSoundMakerProject input = ((SoundProjectRvlDocument)inputDocument).Project;
            string dirPath = Path.GetDirectoryName(input.FilePath);

            outputDocument.Resource = new FileResource(Path.ChangeExtension(inputDocument.Resource.Key, this.intermediateOutputTraits.SoundProjectFileExtension));

            SoundProject project = new SoundProject() { Name = Path.GetFileNameWithoutExtension(input.FilePath) };
            foreach (Nw4rSoundMakerProject.SoundSet soundSet in input.SoundSets)
            {
                // Example: a project at /p/game.x and a sound set sets/se.y give /p/sets/se with
                // the sound set extension, and the binding is named se.
                string filePath = Path.GetFullPath(Path.Combine(dirPath, Path.ChangeExtension(soundSet.FilePath, this.intermediateOutputTraits.SoundSetFileExtension)));
                project.Bindings.Add(new ComponentEntry(filePath, project) { Name = Path.GetFileNameWithoutExtension(soundSet.FilePath) });
            }

            ((SoundProjectDocument)outputDocument).Project = project;
        }
    }
}
