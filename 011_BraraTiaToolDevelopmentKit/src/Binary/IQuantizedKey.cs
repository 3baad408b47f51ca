/*
 * A quantized key that reports its quantization type and writes itself to a stream with a frame
 * offset.
 */
using System;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    public interface IQuantizedKey
    {
        FloatSegmentBinaryWriter.QuantizationType Type { get; }
        void Write(ReferencedStream stream, float frameOffset);
    }
}
