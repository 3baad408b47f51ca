namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.SoundFoundation.Documents;

    /// <summary>
    /// Represents a SoundSet document factory.
    /// </summary>
    public class SoundSetNtrDocumentFactory : IDocumentFactory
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
                // Must match the TypeName of SoundSetNtrDocument.
                return "Nitro SoundSet LegacyDocument";
            }
        }

        /// <summary>
        /// Create the document.
        /// </summary>
        /// <returns> Created document. </returns>
        public virtual Document CreateDocument()
        {
            // Returns an empty document whose SoundSet stays null until it is read.
            return new SoundSetNtrDocument();
        }

        #endregion
        #endregion
    }
}
