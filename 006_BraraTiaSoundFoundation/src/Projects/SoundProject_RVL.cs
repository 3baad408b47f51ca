/*
 * Lets a legacy sound project file be opened as a document: the factory creates an empty document,
 * and the reader loads the project file at the resource's path into a project object stored on
 * that document. All three types report the same type name string, which is what ties the reader
 * and factory to this document type. IsSupported performs a full load of the file and treats any
 * exception from it as "not supported".
 */
namespace BraraTia.SoundFoundation.Projects
{
    using Core;
    using Core.Resources;
    using Documents;
    using Legacies;
    using Legacies.FileFormat;
    using ToolDevelopmentKit;
    using Resources;
    using FileResource = BraraTia.SoundFoundation.Core.Resources.FileResource;

    public class SoundProjectRvlDocumentReader : IDocumentReader
    {
        public string DocumentTypeName
        {
            get
            {
                return "NW4R SoundProject LegacyDocument";
            }
        }

        /// <summary>
        /// The whole file is parsed just to answer this, and parsed again by Read; a null or
        /// non-file resource also ends up as false because the argument checks throw inside the
        /// try.
        /// </summary>
        public bool IsSupported(IStreamResource resource)
        {
            try
            {
                Legacies.FileFormat.Nw4rFileFormat.Nw4rSoundMakerProject project = this.LoadProjectFile(resource);
                // LoadProjectFile returns a newly constructed object, so reaching this line means
                // the load succeeded and the result is true.
                return (project != null);
            }
            catch
            {
                // 何かしらの例外が発生したら、サポートされていないドキュメント。
            }

            return false;
        }

        public void Read(IStreamResource resource, Document document)
        {
            Ensure.Argument.NotNull(resource);
            Ensure.Argument.True(resource is FileResource);
            Ensure.Argument.True(document is SoundProjectRvlDocument);

            SoundProjectRvlDocument nw4RSoundProjectDocument =
                document as SoundProjectRvlDocument;

            // Unlike IsSupported, exceptions from loading propagate to the caller here, and an
            // existing Project is replaced only after a successful load.
            nw4RSoundProjectDocument.Project = this.LoadProjectFile(resource);
        }

        /// <summary>
        /// Creates a fresh project object for every call and fills it from the path held in the
        /// resource's Key.
        /// </summary>
        private Legacies.FileFormat.Nw4rFileFormat.Nw4rSoundMakerProject LoadProjectFile(IStreamResource resource)
        {
            Ensure.Argument.NotNull(resource);
            Ensure.Argument.True(resource is FileResource);

            Legacies.FileFormat.Nw4rFileFormat.Nw4rSoundMakerProject file = new Legacies.FileFormat.Nw4rFileFormat.Nw4rSoundMakerProject();
            file.Load(resource.Key);

            return file;
        }
    }

    public class SoundProjectRvlDocument : Document
    {
        /// <summary>
        /// Null until a reader assigns the loaded project.
        /// </summary>
        private Legacies.FileFormat.Nw4rFileFormat.Nw4rSoundMakerProject project;

        public Legacies.FileFormat.Nw4rFileFormat.Nw4rSoundMakerProject Project
        {
            get
            {
                return this.project;
            }
            set
            {
                this.project = value;
            }
        }

        public override string TypeName
        {
            get
            {
                return "NW4R SoundProject LegacyDocument";
            }
        }

        public override object Clone()
        {
            return null;
        }
    }

    public class SoundProjectRvlDocumentFactory : IDocumentFactory
    {
        public string TypeName
        {
            get { return "NW4R SoundProject LegacyDocument"; }
        }

        /// <summary>
        /// Virtual so a derived factory can return a derived document type.
        /// </summary>
        public virtual Document CreateDocument()
        {
            return new SoundProjectRvlDocument();
        }
    }
}
