/*
 * Data-free marker for fields and properties, inherited through overrides; only its presence
 * matters.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field,
                     Inherited = true )]
    public class BinaryDictionalKeyAttribute : Attribute
    {
    }
}
