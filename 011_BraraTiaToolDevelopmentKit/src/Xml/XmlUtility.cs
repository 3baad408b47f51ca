/*
 * Serializes objects to and from files using XmlSerializer instances that share one set of
 * attribute overrides, generated from the public, non-interface types whose names end in "Xml".
 * The type list and the overrides are computed once and kept in static fields, and serializers are
 * cached per root type. DOM helpers re-indent XML text and rename an element or one of its
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace BraraTia.ToolDevelopmentKit.Xml
{
	public static class XmlUtility
    {
		public const string Utf8Declaration = @"<?xml version=""1.0"" encoding=""utf-8""?>";

		public const string XmlSchemaInstanceName = "xsi";
		public const string XmlSchemaInstanceNamespace = "http://www.w3.org/2001/XMLSchema-instance";

		/// <summary>
		/// Built on the first serializer request and shared by every cached serializer.
		/// </summary>
		private static XmlAttributeOverrides s_CachedXmlAttributeOverrides;
		private static Type[] s_XmlTypes;
		private static readonly Dictionary<Type, XmlSerializer> s_CachedSerializers = new Dictionary<Type, XmlSerializer>();

		public static string Indent(string source)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(source);

			var xmlWriterSettings = new XmlWriterSettings();
			xmlWriterSettings.OmitXmlDeclaration = true;
			xmlWriterSettings.Indent = true;
			xmlWriterSettings.IndentChars = "	";
			
			var stringBuilder = new StringBuilder();
			using (var writer = XmlWriter.Create(stringBuilder, xmlWriterSettings))
			{
				xmlDocument.Save(writer);
			}

			return stringBuilder.ToString();
		}

		public static void SerializeToFile<TType>(TType target, string filePath) where TType : class
		{
			var serializer = CreateCustomXmlSerializer<TType>();
			
			using (var writer = new StreamWriter(filePath))
			{
				var ns = new XmlSerializerNamespaces();
				// Mapping the empty prefix to the empty namespace keeps XmlSerializer from adding
				// its default xsi and xsd declarations to the root.
				ns.Add(string.Empty, string.Empty);

				serializer.Serialize(writer, target, ns);
			}
		}

		public static TType DeserializeFromFile<TType>(string filePath) where TType : class
		{
			var serializer = CreateCustomXmlSerializer<TType>();

			using (var reader = new StreamReader(filePath))
			{
				var target = serializer.Deserialize(reader) as TType;
				return target;
			}
		}

		public static XmlSerializer CreateCustomXmlSerializer<TValue>() where TValue : class
		{
			if (s_CachedXmlAttributeOverrides == null)
			{
				s_CachedXmlAttributeOverrides = XmlAttributeOverridesGenerator.GenerateXmlAttributeOverrides(XmlUtility.EnumerateXmlTypes());
			}

			// The lock covers both lookup and insertion, so each root type gets one serializer.
			// Reuse matters because XmlSerializer instances built with overrides are not cached by
			// the framework, and each construction generates a new assembly.
			lock (s_CachedSerializers)
			{
				XmlSerializer serializer;
				if (!s_CachedSerializers.TryGetValue(typeof(TValue), out serializer))
				{
					serializer = new XmlSerializer(typeof(TValue), XmlUtility.s_CachedXmlAttributeOverrides);
					s_CachedSerializers.Add(typeof(TValue), serializer);
				}
				return serializer;
			}
		}

		public static IEnumerable<Type> EnumerateXmlTypes()
		{
			if (s_XmlTypes == null)
			{
				// TDK の XML に該当
				Predicate<Type> checkPredicate = delegate (Type type)
				{
					if (type == null) { return false; }

					if (type.IsNotPublic) { return false; }

					if (type.IsInterface) { return false; }

					// Selection is by name suffix only: any public class, struct or enum returned
					// by TypeUtility.EnumrateTypes whose name ends in "Xml" is included.
					return type.Name.EndsWith("Xml");
				};

				s_XmlTypes = TypeUtility.EnumrateTypes(checkPredicate).ToArray();
			}

			return s_XmlTypes;
		}

		public static IEnumerable<Type> EnumerateXmlConcreteTypes()
		{
			return EnumerateXmlTypes().Where(delegate (Type type)
			{
				return !type.IsAbstract;
			});
		}

		public static XmlElement Rename(XmlDocument document, XmlElement element, string newName)
		{
			// The new element is created without a namespace, and attributes are copied by name
			// and value only.
			var newElement = document.CreateElement(newName);

			// 属性をコピー
			foreach (XmlAttribute attr in element.Attributes)
			{
				newElement.SetAttribute(attr.Name, attr.Value);
			}

			// 子要素をコピー
			foreach (XmlNode child in element.ChildNodes.Cast<XmlNode>().ToArray())
			{
				newElement.AppendChild(child);
			}

			var parent = element.ParentNode;
			parent.RemoveChild(element);
			// The renamed element is appended as the parent's last child, so its position among
			// its siblings is not kept.
			parent.AppendChild(newElement);

			return newElement;
		}

		/// <summary>
		/// エレメントの属性名を変更します
		/// </summary>
		/// <param name="document">XML ドキュメント</param>
		/// <param name="element">エレメント</param>
		/// <param name="oldAttrName">古い属性名</param>
		/// <param name="newAttrName">新しい属性名</param>
		/// <returns>新しい属性</returns>
		public static XmlAttribute RenameAttribute(XmlDocument document, XmlElement element, string oldAttrName, string newAttrName)
		{
			var oldAttr = element.Attributes[oldAttrName];
			// Throws when the element has no attribute with the old name.
			Ensure.Operation.ObjectNotNull(oldAttr);

			var newAttr = document.CreateAttribute(newAttrName);
			newAttr.Value = oldAttr.Value;
			// The new attribute takes the old one's place in the order and keeps its value.
			element.Attributes.InsertAfter(newAttr, oldAttr);
			element.Attributes.Remove(oldAttr);
			return newAttr;
		}
	}
}
