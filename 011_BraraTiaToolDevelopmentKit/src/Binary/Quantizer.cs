/*
 * Picks, for each segment of a float animation curve, the smallest fixed-size key encoding whose
 * reconstruction stays within a caller-given tolerance, and rebuilds the curve with keys in that
 * encoding. Quantize clones the curve and, per segment, GetQuantizationType walks the candidate
 * encodings from GetQuantizedTypes, drops those whose frame or slope ranges don't fit, quantizes
 * with QuantizeSegment, measures bits with GetSegmentSize and keeps the cheapest candidate that
 * passes TestFit. Compact encodings store values as (value - offset) / scale, with offset and
 * scale taken from the segment's minimum and maximum key value. Tolerance turns a quality level
 * from 0 to 9 into a relative or absolute error limit, and OutputInfo logs the encoding chosen for
 * each segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.ToolDevelopmentKit.Animation.AnimationObject;
using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Logs;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    public class Quantizer
    {
        /// <summary>
        /// Logs one line with the label followed by a space-separated tag per segment, naming the
        /// encoding of that segment's keys. The tag is chosen from the first key only, so it
        /// assumes all keys in a segment share one encoding, and First needs every segment to have
        /// at least one key. Null and constant curves log nothing.
        /// </summary>
        public static void OutputInfo(ILogger logger, string label, ISegmentsFloatCurve curve)
        {
            var message = string.Empty;

            if (curve == null || curve.IsConstant) return;

            foreach (var segment in curve.Segments)
            {
                var type = string.Empty;

                var key = segment.Keys.First();
                // Quantized keys carry their own encoding type, while unquantized keys fall
                // through to the interface checks below, where step and linear keys share one tag.
                if (key is IQuantizedKey)
                {
                    var quantizeHandler = (IQuantizedKey)key;
                    switch (quantizeHandler.Type)
                    {
                        case FloatSegmentBinaryWriter.QuantizationType.StepLinear32: type = "FV32"; break;
                        case FloatSegmentBinaryWriter.QuantizationType.Hermite64: type = "FVSS64"; break;
                        case FloatSegmentBinaryWriter.QuantizationType.Hermite48: type = "FVSS48"; break;
                        case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite96: type = "FVS96"; break;
                        case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite48: type = "FVS48"; break;
                        case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite32: type = "FVS32"; break;
                        default: Ensure.Operation.True(false); break;
                    }
                }
                else if (key is IHermiteFloatKey)
                {
                    type = "FVSS128";
                }
                else if (key is IStepFloatKey)
                {
                    type = "FV64";
                }
                else if (key is ILinearFloatKey)
                {
                    type = "FV64";
                }
                else
                {
                    Ensure.Operation.True(false);
                }

                message += " " + type;
            }

            logger.Info.FormatMessage("{0}:{1}", label, message);
        }

        /// <summary>
        /// Returns a new curve whose segments are replaced one by one with quantized copies,
        /// keeping segment order. A null curve yields null, and a constant curve is returned as the
        /// same instance, untouched. The clone is cast to SegmentsFloatCurve, so the input must
        /// have that concrete type.
        /// </summary>
        public ISegmentsFloatCurve Quantize(ISegmentsFloatCurve curve, Tolerance tolerance)
        {
            if (curve == null) return null;

            if (curve.IsConstant) return curve;

            var segmentsFloatCurve = (SegmentsFloatCurve)curve.Clone();
            // The clone's segments are cleared so that only the quantized segments built below
            // remain, in input order.
            segmentsFloatCurve.Segments.Clear();

            foreach (var segment in curve.Segments)
            {
                var quantizationType = GetQuantizationType(segment, tolerance);
                segmentsFloatCurve.Segments.Add(QuantizeSegment(segment, quantizationType));
            }

            return segmentsFloatCurve;
        }

        /// <summary>
        /// Builds a segment from the input's runtime type, holding the given scale and offset and
        /// the keys converted to the chosen encoding. A single-key segment is returned as the same
        /// instance, unconverted. GetQuantizationType calls this for every trial encoding, and
        /// Quantize calls it again for the chosen one.
        /// </summary>
        private IFloatSegment QuantizeSegment(
            IFloatSegment segment, FloatSegmentBinaryWriter.QuantizationType type)
        {
            if (segment.Keys.Count == 1) return segment;

            var newSegment = (IFloatSegment)TypeUtility.CreateInstance(segment.GetType());

            float scale;
            float offset;

            // Scale and offset come from the original key values, so all keys in the segment share
            // one mapping back to real values.
            GetQuantizedScaleOffset(segment, type, out scale, out offset);

            newSegment.Scale = scale;
            newSegment.Offset = offset;

            // Non-unified encodings keep separate in and out slopes, so keys convert one to one.
            if (type != FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite32 &&
                type != FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite48 &&
                type != FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite96)
            {
                foreach (var key in segment.Keys)
                {
                    newSegment.Keys.Add(Quantize(key, type, scale, offset));
                }
            }
            else
            {
                // Unified encodings store one slope per key, so a key whose slopes differ becomes
                // two keys on the same frame: the first with both slopes set to InSlope, the
                // second with both set to OutSlope. For example, a key at frame 10 with slopes 0.5
                // and -0.2 becomes keys with 0.5/0.5 and -0.2/-0.2. This raises the key count, and
                // GetSegmentSize charges for it.
                for (var i = 0; i < segment.Keys.Count; i++)
                {
                    var left = (IHermiteFloatKey)segment.Keys[i];
                    if (i < segment.Keys.Count - 1)
                    {
                        var right = (IHermiteFloatKey)segment.Keys[i + 1];
                        // Two adjacent keys on one frame already form such a split. The left key
                        // keeps its incoming slope and the right key keeps its outgoing slope.
                        // Both are consumed through i++, so the right key is not split again.
                        if (left.Frame == right.Frame)
                        {
                            var leftSlopeKey = (IHermiteFloatKey)left.Clone();
                            leftSlopeKey.OutSlope = leftSlopeKey.InSlope;
                            newSegment.Keys.Add(Quantize(leftSlopeKey, type, scale, offset));

                            var rightSlopeKey = (IHermiteFloatKey)right.Clone();
                            rightSlopeKey.InSlope = rightSlopeKey.OutSlope;
                            newSegment.Keys.Add(Quantize(rightSlopeKey, type, scale, offset));

                            i++;
                            continue;
                        }
                    }

                    if (left.InSlope == left.OutSlope)
                    {
                        newSegment.Keys.Add(Quantize(left, type, scale, offset));
                        continue;
                    }
                    else
                    {
                        var slopeKey = (IHermiteFloatKey)left.Clone();
                        slopeKey.InSlope = slopeKey.OutSlope = left.InSlope;
                        newSegment.Keys.Add(Quantize(slopeKey, type, scale, offset));

                        slopeKey.InSlope = slopeKey.OutSlope = left.OutSlope;
                        newSegment.Keys.Add(Quantize(slopeKey, type, scale, offset));
                        continue;
                    }
                }
            }

            return newSegment;
        }

        /// <summary>
        /// Converts one key to the key class of the given encoding. Compact encodings store the
        /// value as (value - offset) / scale; with offset 2 and scale 8 / 65535, a value of 6
        /// becomes 32767.5. StepLinear64 and Hermite128 return an unchanged clone. UnifiedHermite96
        /// leaves the value as is, matching its scale of 1 and offset of 0.
        /// </summary>
        private IFloatKey Quantize(IFloatKey key, FloatSegmentBinaryWriter.QuantizationType type, float scale, float offset)
        {
            var switchType = type;

            switch (switchType)
            {
                case FloatSegmentBinaryWriter.QuantizationType.StepLinear32:
                    // StepLinear32 accepts only step or linear keys, while the unified and Hermite
                    // cases below cast to IHermiteFloatKey and so need Hermite keys.
                    Ensure.Operation.True(key is IStepFloatKey || key is ILinearFloatKey);
                    return new StepLinear32FloatKey(key)
                    {
                        Value = (key.Value - offset) / scale
                    };

                case FloatSegmentBinaryWriter.QuantizationType.StepLinear64:
                    return (IFloatKey)key.Clone();

                case FloatSegmentBinaryWriter.QuantizationType.Hermite128:
                    return (IFloatKey)key.Clone();

                case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite32:
                    return new UnifiedHermite32FloatKey((IHermiteFloatKey)key)
                    {
                        Value = (key.Value - offset) / scale
                    };

                case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite48:
                    return new UnifiedHermite48FloatKey((IHermiteFloatKey)key)
                    {
                        Value = (key.Value - offset) / scale
                    };

                case FloatSegmentBinaryWriter.QuantizationType.Hermite48:
                    return new Hermite48FloatKey((IHermiteFloatKey)key)
                    {
                        Value = (key.Value - offset) / scale
                    };

                case FloatSegmentBinaryWriter.QuantizationType.Hermite64:
                    return new Hermite64FloatKey((IHermiteFloatKey)key)
                    {
                        Value = (key.Value - offset) / scale
                    };

                case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite96:
                    return new UnifiedHermite96FloatKey((IHermiteFloatKey)key);

                default:
                    Ensure.Operation.True(false);
                    return (IFloatKey)key.Clone();
            }
        }

        /// <summary>
        /// Returns the candidate encoding with the fewest total bits whose frames and slopes fit
        /// its ranges and whose quantized segment passes TestFit. A candidate must be strictly
        /// smaller to replace the best, so an earlier candidate wins a tie. For example, four
        /// Hermite keys with differing slopes cost 8 × 32 = 256 bits as UnifiedHermite32 after
        /// splitting, but 4 × 48 = 192 bits as Hermite48.
        /// </summary>
        private FloatSegmentBinaryWriter.QuantizationType GetQuantizationType(
            IFloatSegment segment, Tolerance tolerance)
        {
            var bestType = FloatSegmentBinaryWriter.QuantizationType.Hermite128;
            // bestScale ends up holding the last candidate enumerated, and that is returned when
            // no candidate fits. The last candidate of each list is Hermite128, UnifiedHermite96
            // or StepLinear64. If nothing is enumerated, it stays Hermite128.
            var bestScale = FloatSegmentBinaryWriter.QuantizationType.Hermite128;
            var hasBestType = false;
            var bestBits = int.MaxValue;

            foreach (var type in GetQuantizedTypes(segment))
            {
                bestScale = type;
                if (!CheckFloatRangeOfType(segment, type)) continue;

                var quantizedSegment = QuantizeSegment(segment, type);
                var bits = GetSegmentSize(quantizedSegment);

                // Size is compared before TestFit, so the sampling check runs only for candidates
                // that would beat the best so far.
                if (bits >= bestBits) continue;

                if (!TestFit(segment, quantizedSegment, tolerance)) continue;

                hasBestType = true;
                bestBits = bits;
                bestType = type;
            }

            return (hasBestType ? bestType : bestScale);
        }

        /// <summary>
        /// Samples the original and quantized segments at evenly spaced frames from the segment
        /// start through its duration. It fails as soon as one sample's error exceeds
        /// tolerance.Value, and an error equal to the limit passes. The frame precision sets
        /// samples per frame: with _1_2 and a duration of 3, step is 2 and maxStep is 6, so seven
        /// frames are checked, from start to start + 3 in steps of 0.5.
        /// </summary>
        private bool TestFit(
            IFloatSegment segment, IFloatSegment quantizedSegment, Tolerance tolerance)
        {
            var step = 1;
            var framePrecision = tolerance.FramePrecision;
            switch (framePrecision)
            {
                case AnimationDccToolExportOption.AnimationBakeOption.FramePrecisionType._1_2: step = 2; break;
                case AnimationDccToolExportOption.AnimationBakeOption.FramePrecisionType._1_5: step = 5; break;
                case AnimationDccToolExportOption.AnimationBakeOption.FramePrecisionType._1_10: step = 10; break;
                case AnimationDccToolExportOption.AnimationBakeOption.FramePrecisionType._1_1: step = 1; break;
                default: Ensure.Operation.True(false); break;
            }

            float minValue;
            float maxValue;
            GetMinMax(segment, out minValue, out maxValue);

            // Range is measured on the original key values only, not on the curve between keys.
            // When it is 0, relative error is delta / 0. A zero delta then gives NaN, which never
            // compares greater and so passes, while any nonzero delta gives infinity and fails.
            var range = maxValue - minValue;
            // The cast truncates, so with a duration of 2.3 and step 2, maxStep is 4 and the last
            // sample is at start + 2.0.
            var maxStep = (int)(segment.GetDuration() * step);

            for (var frameStep = 0; frameStep <= maxStep; frameStep++)
            {
                // Dividing as floats gives sub-frame sample points; integer division would
                // collapse them to whole frames.
                var frame = segment.GetStartFrame() + (float)frameStep / (float)step;
                var segmentValue = segment.Evaluate(frame);
                var quantizedSegmentValue = quantizedSegment.Evaluate(frame);

                var delta = Math.Abs(quantizedSegmentValue - segmentValue);

                var error = 0.0f;
                switch (tolerance.Type)
                {
                    case Tolerance.ErrorType.Relative:
                        error = delta / range;
                        break;

                    case Tolerance.ErrorType.Absolute:
                        error = delta;
                        break;

                    default:
                        Ensure.Operation.True(false);
                        break;
                }

                if (error > tolerance.Value) return false;
            }

            return true;
        }

        /// <summary>
        /// Reports whether every key's frame, and for Hermite keys both slopes, lie inside the
        /// inclusive bounds of the encoding. The quantizePositive bounds apply to frames and the
        /// quantizeNegative bounds to slopes. Key values are not checked, because scale and offset
        /// normalize them. UnifiedHermite96, StepLinear64 and Hermite128 accept any segment.
        /// </summary>
        private bool CheckFloatRangeOfType(IFloatSegment segment, FloatSegmentBinaryWriter.QuantizationType format)
        {
            float quantizePositiveMax;
            float quantizePositiveMin;
            float quantizeNegativeMax;
            float quantizeNegativeMin;

            switch (format)
            {
                // StepLinear32 bounds frames to 0 through 4096, so a key at frame 5000 rejects
                // this encoding; only Hermite keys have their slopes checked below.
                case FloatSegmentBinaryWriter.QuantizationType.StepLinear32:
                    quantizePositiveMin = 0;
                    quantizePositiveMax = 4096;
                    quantizeNegativeMax = 0;
                    quantizeNegativeMin = 0;
                    break;

                case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite32:
                    quantizePositiveMin = 0;
                    quantizePositiveMax = (float)0xFF;
                    quantizeNegativeMin = -64;
                    quantizeNegativeMax = 63.96875f;
                    break;

                // UnifiedHermite48 is the only bounded encoding here that admits negative frames.
                case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite48:
                    quantizePositiveMin = -1023.96875f;
                    quantizePositiveMax = 1023.96875f;
                    quantizeNegativeMin = -128;
                    quantizeNegativeMax = 127.99609375f;
                    break;

                case FloatSegmentBinaryWriter.QuantizationType.Hermite48:
                    quantizePositiveMin = 0;
                    quantizePositiveMax = (float)0xFF;
                    quantizeNegativeMin = -64;
                    quantizeNegativeMax = 63.96875f;
                    break;

                case FloatSegmentBinaryWriter.QuantizationType.Hermite64:
                    quantizePositiveMax = 4096;
                    quantizePositiveMin = 0;
                    quantizeNegativeMax = 127.99609375f;
                    quantizeNegativeMin = -128;
                    break;

                case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite96: return true;

                case FloatSegmentBinaryWriter.QuantizationType.StepLinear64: return true;

                case FloatSegmentBinaryWriter.QuantizationType.Hermite128: return true;

                default: Ensure.Operation.True(false); return false;
            }

            // Keys that are neither Hermite, step nor linear pass without any check.
            foreach (var key in segment.Keys)
            {
                if (key is IHermiteFloatKey)
                {
                    var hermiteKey = (IHermiteFloatKey)key;
                    if (hermiteKey.Frame < quantizePositiveMin ||
                        quantizePositiveMax < hermiteKey.Frame) return false;
                    if (hermiteKey.InSlope < quantizeNegativeMin ||
                        quantizeNegativeMax < hermiteKey.InSlope) return false;
                    if (hermiteKey.OutSlope < quantizeNegativeMin ||
                        quantizeNegativeMax < hermiteKey.OutSlope) return false;
                }
                else if (key is IStepFloatKey)
                {
                    if (key.Frame < quantizePositiveMin ||
                        quantizePositiveMax < key.Frame) return false;
                }
                else if (key is ILinearFloatKey)
                {
                    if (key.Frame < quantizePositiveMin ||
                        quantizePositiveMax < key.Frame) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Derives the encoding's scale and offset from the segment's smallest and largest key
        /// value.
        /// </summary>
        private void GetQuantizedScaleOffset(
            IFloatSegment segment, FloatSegmentBinaryWriter.QuantizationType format, out float scale, out float offset)
        {
            float minValue;
            float maxValue;

            GetMinMax(segment, out minValue, out maxValue);
            GetQuantizedScaleOffset(minValue, maxValue, format, out scale, out offset);
        }

        /// <summary>
        /// Scans key values for the extremes; an empty segment leaves minValue at float.MaxValue
        /// and maxValue at float.MinValue.
        /// </summary>
        private void GetMinMax(IFloatSegment segment, out float minValue, out float maxValue)
        {
            minValue = float.MaxValue;
            maxValue = float.MinValue;

            foreach (var key in segment.Keys)
            {
                if (key.Value < minValue) minValue = key.Value;
                if (maxValue < key.Value) maxValue = key.Value;
            }
        }

        /// <summary>
        /// Compact encodings map the value range linearly onto their integer codes. Offset is the
        /// minimum, so it maps to 0, and scale is the range divided by the largest code, so the
        /// maximum maps to that code. For example, min 2 and max 10 with UnifiedHermite32 give
        /// scale 8 / 4095, and a value of 10 becomes 4095. Wide encodings use scale 1 and offset 0,
        /// leaving values unchanged.
        /// </summary>
        private void GetQuantizedScaleOffset(
            float minValue, float maxValue, FloatSegmentBinaryWriter.QuantizationType format,
            out float scale, out float offset)
        {
            switch (format)
            {
                case FloatSegmentBinaryWriter.QuantizationType.Hermite48:
                case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite48:
                    scale = (maxValue - minValue) / ushort.MaxValue;
                    offset = minValue;
                    break;

                case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite32:
                    scale = (maxValue - minValue) / 0xFFF;
                    offset = minValue;
                    break;

                case FloatSegmentBinaryWriter.QuantizationType.Hermite64:
                    scale = (maxValue - minValue) / ((1 << 20) - 1);
                    offset = minValue;
                    break;

                case FloatSegmentBinaryWriter.QuantizationType.StepLinear32:
                    scale = (maxValue - minValue) / ((1 << 20) - 1);
                    offset = minValue;
                    break;

                case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite96:
                    scale = 1.0f;
                    offset = 0.0f;
                    break;

                case FloatSegmentBinaryWriter.QuantizationType.StepLinear64:
                    scale = 1.0f;
                    offset = 0.0f;
                    break;

                case FloatSegmentBinaryWriter.QuantizationType.Hermite128:
                    scale = 1.0f;
                    offset = 0.0f;
                    break;

                default: Ensure.Operation.True(false); scale = 1.0f; offset = 0.0f; break;
            }
        }

        /// <summary>
        /// Lists the candidate encodings in the order GetQuantizationType tries them. Segments
        /// whose keys all have equal in and out slopes get only the three unified encodings. Being
        /// an iterator, it calls GetKeyType only when enumeration starts. An unrecognised key type
        /// yields no candidates.
        /// </summary>
        private IEnumerable<FloatSegmentBinaryWriter.QuantizationType> GetQuantizedTypes(IFloatSegment segment)
        {
            var type = GetKeyType(segment);

            switch (type)
            {
                case KeyType.Hermite:
                    yield return FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite32;
                    yield return FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite48;
                    yield return FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite96;
                    yield return FloatSegmentBinaryWriter.QuantizationType.Hermite48;
                    yield return FloatSegmentBinaryWriter.QuantizationType.Hermite64;
                    yield return FloatSegmentBinaryWriter.QuantizationType.Hermite128;
                    break;

                case KeyType.UnifiedHermite:
                    yield return FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite32;
                    yield return FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite48;
                    yield return FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite96;
                    break;

                case KeyType.StepLinear:
                    yield return FloatSegmentBinaryWriter.QuantizationType.StepLinear32;
                    yield return FloatSegmentBinaryWriter.QuantizationType.StepLinear64;
                    break;

                default:
                    Ensure.Operation.True(false);
                    break;
            }
        }

        /// <summary>
        /// Returns total key bits: bits per key, judged from the first key's encoding, times the
        /// key count. Split keys from unified encodings therefore count separately, so six
        /// UnifiedHermite48 keys cost 288 bits. First needs at least one key.
        /// </summary>
        int GetSegmentSize(IFloatSegment segment)
        {
            int size = 0;

            var key = segment.Keys.First();
            if (key is IQuantizedKey)
            {
                size = GetSize(((IQuantizedKey)key).Type);
            }
            else if (key is IHermiteFloatKey)
            {
                size = 128;
            }
            else if (key is IStepFloatKey)
            {
                size = 64;
            }
            else if (key is ILinearFloatKey)
            {
                size = 64;
            }
            else
            {
                Ensure.Operation.True(false);
            }

            return size * segment.Keys.Count;
        }

        /// <summary>
        /// Bits per key for each encoding, matching the costs GetQuantizationType compares.
        /// </summary>
        int GetSize(FloatSegmentBinaryWriter.QuantizationType type)
        {
            switch (type)
            {
                case FloatSegmentBinaryWriter.QuantizationType.Hermite128: return 128;
                case FloatSegmentBinaryWriter.QuantizationType.Hermite64: return 64;
                case FloatSegmentBinaryWriter.QuantizationType.Hermite48: return 48;
                case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite96: return 96;
                case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite48: return 48;
                case FloatSegmentBinaryWriter.QuantizationType.UnifiedHermite32: return 32;
                case FloatSegmentBinaryWriter.QuantizationType.StepLinear64: return 64;
                case FloatSegmentBinaryWriter.QuantizationType.StepLinear32: return 32;

                default: Ensure.Operation.True(false); return 0;
            }
        }

        /// <summary>
        /// Classifies a segment by its runtime class. A Hermite segment counts as UnifiedHermite
        /// only when every key has equal in and out slopes, and the scan stops at the first key
        /// that differs. Step and linear segments share one class. The cast assumes every key of a
        /// Hermite segment implements IHermiteFloatKey.
        /// </summary>
        KeyType GetKeyType(IFloatSegment curve)
        {
            if (curve is HermiteFloatSegment)
            {
                foreach (var key in curve.Keys)
                {
                    var hermiteKey = (IHermiteFloatKey)key;
                    if (hermiteKey.InSlope != hermiteKey.OutSlope)
                    {
                        return KeyType.Hermite;
                    }
                }

                return KeyType.UnifiedHermite;
            }
            else if (curve is StepFloatSegment)
            {
                return KeyType.StepLinear;
            }
            else if (curve is LinearFloatSegment)
            {
                return KeyType.StepLinear;
            }

            Ensure.Operation.True(false);
            return KeyType.Hermite;
        }

        /// <summary>
        /// Holds the limit TestFit applies: whether error is measured relative to the segment's
        /// value range or absolutely, the limit itself, and the sampling density per frame.
        /// </summary>
        public class Tolerance
        {
            public enum ErrorType : int
            {
                Relative,
                Absolute
            }

            ErrorType type;
            float value;
            AnimationDccToolExportOption.AnimationBakeOption.FramePrecisionType frameStep;

            public ErrorType Type { get { return type; } set { type = value; } }

            public float Value { get { return this.value; } set { this.value = value; } }

            public AnimationDccToolExportOption.AnimationBakeOption.FramePrecisionType FramePrecision
            {
                get { return this.frameStep; }
                set { this.frameStep = value; }
            }

            /// <summary>
            /// Maps quality 0 to 9 onto a relative limit, measured as a fraction of the segment's
            /// key value range. Quality 0 gives float.MaxValue, which any finite error passes, and
            /// quality 9 gives 0, which only exact matches pass. Quality 4 allows 0.1, so a segment
            /// spanning 0 to 50 may deviate by 5.
            /// </summary>
            public static Tolerance ForScaleTranslate(
                int quantizeQuality, AnimationDccToolExportOption.AnimationBakeOption.FramePrecisionType precision)
            {
                Ensure.Argument.True(quantizeQuality >= 0 && quantizeQuality <= 9);
                var values = new float[] {
                    float.MaxValue,
                     0.4f,
                     0.3f,
                     0.2f,
                     0.1f,
                     0.06f,
                     0.03f,
                     0.01f,
                     0.005f,
                     0.0f,
                };

                return new Tolerance
                {
                    Type = Tolerance.ErrorType.Relative,
                    Value = values[quantizeQuality],
                    FramePrecision = precision
                };
            }

            /// <summary>
            /// Uses the same quality scale but with an absolute limit in the curve's own units,
            /// independent of the value range; quality 4 allows a deviation of 0.2 at every sample.
            /// </summary>
            public static Tolerance ForRotate(
                int quantizeQuality, AnimationDccToolExportOption.AnimationBakeOption.FramePrecisionType precision)
            {
                Ensure.Argument.True(quantizeQuality >= 0 && quantizeQuality <= 9);

                var values = new float[]
                {
                   float.MaxValue,
                    0.5f,
                    0.4f,
                    0.3f,
                    0.2f,
                    0.1f,
                    0.05f,
                    0.01f,
                    0.005f,
                    0.0f,
                };

                return new Tolerance
                {
                    Type = Tolerance.ErrorType.Absolute,
                    Value = values[quantizeQuality],
                    FramePrecision = precision
                };
            }
        }

        /// <summary>
        /// Key families that GetQuantizedTypes picks candidates from; UnifiedHermite means every
        /// key's in and out slopes are equal.
        /// </summary>
        enum KeyType : int
        {
            Hermite,
            UnifiedHermite,
            StepLinear,
        }
    }
}
