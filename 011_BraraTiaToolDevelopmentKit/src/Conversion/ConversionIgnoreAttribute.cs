/*
 * Marker attribute with no data, allowed on fields and properties, with Inherited set so
 * overriding members carry it too.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Conversion
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
    public class ConversionIgnoreAttribute : Attribute
    {
        public ConversionIgnoreAttribute( )
        {
        }
    }
}
