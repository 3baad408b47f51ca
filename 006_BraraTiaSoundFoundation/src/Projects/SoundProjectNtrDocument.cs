namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.SoundFoundation.Documents;
    using BraraTia.SoundFoundation.Legacies.FileFormat.NitroFileFormat;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents an SoundProject document.
    /// </summary>
    public class SoundProjectNtrDocument : Document
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the NitroSoundMakerProject  which is the root of the SoundProject document.
        /// </summary>
        /// <value> The NitroSoundMakerProject which is the root of the SoundProject. </value>
        public NitroSoundMakerProject Project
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

        /// <summary>
        /// Gets or sets the document list of SoundSet document.
        /// </summary>
        /// <value> The SoundSet document Set. </value>
        public List<SoundSetNtrDocument> SoundSetNtrDocuments
        {
            get
            {
                return this.soundSetNtrDocuments;
            }

            set
            {
                this.soundSetNtrDocuments = value;
            }
        }

        #endregion
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the SoundProjectNtrDocument class.
        /// </summary>
        public SoundProjectNtrDocument()
        {
            // The list starts empty rather than null, so sound set documents can be added without
            // a null check. The setter still accepts null.
            this.SoundSetNtrDocuments = new List<SoundSetNtrDocument>();
        }

        #endregion

        #region IDocument Specific Implementation

        /// <summary>
        /// Gets the document type name.
        /// </summary>
        /// <value> The document type name. </value>
        public override string TypeName
        {
            // The same literal is used by the factory, the reader and the converter input name for
            // this format. Keep them identical if it changes.
            get { return "Nitro SoundProject LegacyDocument"; }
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
        /// This stays null until a reader assigns the loaded project.
        /// </summary>
        private NitroSoundMakerProject project;

        private List<SoundSetNtrDocument> soundSetNtrDocuments;

        #endregion
    }
}
