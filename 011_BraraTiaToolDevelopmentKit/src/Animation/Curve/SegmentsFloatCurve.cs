/*
 * Evaluates a float curve built from an ordered list of segments, extending it before its first
 * frame and after its last frame by a chosen repeat method. Evaluate returns DefaultValue when
 * there are no segments. Otherwise it builds an EvalInfo that folds the frame into the curve's
 * span, uses the pre-repeat method for frames before StartFrame and the post-repeat method for all
 * others, and finds the segment for the folded frame. Segment lookup stores the last matched index
 * in a field, so evaluation changes object state. The start and end frames are read from the
 * segments, never stored.
 */
using System;
using System.Text;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Animation.Curve {
    public class SegmentsFloatCurve : FloatCurve, ISegmentsFloatCurve {
        private int lastSegmentIndex;
        private readonly FloatSegmentCollection segments = new FloatSegmentCollection();

        public SegmentsFloatCurve() {
        }
        public SegmentsFloatCurve(ISegmentsFloatCurve source) {
            Set(source);
        }

        /// <summary>
        /// Both frame bounds come from the segments, and their setters discard the value. An empty
        /// curve reports 0 for both.
        /// </summary>
        public override float StartFrame {
            get {
                if (IsSegmentsEmpty()) {
                    return 0;
                }
                return Segments[0].GetStartFrame();
            }
            set { }
        }
        public override float EndFrame {
            get {
                if (IsSegmentsEmpty()) {
                    return 0;
                }
                return Segments.GetLastSegment().GetStartFrame() + Segments.GetLastSegment().GetDuration();
            }
            set { }
        }
        /// <summary>
        /// The curve is constant only when it has exactly one segment and that segment holds
        /// exactly one key.
        /// </summary>
        public override bool IsConstant {
            get {
                if (Segments.Count == 1) {
                    return Segments[0].Keys.Count == 1;
                } else {
                    return false;
                }
            }
        }
        public IFloatSegmentCollection Segments {
            get { return segments; }
        }

        public override object Clone() {
            return new SegmentsFloatCurve(this);
        }

        public override void Set(object source) {
            Set(source as IAnimationCurve);
        }
        /// <summary>
        /// Expects another segment curve. It copies the repeat methods and the default value, then
        /// copies the source's segments into this curve's own collection through
        /// ListUtility.CloneCopy.
        /// </summary>
        public override void Set(IAnimationCurve curve) {
            ISegmentsFloatCurve segmentCurve = curve as ISegmentsFloatCurve;
            PreRepeatMethod = segmentCurve.PreRepeatMethod;
            PostRepeatMethod = segmentCurve.PostRepeatMethod;
            DefaultValue = segmentCurve.DefaultValue;
            ListUtility.CloneCopy(segmentCurve.Segments, Segments);
        }

        /// <summary>
        /// For frames strictly between StartFrame and EndFrame the span count is 0 and the regular
        /// frame equals the frame. Every repeat method then gives the plain segment value, so the
        /// choice only matters outside that range.
        /// </summary>
        public override float Evaluate(float frame) {
            if (IsSegmentsEmpty()) {
                return DefaultValue;
            }
            EvalInfo info = new EvalInfo(this, frame);
            AnimationCurveRepeatMethod method = GetRepeatMethod(frame);
            return EvalRepeatMethod(info, method);
        }

        /// <summary>
        /// Visits the segments in collection order and, within each segment, its keys in collection
        /// order.
        /// </summary>
        public override void VisitKeys(AnimationVisitKeyDelegate visitor) {
            foreach (IFloatSegment segment in Segments) {
                foreach (IFloatKey key in segment.Keys) {
                    visitor(key);
                }
            }
        }

        public override string ToString() {
            StringBuilder builder = new StringBuilder();
            builder.Append("SegmentsFloatCurve(");
            builder.AppendFormat("PreRepeatMethod[{0}]", PreRepeatMethod);
            builder.AppendFormat(" PostRepeatMethod[{0}]", PostRepeatMethod);
            builder.AppendFormat(" DefaultValue[{0}]", DefaultValue);
            foreach (IFloatSegment segment in Segments) {
                builder.Append(" ");
                builder.Append(segment.ToString());
            }
            builder.Append(")");
            return builder.ToString();
        }
        public override bool Equals(object other) {
            if (ReferenceEquals(null, other)) {
                return false;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }
            if (other.GetType() != GetType()) {
                return false;
            }
            return Equals(other as SegmentsFloatCurve);
        }
        /// <summary>
        /// XOR makes this hash ignore segment order, which still agrees with the order-sensitive
        /// Equals, since equal curves have the same segments.
        /// </summary>
        public override int GetHashCode() {
            int hashCode = base.GetHashCode();
            hashCode ^= DefaultValue.GetHashCode();
            foreach (IFloatSegment segment in segments) {
                hashCode ^= segment.GetHashCode();
            }
            return hashCode;
        }

        /// <summary>
        /// Compares the cheap fields and the segment count first, then the segments pair by pair in
        /// order.
        /// </summary>
        protected bool Equals(SegmentsFloatCurve other) {
            if (PreRepeatMethod != other.PreRepeatMethod ||
                    PostRepeatMethod != other.PostRepeatMethod ||
                    DefaultValue != other.DefaultValue ||
                    Segments.Count != other.Segments.Count) {
                return false;
            }
            for (int i = 0; i < Segments.Count; ++i) {
                if (!Segments[i].Equals(other.Segments[i])) {
                    return false;
                }
            }
            return true;
        }

        private float EvalRepeatMethod(EvalInfo info, AnimationCurveRepeatMethod method) {
            switch (method) {
            case AnimationCurveRepeatMethod.None:
                return EvalNone(info);
            case AnimationCurveRepeatMethod.Repeat:
                return EvalRepeat(info);
            case AnimationCurveRepeatMethod.Mirror:
                return EvalMirror(info);
            case AnimationCurveRepeatMethod.RelativeRepeat:
                return EvalRelativeRepeat(info);
            }
            // A repeat method that none of the cases handles evaluates to DefaultValue.
            return DefaultValue;
        }
        private bool IsSegmentsValid() {
            return Segments.IsSequenceValid();
        }
        private bool IsSegmentsEmpty() {
            return Segments.Count == 0;
        }
        private AnimationCurveRepeatMethod GetRepeatMethod(float frame) {
            if (frame < StartFrame) {
                return PreRepeatMethod;
            }
            return PostRepeatMethod;
        }

        private float EvalNone(EvalInfo info) {
            // Outside the segments, the curve holds its first or last key value, with that
            // segment's Scale and Offset applied.
            if (info.Frame < GetSegmentStartFrame()) {
                return GetSegmentStartValue();
            }
            if (GetSegmentEndFrame() < info.Frame) {
                return GetSegmentEndValue();
            }
            return EvalSegment(info.Frame);
        }
        private float EvalRepeat(EvalInfo info) {
            return EvalSegment(info.RegularFrame);
        }
        private float EvalMirror(EvalInfo info) {
            // Even span counts play forward and odd ones play backward. With start 10, duration 20
            // and frame 35, the count is 1, so the curve is read at 30 - 15 + 10 = 25.
            if (info.IsSpanNumberEven()) {
                return EvalSegment(info.RegularFrame);
            }
            return EvalSegment(info.RegularMirrorFrame);
        }
        private float EvalRelativeRepeat(EvalInfo info) {
            // Each span is shifted by the net change across the whole curve. If the curve goes
            // from 0 to 5, a frame two spans later reads its regular frame plus 10, and one span
            // earlier reads it minus 5.
            float offset = GetSegmentEndValue() - GetSegmentStartValue();
            int number = info.DurationNumber;
            float frame = info.RegularFrame;
            return EvalSegment(frame) + offset * number;
        }

        /// <summary>
        /// Picks the last segment whose start frame is at or before the frame, then evaluates that
        /// segment at the frame.
        /// </summary>
        private float EvalSegment(float frame) {
            int startIndex = 0;
            // When the cached segment starts at or before the frame, the search begins just after
            // it. For example, with segments starting at 0, 10 and 20, a cached index of 0 and
            // frame 15, the search starts at index 1 and stops at 2, because 15 < 20. It picks
            // segment 1 and caches it. If no later segment starts after the frame, the last
            // segment is used and the cache is left unchanged. The Count check guards against a
            // stale cache after segments have been removed.
            if (lastSegmentIndex < Segments.Count &&
                    Segments[lastSegmentIndex].GetStartFrame() <= frame) {
                startIndex = lastSegmentIndex + 1;
            }
            int segmentNumber = Segments.Count - 1;
            for (int i = startIndex; i < Segments.Count; ++i) {
                if (frame < Segments[i].GetStartFrame()) {
                    segmentNumber = i - 1;
                    lastSegmentIndex = segmentNumber;
                    break;
                }
            }
            return Segments[segmentNumber].Evaluate(frame);
        }

        private bool IsFrameInSegmentRange(float frame) {
            return GetSegmentStartFrame() <= frame && frame <= GetSegmentEndFrame();
        }
        private float GetSegmentStartFrame() {
            return Segments.GetFirstSegment().GetStartFrame();
        }
        private float GetSegmentEndFrame() {
            return Segments.GetLastSegment().GetStartFrame() + Segments.GetLastSegment().GetDuration();
        }
        private float GetSegmentStartValue() {
            // Assumes the first segment has at least one key. The segment's Scale and Offset
            // apply, as in the segment's own Evaluate.
            IFloatSegment segment = Segments.GetFirstSegment();
            return segment.Keys[0].Value * segment.Scale + segment.Offset;
        }
        /// <summary>
        /// Assumes the last segment has at least one key, and applies that segment's Scale and
        /// Offset, as the start value does.
        /// </summary>
        private float GetSegmentEndValue() {
            IFloatSegment segment = Segments.GetLastSegment();
            IFloatKeyCollection keys = segment.Keys;
            int lastKeyIndex = keys.Count - 1;
            return keys[lastKeyIndex].Value * segment.Scale + segment.Offset;
        }
    }
}
