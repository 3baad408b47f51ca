/*
 * Serializes animation curves into a ReferencedStream as binary data. Each curve starts on a
 * 4-byte boundary with a marker for the object. Next comes a header of start frame, end frame and
 * the two repeat methods as single bytes, padded back to 4 bytes. A 32-bit flags word follows; its
 * slot is reserved with WriteAhead and filled once the body shows which flags apply. The body
 * layout depends on the runtime curve type: segmented float, composite float or bool; any other
 * type fails the operation check.
 */
using System;

using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Animation.Primitive;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    public class AnimationCurveBinaryWriter : IClassCodeCompiler
    {
        [Flags]
        private enum BoolFlags
        {
            /// <summary>
            /// Flag bits for bool curves. ConstantValue is only ever set together with Constant.
            /// </summary>
            Constant = 1 << 0,
            ConstantValue = 1 << 1,
            Baked = 1 << 2
        }

        [Flags]
        private enum FloatFlags
        {
            /// <summary>
            /// Flag bits for float curves. A segmented curve sets Constant, MonoSegment or neither,
            /// and a composite curve sets only CompositeCurve.
            /// </summary>
            CompositeCurve = 1 << 0,
            Constant = 1 << 1,
            MonoSegment = 1 << 2
        }

        public static void WriteCurveHeader(IAnimationCurve curve, ReferencedStream stream)
        {
            stream.MoveToAlign(4);
            stream.Write(EndianBitConverter.GetBytes(curve.StartFrame));
            stream.Write(EndianBitConverter.GetBytes(curve.EndFrame));
            stream.Write(EndianBitConverter.GetBytes((byte)curve.PreRepeatMethod));
            stream.Write(EndianBitConverter.GetBytes((byte)curve.PostRepeatMethod));
            // Realigning after the two single-byte fields keeps the flags word that follows on a
            // 4-byte boundary.
            stream.MoveToAlign(4);
        }

        public void Write(ClassObjectAccessor obj, ReferencedStream stream, ReferenceQueue refQueue)
        {
            Ensure.Argument.NotNull(obj);
            WriteObject(obj.Value, stream, refQueue);
        }

        public void WriteObject(object obj, ReferencedStream stream, ReferenceQueue refQueue)
        {
            Ensure.Argument.NotNull(obj);

            stream.MoveToAlign(4);
            // Marks this position for obj, which WriteRefRel entries written elsewhere, such as by
            // a parent composite curve, refer to.
            stream.PutTarget(obj);

            var curve = obj as IAnimationCurve;
            Ensure.Operation.ObjectNotNull(curve);
            WriteCurveHeader(curve, stream);

            // Segmented curves are tested before composite ones, so an object implementing both is
            // written as segmented.
            if (curve is ISegmentsFloatCurve)
            {
                var floatCurve = curve as ISegmentsFloatCurve;
                WriteSegmentsFloatCurve(floatCurve, stream, refQueue);
            }
            else if (curve is ICompositeFloatCurve)
            {
                var floatCurve = curve as ICompositeFloatCurve;
                WriteCompositeFloatCurve(floatCurve, stream, refQueue);
            }
            else if (curve is IBoolCurve)
            {
                var boolCurve = curve as IBoolCurve;
                WriteBoolCurve(boolCurve, stream, refQueue);
            }
            else
            {
                Ensure.Operation.True(false);
            }
        }

        public string ClassStructString(ClassAccessor classAccessor)
        {
            // Returns an empty string, so this writer adds no struct text.
            return String.Empty;
        }

        public string ClassImplementString(ClassAccessor classAccessor)
        {
            return String.Empty;
        }

        private void WriteSegmentsFloatCurve(ISegmentsFloatCurve curve, ReferencedStream stream, ReferenceQueue refQueue)
        {
            uint flags = 0;

            // Reserves the flags word now, because the flags are known only after the body branch
            // is chosen.
            ReferencedStream.WriteContext flagContext = stream.WriteAhead(4);

            if (curve.IsConstant)
            {
                flags |= (uint)FloatFlags.Constant;
                // A constant curve stores a single value, taken from the first key of the first
                // segment.
                stream.Write(EndianBitConverter.GetBytes(curve.Segments[0].Keys[0].Value));
            }
            else if (curve.Segments.Count == 0)
            {
                flags |= (uint)FloatFlags.Constant;
                stream.Write(EndianBitConverter.GetBytes(curve.DefaultValue));
            }
            else
            {
                if (curve.Segments.Count == 1)
                {
                    flags |= (uint)FloatFlags.MonoSegment;
                }

                // The non-constant layout is the segment count, then one relative reference per
                // segment, then the segment bodies. Writing every reference first keeps them as a
                // contiguous table ahead of the bodies.
                stream.Write(EndianBitConverter.GetBytes(curve.Segments.Count));
                foreach (FloatSegment segment in curve.Segments)
                {
                    stream.WriteRefRel(segment);
                }

                foreach (FloatSegment segment in curve.Segments)
                {
                    new FloatSegmentBinaryWriter().WriteObject(segment, stream, refQueue);
                }
            }

            stream.Write(flagContext, EndianBitConverter.GetBytes(flags));
        }

        private void WriteCompositeFloatCurve(ICompositeFloatCurve curve, ReferencedStream stream, ReferenceQueue refQueue)
        {
            uint flags = 0;
            flags |= (uint)FloatFlags.CompositeCurve;

            ReferencedStream.WriteContext flagContext = stream.WriteAhead(4);

            // References to the four sub-curves come first. The sub-curves themselves follow, each
            // written through WriteObject with its own alignment, marker, header and flags.
            stream.WriteRefRel(curve.LeftCurve);
            stream.WriteRefRel(curve.RightCurve);
            stream.WriteRefRel(curve.LeftBoolCurve);
            stream.WriteRefRel(curve.RightBoolCurve);

            stream.Write(flagContext, EndianBitConverter.GetBytes(flags));

            WriteObject(curve.LeftCurve, stream, refQueue);
            WriteObject(curve.RightCurve, stream, refQueue);
            WriteObject(curve.LeftBoolCurve, stream, refQueue);
            WriteObject(curve.RightBoolCurve, stream, refQueue);
        }

        private void WriteBoolCurve(IBoolCurve curve, ReferencedStream stream, ReferenceQueue refQueue)
        {
            uint flags = 0;

            ReferencedStream.WriteContext flagContext = stream.WriteAhead(4);

            // Without keys the curve reduces to its default value, which is stored only as flag
            // bits with no body.
            if (curve.Keys.Count == 0)
            {
                flags |= (uint)BoolFlags.Constant;
                if (curve.DefaultValue)
                {
                    flags |= (uint)BoolFlags.ConstantValue;
                }
            }
            else
            {
                flags |= (uint)BoolFlags.Baked;

                byte value = 0;
                int bits = 0;
                // Baking samples every whole frame from StartFrame to StartFrame plus the
                // rounded-up length, both ends included. Eight samples go into each byte, first
                // sample in the lowest bit. For example, StartFrame 0 and EndFrame 9.5 give length
                // 10 and 11 samples: one full byte for frames 0 to 7, then a byte holding frames
                // 8, 9 and 10 in bits 0 to 2.
                float length = (float)Math.Ceiling(curve.EndFrame - curve.StartFrame);
                for (float frame = 0f; frame <= length; frame++)
                {
                    bool val = curve.Evaluate(curve.StartFrame + frame);
                    if (val)
                    {
                        value |= (byte)(1 << bits);
                    }

                    bits++;
                    if (bits == 8)
                    {
                        stream.Write(EndianBitConverter.GetBytes(value));
                        bits = 0;
                        value = 0;
                    }
                }

                // Flushes the last, partly filled byte; its unused high bits stay zero.
                if (bits > 0)
                {
                    stream.Write(EndianBitConverter.GetBytes(value));
                }
            }

            stream.Write(flagContext, EndianBitConverter.GetBytes(flags));
        }
    }
}
