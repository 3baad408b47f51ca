using System;
using System.Linq;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    /// <summary>
    /// A key packed into a fixed number of bits, or written as floats when a format has no
    /// fixed-point fields. Fields hold what is written: the frame and the slopes are rounded to
    /// their fixed-point steps when the key is made; Value is the segment's normalised code
    /// ((value - Offset) / Scale), rounded to a whole number when set, and a NaN code (a flat span,
    /// scale 0) is stored as 0. Packing runs from the lowest bit up: frame (minus the frame offset,
    /// the segment's first key, so never negative), value, in slope, out slope (unified keys: one
    /// slope); the word is written in the EndianBitConverter target order. Frames and codes are
    /// unsigned, slopes two's complement; a field out of its range fails the write.
    /// </summary>
    public abstract class QuantizedFloatKey : FloatKey, IFloatKey, IQuantizedKey
    {
        private readonly int frameBits, frameFraction, valueBits, slopeBits, slopeFraction;

        protected QuantizedFloatKey(int frameBits, int frameFraction, int valueBits, int slopeBits, int slopeFraction)
        {
            this.frameBits = frameBits;
            this.frameFraction = frameFraction;
            this.valueBits = valueBits;
            this.slopeBits = slopeBits;
            this.slopeFraction = slopeFraction;
        }

        public abstract FloatSegmentBinaryWriter.QuantizationType Type { get; }

        /// <summary>Slope fields written after the value (none, one or two).</summary>
        protected abstract float[] Slopes { get; }

        public new float Value
        {
            get { return base.Value; }
            set { base.Value = valueBits == 0 ? value : (float.IsNaN(value) ? 0f : (float)Math.Round(value)); }
        }

        protected float RoundFrame(float frame)
        {
            return frameBits == 0 ? frame : Step(frame, frameFraction);
        }

        protected float RoundSlope(float slope)
        {
            return slopeBits == 0 ? slope : Step(slope, slopeFraction);
        }

        public void Write(ReferencedStream stream, float frameOffset)
        {
            var frame = Frame - frameOffset;
            if (frameBits == 0)
            {
                // Float fields: frame, value, slopes.
                stream.Write(EndianBitConverter.GetBytes(frame));
                stream.Write(EndianBitConverter.GetBytes(Value));
                foreach (var slope in Slopes) { stream.Write(EndianBitConverter.GetBytes(slope)); }
                return;
            }

            ulong bits = Field(frame * (1 << frameFraction), frameBits, false);
            int shift = frameBits;
            bits |= Field(Value, valueBits, false) << shift;
            shift += valueBits;
            foreach (var slope in Slopes)
            {
                bits |= Field(slope * (1 << slopeFraction), slopeBits, true) << shift;
                shift += slopeBits;
            }

            var bytes = EndianBitConverter.GetBytes(bits);
            int count = shift / 8;
            stream.Write(EndianBitConverter.TargetEndian == EndianBitConverter.Endian.LittleEndian ?
                bytes.Take(count).ToArray() : bytes.Skip(8 - count).ToArray());
        }

        private static float Step(float x, int fraction)
        {
            return (float)(Math.Round(x * (1 << fraction)) / (1 << fraction));
        }

        private static ulong Field(float x, int bits, bool signed)
        {
            var code = (long)Math.Round(x);
            long min = signed ? -(1L << (bits - 1)) : 0;
            long max = signed ? (1L << (bits - 1)) - 1 : (1L << bits) - 1;
            Ensure.Operation.True(min <= code && code <= max);
            return (ulong)code & ((1UL << bits) - 1);
        }
    }

    /// <summary>Hermite key with its own in and out slopes.</summary>
    public abstract class QuantizedHermiteFloatKey : QuantizedFloatKey, IHermiteFloatKey
    {
        private float inSlope, outSlope;

        protected QuantizedHermiteFloatKey(IHermiteFloatKey key, int frameBits, int frameFraction, int valueBits, int slopeBits, int slopeFraction)
            : base(frameBits, frameFraction, valueBits, slopeBits, slopeFraction)
        {
            Set(key.Frame, key.Value, key.InSlope, key.OutSlope);
        }

        public virtual float InSlope { get { return inSlope; } set { inSlope = RoundSlope(value); OnPropertyChanged("InSlope"); } }
        public virtual float OutSlope { get { return outSlope; } set { outSlope = RoundSlope(value); OnPropertyChanged("OutSlope"); } }
        protected override float[] Slopes { get { return new[] { InSlope, OutSlope }; } }

        public void Set(float frame, float value, float inSlope, float outSlope)
        {
            Frame = RoundFrame(frame);
            Value = value;
            InSlope = inSlope;
            OutSlope = outSlope;
        }
    }

    /// <summary>Hermite key with one slope for both sides (InSlope and OutSlope are the same field).</summary>
    public abstract class QuantizedUnifiedHermiteFloatKey : QuantizedHermiteFloatKey
    {
        protected QuantizedUnifiedHermiteFloatKey(IHermiteFloatKey key, int frameBits, int frameFraction, int valueBits, int slopeBits, int slopeFraction)
            : base(key, frameBits, frameFraction, valueBits, slopeBits, slopeFraction)
        {
        }

        public override float OutSlope { get { return InSlope; } set { InSlope = value; } }
        protected override float[] Slopes { get { return new[] { InSlope }; } }
    }

    /// <summary>48 bits: frame 8 (whole frames 0-255), value 16, in and out slopes 12 each (1/32 steps, -64 to 63.96875).</summary>
    public class Hermite48FloatKey : QuantizedHermiteFloatKey
    {
        public Hermite48FloatKey(IHermiteFloatKey key) : base(key, 8, 0, 16, 12, 5) { }
        public override FloatSegmentBinaryWriter.QuantizationType Type { get { return FloatSegmentBinaryWriter.QuantizationType.Hermite48; } }
        public override object Clone() { return new Hermite48FloatKey(this); }
    }

    /// <summary>64 bits: frame 12 (whole frames 0-4095), value 20, in and out slopes 16 each (1/256 steps, -128 to 127.99609375).</summary>
    public class Hermite64FloatKey : QuantizedHermiteFloatKey
    {
        public Hermite64FloatKey(IHermiteFloatKey key) : base(key, 12, 0, 20, 16, 8) { }
        public override FloatSegmentBinaryWriter.QuantizationType Type { get { return FloatSegmentBinaryWriter.QuantizationType.Hermite64; } }
        public override object Clone() { return new Hermite64FloatKey(this); }
    }

    /// <summary>32 bits: frame 8 (whole frames 0-255), value 12, slope 12 (1/32 steps, -64 to 63.96875).</summary>
    public class UnifiedHermite32FloatKey : QuantizedUnifiedHermiteFloatKey
    {
        public UnifiedHermite32FloatKey(IHermiteFloatKey key) : base(key, 8, 0, 12, 12, 5) { }
        public override FloatSegmentBinaryWriter.QuantizationType Type { get { return FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite32; } }
        public override object Clone() { return new UnifiedHermite32FloatKey(this); }
    }

    /// <summary>48 bits: frame 16 (1/32 frame steps, 0-2047.96875), value 16, slope 16 (1/256 steps, -128 to 127.99609375).</summary>
    public class UnifiedHermite48FloatKey : QuantizedUnifiedHermiteFloatKey
    {
        public UnifiedHermite48FloatKey(IHermiteFloatKey key) : base(key, 16, 5, 16, 16, 8) { }
        public override FloatSegmentBinaryWriter.QuantizationType Type { get { return FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite48; } }
        public override object Clone() { return new UnifiedHermite48FloatKey(this); }
    }

    /// <summary>96 bits: frame, value and slope as 32-bit floats (scale 1, offset 0).</summary>
    public class UnifiedHermite96FloatKey : QuantizedUnifiedHermiteFloatKey
    {
        public UnifiedHermite96FloatKey(IHermiteFloatKey key) : base(key, 0, 0, 0, 0, 0) { }
        public override FloatSegmentBinaryWriter.QuantizationType Type { get { return FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite96; } }
        public override object Clone() { return new UnifiedHermite96FloatKey(this); }
    }

    /// <summary>32 bits for a step or linear key: frame 12 (whole frames 0-4095), value 20.</summary>
    public class StepLinear32FloatKey : QuantizedFloatKey, IStepFloatKey, ILinearFloatKey
    {
        public StepLinear32FloatKey(IFloatKey key) : base(12, 0, 20, 0, 0)
        {
            Frame = RoundFrame(key.Frame);
            Value = key.Value;
        }

        public override FloatSegmentBinaryWriter.QuantizationType Type { get { return FloatSegmentBinaryWriter.QuantizationType.StepLinear32; } }
        protected override float[] Slopes { get { return new float[0]; } }
        public override object Clone() { return new StepLinear32FloatKey(this); }
    }
}
