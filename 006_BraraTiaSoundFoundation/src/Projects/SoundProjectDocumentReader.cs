using System.IO;
using System.Xml;
using System.Xml.Serialization;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// Reads a sound project document from its intermediate file, as <see cref="SoundSetDocumentReader"/>
    /// does for sound sets. The project takes the file name as its name.
    /// </summary>
    public class SoundProjectDocumentReader : IDocumentReader
    {
        public SoundProjectDocumentReader()
        {
            this.DocumentVersion = "1.0.0.0";
        }

        public string DocumentTypeName { get; set; }

        public string DocumentVersion { get; set; }

        public string Platform { get; set; }

        /// <summary>
        /// Only file resources holding a project file of this platform are supported. A missing
        /// file throws.
        /// </summary>
        public bool IsSupported(IStreamResource resource)
        {
            // Non-file resources are rejected before anything is opened, because only a file path
            // can be passed to File.Open.
            if (!(resource is FileResource)) { return false; }

            using (FileStream fs = File.Open(resource.Key, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var reader = XmlReader.Create(fs))
            {
                // Only the validation is inside the try. The bare catch turns any exception it
                // throws into an unsupported result, while errors from opening the file still
                // propagate.
                try
                {
                    XmlSoundProjectFile.Validate(reader, this.Platform);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        public void Read(IStreamResource resource, Document document)
        {
            Ensure.Argument.NotNull(resource);
            Ensure.Argument.True(resource is FileResource);
            Ensure.Argument.True(document is SoundProjectDocument);

            XmlSoundProjectFile file;
            using (FileStream fs = File.Open(resource.Key, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // FileShare.Read lets other readers keep the file open. The stream is closed
                // before the translation step.
                file = new XmlSerializer(typeof(XmlSoundProjectFile)).Deserialize(fs) as XmlSoundProjectFile;
            }

            // A file whose body has no SoundProject element gets an empty XmlSoundProject. The
            // project is named from the file name without its extension, so "Game.xml" becomes
            // "Game".
            var translator = new SoundProjectXmlTranslator();
            // The base path is the directory of the absolute file path. With the working directory
            // C:\w and the key "proj\a.xml", it is C:\w\proj.
            translator.PathResolver.BasePath = Path.GetDirectoryName(Path.GetFullPath(resource.Key));
            (document as SoundProjectDocument).Project =
                translator.Run(file.Body.SoundProject ?? new XmlSoundProject(), Path.GetFileNameWithoutExtension(resource.Key));
        }
    }

    /// <summary>
    /// Writes a sound project document to its intermediate file. Sound set paths are written
    /// relative to the project file.
    /// </summary>
    public class SoundProjectDocumentWriter : IDocumentWriter
    {
        public SoundProjectDocumentWriter()
        {
            this.DocumentVersion = "1.0.0.0";
        }

        public string DocumentTypeName { get; set; }

        public string DocumentVersion { get; set; }

        public string Platform { get; set; }

        public string ProductName { get; set; }

        public string ProductVersion { get; set; }

        public void Write(IStreamResource resource, Document document)
        {
            // A null resource fails this check as well, because null is never a FileResource.
            Ensure.Argument.True(resource is FileResource);
            Ensure.Argument.True(document is SoundProjectDocument);

            var root = new XmlSoundProjectFile
            {
                Version = this.DocumentVersion,
                Platform = this.Platform,
                Header = new XmlCommonFileHeader() { Title = (document as SoundProjectDocument).Project.Name },
            };
            var translator = new SoundProjectXmlTranslator();
            // The base path must be the target file's directory so that sound set paths are
            // written relative to that file.
            translator.PathResolver.BasePath = Path.GetDirectoryName(Path.GetFullPath(resource.Key));
            root.Body.SoundProject = translator.Run((document as SoundProjectDocument).Project);

            // FileMode.Create overwrites an existing file, and FileShare.None blocks other access
            // while it is written. The translation runs before this point.
            using (Stream output = File.Open(resource.Key, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                new XmlSerializer(typeof(XmlSoundProjectFile)).Serialize(output, root);
            }
        }
    }
}
