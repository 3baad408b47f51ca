namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    using System;
    using System.Xml.Serialization;
    using BraraTia.SoundFoundation.Core;

    /// <summary>Represents a base class of parameters for <see cref="XmlSerializer"/>.</summary>
    [Serializable]
    [XmlRoot("Parameter", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public abstract class XmlParameter
    {
        private string name;
        private object xmlValue;

        /// <summary>Initializes a new instance of the <see cref="XmlParameter"/> class.</summary>
        protected XmlParameter()
        {
            // A virtual call from the constructor runs a derived ValidateName before the derived
            // constructor body. Overrides must therefore not rely on state set there, and must
            // accept an empty name.
            this.name = this.ValidateName(string.Empty);
        }

        #region Data members (to serialize as a XML)

        /// <summary>Gets or sets the name.</summary>
        [XmlAttribute("Name")]
        public string Name
        {
            get { return this.name; }
            // If ValidateName throws, the old name is kept.
            set { this.name = this.ValidateName(value); }
        }

        /// <summary>Gets whether the <see cref="Name"/> is specified.</summary>
        [XmlIgnore]
        public virtual bool NameSpecified
        {
            // Always true, so Name is always written. Derived classes can override this to omit
            // it.
            get { return true; }
        }

        /// <summary>Gets or sets the xml value.</summary>
        [XmlIgnore]
        public object XmlValue
        {
            get { return this.xmlValue; }
            // Not serialized here. Every assignment goes through ValidateXmlValue, and a throw
            // there leaves the previous value in place.
            set { this.xmlValue = this.ValidateXmlValue(value); }
        }

        #endregion

        /// <summary>
        /// Ensures <paramref name="name"/> is valid.<br/>
        /// On exception, the new value have been intend not to assign.
        /// Please check the exception and fix the value, if it occur.
        /// </summary>
        /// <param name="name">The name.</param>
        ///
        /// <returns>
        /// <paramref name="name"/> if it is valid.
        /// </returns>
        protected virtual string ValidateName(string name)
        {
            // Accepts any name, including null. Derived classes narrow this.
            return name;
        }

        /// <summary>
        /// Ensures <paramref name="value"/> is valid.<br/>
        /// On exception, the new value have been intend not to assign.
        /// Please check the exception and fix the value, if it occur.
        /// </summary>
        /// <param name="value">The xml value.</param>
        ///
        /// <returns>
        /// <paramref name="value"/> if it is valid.
        /// </returns>
        protected virtual object ValidateXmlValue(object value)
        {
            // Accepts any value, including null. Derived classes narrow this.
            return value;
        }
    }
}
