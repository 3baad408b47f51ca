/*
 * Generic base for the tool's XML files. It carries Version and Platform attributes, a Head
 * element and a Body of type TBody, and offers a static check that walks an XmlReader without
 * deserializing it. Subclasses supply the body type and call Validate with their own element
 * names. Validate returns nothing and throws NotSupportedException at the first mismatch.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using BraraTia.ToolDevelopmentKit;



namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    [Serializable]
    [XmlRoot("BraraTiaFile", Namespace = "BraraTia.SoundFoundation.FileFormats.BraraTia", IsNullable = false)]
    public abstract class XmlCommonFileRoot<TBody>
        where TBody : new()
    {
        private const string VersionAttribute = "Version";
        private const string PlatformAttribute = "Platform";
        private const string HeadAttribute = "Head";
        private const string BodyAttribute = "Body";



        /// <summary>
        /// The new() constraint on TBody lets every root start with an empty body, while Header
        /// stays null until it is assigned.
        /// </summary>
        protected XmlCommonFileRoot()
        {
            Body = new TBody();
        }



        [XmlAttribute(VersionAttribute)]
        public string Version { get; set; }

        [XmlAttribute(PlatformAttribute)]
        public string Platform { get; set; }

        [XmlElement(HeadAttribute)]
        public XmlCommonFileHeader Header { get; set; }

        [XmlElement(BodyAttribute)]
        public TBody Body { get; set; }
        
        
  public static void Validate(XmlReader reader, string rootElementName, string platform, string rootComponentElementName)
  {
   Ensure.Argument.NotNull(reader);
   Ensure.Argument.StringNotEmpty(rootElementName);
   Ensure.Argument.NotNull(platform);
   Ensure.Argument.StringNotEmpty(rootComponentElementName);

   // Skips the declaration, comments and whitespace up to the first element; input that ends
   // before any element is rejected.
   while (reader.NodeType != XmlNodeType.Element)
   {
    if (!reader.Read())
    {
     throw new NotSupportedException();
    }
   }

   XmlReader subReader = reader.ReadSubtree();
   subReader.Read();

   if (subReader.LocalName != rootElementName)
   {
    throw new NotSupportedException();
   }

   // An empty platform skips this check. Otherwise a missing Platform attribute gives null and
   // fails the comparison, so platform "X" against a root with no attribute throws.
   if (platform.Length > 0)
   {
    var rootPlatform = subReader.GetAttribute(PlatformAttribute);
    if (rootPlatform != platform)
    {
     throw new NotSupportedException();
    }
   }

   // Head must be a descendant of the root and Body a later sibling of it, so a file with Body
   // before Head fails here.
   if (!subReader.ReadToDescendant(HeadAttribute))
   {
    throw new NotSupportedException();
   }

   if (!subReader.ReadToNextSibling(BodyAttribute))
   {
    throw new NotSupportedException();
   }

   XmlReader bodyReader = reader.ReadSubtree();
   bodyReader.Read();

   if (!subReader.ReadToDescendant(rootComponentElementName))
   {
    throw new NotSupportedException();
   }
  }
    }
}
