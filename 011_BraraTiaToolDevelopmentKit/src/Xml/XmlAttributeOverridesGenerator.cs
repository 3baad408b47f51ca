/*
 * Builds XmlAttributeOverrides that let XmlSerializer accept derived types for properties marked
 * with GenerateXmlAttributeOverridesAttribute. For each marked property, every candidate from
 * XmlUtility.EnumerateXmlTypes whose base chain reaches the declared type, or the list's element
 * type, is registered as an XmlElement or XmlArrayItem type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
	public static class XmlAttributeOverridesGenerator
	{
		public static XmlAttributeOverrides GenerateXmlAttributeOverrides(IEnumerable<Type> targetTypes)
		{
			var result = new XmlAttributeOverrides();

			foreach (var type in targetTypes)
			{
				var isNotObject = (type != typeof(object));
				// Throws when a target type is object; types handled before it have already been
				// registered into the result.
				Ensure.Operation.True(isNotObject);
				RegisterXmlAttributes(result, type, XmlUtility.EnumerateXmlTypes());
			}

			return result;
		}

		public static void RegisterXmlAttributes(XmlAttributeOverrides attributeOverrides, Type type, IEnumerable<Type> searchTargetTypes)
		{
			var propertyInfos = type.GetProperties();
			for (int i = 0; i < propertyInfos.Length; ++i)
			{
				var propertyInfo = propertyInfos[i];

				var attribute = ConverterUtil.FindPropertyAttribute<GenerateXmlAttributeOverridesAttribute>(propertyInfo);
				if (attribute == null) { continue; }

				var propertyType = propertyInfo.PropertyType;

				XmlAttributes xmlAttributes = null;
				// List properties register candidates as XmlArrayItems keyed by element type;
				// other properties register them as XmlElements keyed by the property type.
				if (ConverterUtil.CheckTypeImplementsList(propertyType))
				{
					var elementType = ConverterUtil.GetIListElementType(propertyType);
					if (elementType != null)
					{
						xmlAttributes = GenerateXmlAttributesForList(elementType, searchTargetTypes);
					}
				}
				else
				{
					xmlAttributes = GenerateXmlAttributesForNode(propertyType, searchTargetTypes);
				}

				// Null only for a list whose element type came back null. An XmlAttributes with no
				// matching candidates is still added.
				if (xmlAttributes == null) { continue; }

				attributeOverrides.Add(type, propertyInfo.Name, xmlAttributes);
			}
		}

		private static XmlAttributes GenerateXmlAttributesForList(Type elementType, IEnumerable<Type> searchTargetTypes)
		{
			var xmlAttributes = new XmlAttributes();

			foreach (var type in searchTargetTypes)
			{
				if (CheckBaseType(type, elementType) == false) { continue; }

				var xmlArrayItem = new XmlArrayItemAttribute(type);
				xmlAttributes.XmlArrayItems.Add(xmlArrayItem);
			}

			return xmlAttributes;
		}

		private static XmlAttributes GenerateXmlAttributesForNode(Type type, IEnumerable<Type> searchTargetTypes)
		{
			var xmlAttributes = new XmlAttributes();

			foreach (var searchTargetType in searchTargetTypes)
			{
				if (CheckBaseType(searchTargetType, type) == false) { continue; }

				var xmlElement = new XmlElementAttribute(searchTargetType);
				xmlAttributes.XmlElements.Add(xmlElement);
			}

			return xmlAttributes;
		}

		/// <summary>
		/// Follows BaseType upward from the candidate and never interfaces. Example: candidate C
		/// deriving from B deriving from A, with original A, checks C, then B, then A and returns
		/// true.
		/// </summary>
		private static bool CheckBaseType(Type searchedType, Type originalType)
		{
			while (true)
			{
				if (searchedType == null) { return false; }

				if (searchedType == originalType) { return true; }

				searchedType = searchedType.BaseType;
			}
		}
	}
}
