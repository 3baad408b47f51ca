/*
 * Conversion hooks: a handler delegate that receives the source, the destination type and the
 * Converter, plus interfaces for conditional list conversion and paired instances.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Conversion
{
    public delegate object ConvertHandler(object src, Type dstType, Converter converter);

    public enum CoupledTypeAutoMode
    {
        None,
        DerivedType
    }

    public interface IConditionalConvertedListItem
    {
        bool NeedToConverted { get; }
    }

    public interface ICoupledInstanceType
    {
        object CoupledInstance { get; set; }
    }
}
