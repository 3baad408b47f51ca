namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.SoundFoundation.Documents;
    using BraraTia.SoundFoundation.Legacies.FileFormat.NitroFileFormat;

    /// <summary>
    /// Represents an SoundSet document.
    /// </summary>
    public class SoundSetNtrDocument : Document
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the NitroSoundMakerSoundSet  which is the root of the SoundSet document.
        /// </summary>
        /// <value> The NitroSoundMakerSoundSet which is the root of the SoundSet. </value>
        public NitroSoundMakerProject.SndArcFile SoundSet
        {
            get
            {
                return this.soundSet;
            }

            set
            {
                this.soundSet = value;
            }
        }

        /// <summary>
        /// Gets or sets the SoundProject document which is the original document that this document references.
        /// </summary>
        /// <value> The SoundProject document which is the original document that this document references. </value>
        public SoundProjectNtrDocument SoundProjectNtrDocument
        {
            get
            {
                return this.soundProjectNtrDocument;
            }

            set
            {
                this.soundProjectNtrDocument = value;
            }
        }

        #endregion
        #region Document Specific Implementation

        /// <summary>
        /// Gets the document type name.
        /// </summary>
        /// <value> The document type name. </value>
        public override string TypeName
        {
            // The same literal is used by SoundSetNtrDocumentFactory and
            // SoundSetNtrDocumentReader. Keep them identical.
            get { return "Nitro SoundSet LegacyDocument"; }
        }

        #endregion
        #region ICloneable Interface Implementation

        /// <summary>
        /// Return a copy of this instance.
        /// </summary>
        /// <returns> Copy product of this instance. </returns>
        public override object Clone()
        {
            return null;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// This stays null until the reader assigns the loaded sound set.
        /// </summary>
        private NitroSoundMakerProject.SndArcFile soundSet;

        /// <summary>
        /// SoundSetNtrDocumentReader never sets this, so it remains null unless a caller assigns
        /// it.
        /// </summary>
        private SoundProjectNtrDocument soundProjectNtrDocument;
        #endregion
    }
}
