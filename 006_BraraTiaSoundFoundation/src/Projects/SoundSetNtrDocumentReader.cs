namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.SoundFoundation.Documents;
    using BraraTia.SoundFoundation.Legacies.FileFormat.NitroFileFormat;
    using BraraTia.ToolDevelopmentKit;
    using System.IO;

    /// <summary>
    /// Represents a SoundSet document reader.
    /// </summary>
    public class SoundSetNtrDocumentReader : IDocumentReader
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
                return "Nitro SoundSet LegacyDocument";
            }
        }

        /// <summary>
        /// Determines whether the specified resource is supported by this reader.
        /// </summary>
        /// <param name="resource"> Stream resource to check. </param>
        /// <returns> Is specified resource supported? </returns>
        public bool IsSupported(Core.Resources.IStreamResource resource)
        {
            try
            {
                // Support is decided by extension alone and the file is not opened. The comparison
                // is case-sensitive, so ".SARC" is rejected. A null resource gives false.
                return Path.GetExtension(resource.Key) == ".sarc";
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Read the SoundSet data from the specified resource and storeds it in the specified document.
        /// </summary>
        /// <param name="resource"> Resource where the document is stored. </param>
        /// <param name="document"> Document where the document is loaded. </param>
        public void Read(Core.Resources.IStreamResource resource, Document document)
        {
            Ensure.Argument.NotNull(resource);
            Ensure.Argument.True(resource is Core.Resources.FileResource);
            Ensure.Argument.True(document is SoundSetNtrDocument);

            SoundSetNtrDocument soundSetNtrDocument = document as SoundSetNtrDocument;

            // Unlike IsSupported, this lets load exceptions reach the caller. The
            // SoundProjectNtrDocument link is left unset.
            soundSetNtrDocument.SoundSet = this.TryOpenNtrSoundSet(resource);
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Try open the Nitro SoundSet.
        /// </summary>
        /// <param name="resource"> SoundSet document to open. . </param>
        /// <returns> NitroSoundMakerSoundSet document. </returns>
        private NitroSoundMakerProject.SndArcFile TryOpenNtrSoundSet(Core.Resources.IStreamResource resource)
        {
            Ensure.Argument.NotNull(resource);
            Ensure.Argument.True(resource is Core.Resources.FileResource);

            // A new collection is created on every read and passed to the SndArcFile constructor,
            // so no collection is shared between documents.
            NitroSoundMakerProject.SndArcFileCollection sndArcFileCollection = new NitroSoundMakerProject.SndArcFileCollection();
            NitroSoundMakerProject.SndArcFile sndArcFile = new NitroSoundMakerProject.SndArcFile(sndArcFileCollection);

            // Loading uses the resource key, while the stored path comes from
            // FileResource.FilePath below.
            sndArcFile.Load(resource.Key);

            // プロジェクトのオープンに成功した場合、ファイルパスを更新します。
            sndArcFile.FilePath = (resource as Core.Resources.FileResource).FilePath;

            return sndArcFile;
        }
        #endregion
    }
}
