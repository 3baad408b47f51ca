/*
 * Declares the XML shapes of the intermediate sound format. Interfaces expose parameter lists and
 * child item lists, and the bank and wave sound set classes use XmlArray and XmlArrayItem
 * attributes to map element names to concrete classes in both directions. A helper converts the
 * note-off enum to and from text, and one string parameter pins its own name. A second namespace
 * adds an enum converter and a cloneable list column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>パラメータの一覧を持つ XML オブジェクトです。</summary>
    public interface IXmlParameterProvider
    {
        /// <summary>
        /// Lets callers read or replace the parameters of any implementing class without knowing
        /// it; XmlWaveSoundSet is the implementer here.
        /// </summary>
        List<XmlParameter> Parameters { get; set; }
    }

    /// <summary>子アイテムの一覧を持つ XML オブジェクトです。</summary>
    public interface IXmlComponentParent
    {
        /// <summary>
        /// Shared by XmlBank and XmlWaveSoundSet, so code can walk children the same way in either.
        /// </summary>
        List<XmlComponent> Items { get; set; }
    }

    [Serializable]
    public sealed class XmlBankFileBody
    {
        [XmlElement("Bank")]
        public XmlBank Bank { get; set; }
    }

    [Serializable]
    [XmlRoot("Bank", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlBank : XmlComponent, IXmlComponentParent
    {
        /// <summary>
        /// Under "Items", each "Instrument" element is read as an XmlInstrument.
        /// </summary>
        [XmlArray("Items"), XmlArrayItem("Instrument", typeof(XmlInstrument))]
        public List<XmlComponent> Items { get; set; }
    }

    /// <summary>ノートオフの扱いです。</summary>
    public enum XmlInstrumentNoteOffMode { Release, Ignore }

    public static class XmlInstrumentNoteOffModeEx
    {
        /// <summary>
        /// Gives the member name, e.g. Ignore becomes "Ignore".
        /// </summary>
        public static string ToText(XmlInstrumentNoteOffMode value) { return value.ToString(); }

        public static XmlInstrumentNoteOffMode Parse(string text)
        {
            // Enum.Parse here is case-sensitive, so "release" throws ArgumentException. A numeric
            // string is also accepted, e.g. "1" gives Ignore.
            return (XmlInstrumentNoteOffMode)Enum.Parse(typeof(XmlInstrumentNoteOffMode), text);
        }
    }

    [Serializable]
    [XmlRoot("InstrumentNamePrefix", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlInstrumentNamePrefixParam : XmlStringParam
    {
        /// <summary>
        /// Returning false keeps the name out of the written XML; the element name already marks
        /// the parameter.
        /// </summary>
        [XmlIgnore]
        public override bool NameSpecified { get { return false; } }

        /// <summary>
        /// Ignores the name it is given and always yields "InstrumentNamePrefix".
        /// </summary>
        protected override string ValidateName(string name) { return "InstrumentNamePrefix"; }
    }

    [Serializable]
    [XmlRoot("WaveSoundSet", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public class XmlWaveSoundSet : XmlComponent, IXmlParameterProvider, IXmlComponentParent
    {
        /// <summary>
        /// When reading, the element name picks the class, e.g. a "Comment" element becomes an
        /// XmlCommentParam. When writing, the item's runtime class picks the element name.
        /// </summary>
        [XmlArray("Parameters"),
        XmlArrayItem("WaveArchiveReference", typeof(XmlWaveArchiveReferenceParam)),
        XmlArrayItem("ItemReference", typeof(XmlItemReferenceParam)),
        XmlArrayItem("Comment", typeof(XmlCommentParam)),
        XmlArrayItem("IsEnabled", typeof(XmlIsEnabledParam)),
        XmlArrayItem("ColorIndex", typeof(XmlColorIndexParam)),
        XmlArrayItem("Bool", typeof(XmlBoolParam)),
        XmlArrayItem("Float", typeof(XmlFloatParam)),
        XmlArrayItem("Int", typeof(XmlIntParam)),
        XmlArrayItem("String", typeof(XmlStringParam)),
        XmlArrayItem("Uint", typeof(XmlUintParam)),
        XmlArrayItem("Ulong", typeof(XmlUlongParam)),
        XmlArrayItem("Xml", typeof(XmlXmlParam))]
        public List<XmlParameter> Parameters { get; set; }

        [XmlArray("Items"), XmlArrayItem("WaveSound", typeof(XmlWaveSound))]
        public List<XmlComponent> Items { get; set; }
    }
}

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>列挙値をメンバ名のテキストと相互に変換します。</summary>
    public class GenericEnumConverter<TEnum> : EnumConverter where TEnum : struct
    {
        /// <summary>
        /// Hands TEnum to EnumConverter, which does the conversion to and from member names.
        /// </summary>
        public GenericEnumConverter() : base(typeof(TEnum)) { }
    }

    /// <summary>リストに出力する列です。</summary>
    public class ListColumnOutput : ICloneable
    {
        public string Name { get; set; }

        public bool IsOutput { get; set; }

        public ListColumnOutput Clone()
        {
            // Both properties are copied. The string is shared, which is harmless because strings
            // cannot change.
            return new ListColumnOutput() { Name = this.Name, IsOutput = this.IsOutput };
        }

        /// <summary>
        /// Routes the untyped ICloneable call to the typed Clone, so both give the same copy.
        /// </summary>
        object ICloneable.Clone() { return this.Clone(); }
    }
}
