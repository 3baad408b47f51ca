namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.SoundFoundation.Documents;

    /// <summary>
    /// Represents a SoundProject document factory.
    /// </summary>
    public class SoundProjectNtrDocumentFactory : IDocumentFactory
    {
        #region IDocumentFactory Members

        #region Public Methods

        /// <summary>
        /// Gets the document type name.
        /// </summary>
        /// <value> The document type name. </value>
        public string TypeName
        {
            get
            {
                // Must match the TypeName of SoundProjectNtrDocument.
                return "Nitro SoundProject LegacyDocument";
            }
        }

        /// <summary>
        /// Create the document.
        /// </summary>
        /// <returns> Created document. </returns>
        public virtual Document CreateDocument()
        {
            // Returns an empty document whose Project stays null until it is read.
            return new SoundProjectNtrDocument();
        }

        #endregion
        #endregion
    }
}
