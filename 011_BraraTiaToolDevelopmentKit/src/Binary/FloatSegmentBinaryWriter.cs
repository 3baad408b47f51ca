using System;
using System.Linq;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    /// <summary>
    /// Writes one float segment, 4-byte aligned: float start frame (the frame offset of the keys),
    /// float scale, float offset, ushort key count, byte QuantizationType of the keys, byte kind
    /// (0 step, 1 linear, 2 hermite), then the keys. Quantized keys pack themselves
    /// (IQuantizedKey); plain keys are written as floats: Hermite128 = frame, value, in slope, out
    /// slope; StepLinear64 = frame, value. A key's value reads back as code * scale + offset.
    /// </summary>
    public class FloatSegmentBinaryWriter : IClassCodeCompiler
    {
        public enum QuantizationType
        {
            Hermite128,
            Hermite64,
            Hermite48,
            UnifiedHermite96,
            UnifiedHermite48,
            UnifiedHermite32,
            StepLinear64,
            StepLinear32
        }

        public void Write(ClassObjectAccessor obj, ReferencedStream stream, ReferenceQueue refQueue)
        {
            Ensure.Argument.NotNull(obj);
            WriteObject(obj.Value, stream, refQueue);
        }

        public void WriteObject(object obj, ReferencedStream stream, ReferenceQueue refQueue)
        {
            var segment = obj as IFloatSegment;
            Ensure.Operation.ObjectNotNull(segment);

            stream.MoveToAlign(4);
            stream.PutTarget(segment);

            var first = segment.Keys.First();
            var frameOffset = segment.GetStartFrame();
            var type = first is IQuantizedKey ? ((IQuantizedKey)first).Type :
                first is IHermiteFloatKey ? QuantizationType.Hermite128 : QuantizationType.StepLinear64;

            stream.WriteFloat(frameOffset);
            stream.WriteFloat(segment.Scale);
            stream.WriteFloat(segment.Offset);
            stream.WriteUShort((ushort)segment.Keys.Count);
            stream.WriteByte((byte)type);
            stream.WriteByte((byte)(segment is IStepFloatSegment ? 0 : segment is ILinearFloatSegment ? 1 : 2));

            foreach (var key in segment.Keys)
            {
                var quantized = key as IQuantizedKey;
                if (quantized != null)
                {
                    quantized.Write(stream, frameOffset);
                    continue;
                }

                stream.Write(EndianBitConverter.GetBytes(key.Frame - frameOffset));
                stream.Write(EndianBitConverter.GetBytes(key.Value));
                var hermite = key as IHermiteFloatKey;
                if (hermite != null)
                {
                    stream.Write(EndianBitConverter.GetBytes(hermite.InSlope));
                    stream.Write(EndianBitConverter.GetBytes(hermite.OutSlope));
                }
            }

            stream.MoveToAlign(4);
        }

        public string ClassStructString(ClassAccessor classAccessor)
        {
            return String.Empty;
        }

        public string ClassImplementString(ClassAccessor classAccessor)
        {
            return String.Empty;
        }
    }
}
