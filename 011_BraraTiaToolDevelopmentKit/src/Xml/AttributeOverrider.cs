/*
 * Two empty marker attributes; the list-trimming one may only target properties and carries over
 * to overrides.
 */
using System;
using System.Xml.Serialization;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    public class GenerateXmlAttributeOverridesAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class TrimListIfEmptyAttribute : Attribute
    {
    }
}
