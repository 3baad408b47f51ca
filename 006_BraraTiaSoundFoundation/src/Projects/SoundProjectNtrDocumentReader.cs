namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.SoundFoundation.Documents;
    using BraraTia.SoundFoundation.Legacies.FileFormat.NitroFileFormat;
    using BraraTia.ToolDevelopmentKit;

    /// <summary>
    /// Represents a SoundProject document reader.
    /// </summary>
    public class SoundProjectNtrDocumentReader : IDocumentReader
    {
        #region Public Methods

        /// <summary>
        /// Gets the name of the document type supported by this reader.
        /// </summary>
        /// <value> Name of document type to which this reader can be applied. </value>
        public string DocumentTypeName
        {
            get
            {
                return "Nitro SoundProject LegacyDocument";
            }
        }

        /// <summary>
        /// Determines whether the specified resource is supported by this reader.
        /// </summary>
        /// <param name="resource"> Stream resource to check. </param>
        /// <returns> Is specified resource supported? </returns>
        public bool IsSupported(Core.Resources.IStreamResource resource)
        {
            // Probing loads the whole project, so a file is recognized only if the loader accepts
            // it. Any exception, including a failed check for a non-file resource, counts as
            // unsupported.
            try
            {
                NitroSoundMakerProject project = this.TryOpenNtrSoundProject(resource);

                return (project != null);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Read the SoundProject data from the specified resource and storeds it in the specified document.
        /// </summary>
        /// <param name="resource"> Resource where the document is stored. </param>
        /// <param name="document"> Document where the document is loaded. </param>
        public void Read(Core.Resources.IStreamResource resource, Document document)
        {
            Ensure.Argument.NotNull(resource);
            // Only file resources are accepted, because the key is loaded as a file path.
            Ensure.Argument.True(resource is Core.Resources.FileResource);
            Ensure.Argument.True(document is SoundProjectNtrDocument);

            SoundProjectNtrDocument soundProjectNtrDocument = document as SoundProjectNtrDocument;

            // Unlike IsSupported, this lets load exceptions reach the caller. SoundSetNtrDocuments
            // is not filled here.
            soundProjectNtrDocument.Project = this.TryOpenNtrSoundProject(resource);
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Try open the Nitro SoundProject.
        /// </summary>
        /// <param name="resource"> SoundProject document to open. . </param>
        /// <returns> NitroSoundMakerProject document. </returns>
        private NitroSoundMakerProject TryOpenNtrSoundProject(Core.Resources.IStreamResource resource)
        {
            Ensure.Argument.NotNull(resource);
            Ensure.Argument.True(resource is Core.Resources.FileResource);

            NitroSoundMakerProject project = new NitroSoundMakerProject();

            // The key is used as the path. The converter later takes the project name and base
            // directory from FilePath, which is set below from the same key.
            project.Load(resource.Key);

            // プロジェクトのオープンに成功した場合、ファイルパスを更新します。
            project.FilePath = resource.Key;

            return project;
        }
        #endregion
    }
}
