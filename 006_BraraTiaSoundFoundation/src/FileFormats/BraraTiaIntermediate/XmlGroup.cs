/*
 * Group component whose XML holds a Parameters list of typed values and an Items list of members.
 * Its Items list accepts only GroupItem children.
 */
namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlRootAttribute("Group", Namespace="BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable=false)]
    public class XmlGroup : XmlComponent, IXmlParameterProvider, IXmlComponentParent
    {
        /// <summary>
        /// Each element name is bound to one parameter class. On reading, the element name picks
        /// the class. On writing, each entry's runtime type picks the name, so an entry whose class
        /// is not listed here cannot be serialized.
        /// </summary>
        [global::System.Xml.Serialization.XmlArray("Parameters")]
        [global::System.Xml.Serialization.XmlArrayItem("ItemReference", typeof(XmlItemReferenceParam))]
        [global::System.Xml.Serialization.XmlArrayItem("GroupOutputType", typeof(XmlGroupOutputTypeParam))]
        [global::System.Xml.Serialization.XmlArrayItem("String", typeof(XmlStringParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Comment", typeof(XmlCommentParam))]
        [global::System.Xml.Serialization.XmlArrayItem("IsEnabled", typeof(XmlIsEnabledParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Bool", typeof(XmlBoolParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Float", typeof(XmlFloatParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Int", typeof(XmlIntParam))]
        [global::System.Xml.Serialization.XmlArrayItem("ColorIndex", typeof(XmlColorIndexParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Uint", typeof(XmlUintParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Ulong", typeof(XmlUlongParam))]
        [global::System.Xml.Serialization.XmlArrayItem("Xml", typeof(XmlXmlParam))]
        public System.Collections.Generic.List<XmlParameter> Parameters { get; set; }

        /// <summary>
        /// The list is typed as XmlComponent, but only XmlGroupItem has an element mapping here, so
        /// any other component type in it fails serialization.
        /// </summary>
        [global::System.Xml.Serialization.XmlArray("Items")]
        [global::System.Xml.Serialization.XmlArrayItem("GroupItem", typeof(XmlGroupItem))]
        public System.Collections.Generic.List<XmlComponent> Items { get; set; }
    }
}
