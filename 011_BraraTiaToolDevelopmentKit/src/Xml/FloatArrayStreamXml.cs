/*
 * Bridges float arrays and an XML float stream: the CoupledType attribute names two static
 * handlers that copy data each way. Forward copies the array into a new stream object; backward
 * copies the stream out, giving an empty array when the copy is null.
 */
using System;
using System.Xml.Serialization;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    public class FloatStreamXml : StreamXml<float>
    {
    }

    [CoupledType(typeof(float[]), typeof(FloatArrayStreamXml), "ForwardConvertHandler", "BackwardConvertHandler")]
    public class FloatArrayStreamXml : FloatStreamXml
    {
        internal static object ForwardConvertHandler(
            object src, Type dstType, Converter converter)
        {
            Ensure.Argument.NotNull(src);
            // Checked before the as-cast, so the cast cannot yield null.
            Ensure.Argument.True(src is float[]);

            var floatArray = src as float[];
            var retFloatArrayStream = new FloatArrayStreamXml();
            retFloatArrayStream.Stream = ArrayUtility.CreateAndCopy(floatArray);

            return retFloatArrayStream;
        }

        internal static object BackwardConvertHandler(
            object src, Type dstType, Converter converter)
        {
            Ensure.Argument.NotNull(src);
            Ensure.Argument.True(src is FloatArrayStreamXml);

            var floatArrayStream = src as FloatArrayStreamXml;
            var retFloatArray = ArrayUtility.CreateAndCopyIfExist(floatArrayStream.Stream);

            // Guarantees the backward handler returns an array rather than null.
            if (retFloatArray == null)
                retFloatArray = new float[0];

            return retFloatArray;
        }


    }
}
