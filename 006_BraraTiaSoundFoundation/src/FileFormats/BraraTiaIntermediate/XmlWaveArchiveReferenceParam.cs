/*
 * Two parameters: a single wave archive reference, identified by the inherited Target attribute
 * and a fixed name, and a parameter holding a list of such references.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using BraraTia.Supplement;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("WaveArchiveReference", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlWaveArchiveReferenceParam : XmlItemReferenceParam
    {
        [XmlIgnore]
        public override bool NameSpecified
        {
            get
            {
                return false;
            }
        }



        protected override string ValidateName(string name)
        {
            return "WaveArchiveReference";
        }
    }



    [Serializable]
    [XmlRoot("WaveArchiveReferences", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlWaveArchiveReferencesParam : XmlParameter
    {
        /// <summary>
        /// XmlElement rather than XmlArray writes each WaveArchiveReference element directly inside
        /// this parameter's element, without a wrapper. The getter returns null when XmlValue holds
        /// anything other than this list type.
        /// </summary>
        [XmlElement(ElementName = "WaveArchiveReference", Type = typeof(XmlWaveArchiveReferenceParam))]
        public List<XmlWaveArchiveReferenceParam> Value
        {
            get
            {
                return XmlValue as List<XmlWaveArchiveReferenceParam>;
            }

            set
            {
                XmlValue = value;
            }
        }



        [XmlIgnore]
        public override bool NameSpecified
        {
            get
            {
                return false;
            }
        }



        protected override string ValidateName(string name)
        {
            return "WaveArchiveReferences";
        }

        /// <summary>
        /// Rejects any value that is not a List&lt;XmlWaveArchiveReferenceParam&gt;, null included,
        /// which keeps XmlValue consistent with the cast in the Value getter.
        /// </summary>
        protected override object ValidateXmlValue(object value)
        {
            Ensure.Argument.True(value is List<XmlWaveArchiveReferenceParam>);

            return value;
        }
    }
}
