/*
 * Reduces a requested frame to a position inside one span of a curve, so the curve can be
 * evaluated past its ends. Both constructors run CalcValues, which sets the start, duration and
 * end, then the span counts, then the in-span frames, and finally checks the result. The span
 * count says how many whole durations the frame lies after StartFrame, and the in-span ("regular")
 * frame is the frame moved back by that many durations. SegmentsFloatCurve reads these values to
 * repeat, mirror or offset its evaluation.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Curve {
    internal class EvalInfo {
        private float frame;
        private float lastFrame;
        private float regularFrame;
        private float regularLastFrame;
        private float regularMirrorFrame;
        private float startFrame;
        private float endFrame;
        private float duration;
        private int durationNumber;
        private int lastDurationNumber;

        public EvalInfo(IAnimationCurve curve, float frame) {
            CalcValues(curve, frame);
        }
        public EvalInfo(IAnimationCurve curve, IAnimationFrame animationFrame) {
            // This must be set before CalcValues, since the last-frame span values are derived
            // from it; with the frame-only constructor lastFrame stays 0 and they are derived from
            // frame 0.
            lastFrame = animationFrame.LastFrame;
            CalcValues(curve, animationFrame.Frame);
        }

        public float Frame {
            get { return frame; }
        }
        public float LastFrame {
            get { return lastFrame; }
        }
        public float RegularFrame {
            get { return regularFrame; }
        }
        public float RegularLastFrame {
            get { return regularLastFrame; }
        }
        public float RegularMirrorFrame {
            get { return regularMirrorFrame; }
        }
        public float StartFrame {
            get { return startFrame; }
        }
        public float EndFrame {
            get { return endFrame; }
        }
        public float Duration {
            get { return duration; }
        }
        public int DurationNumber {
            get { return durationNumber; }
        }
        public int LastDurationNumber {
            get { return lastDurationNumber; }
        }

        public bool IsSpanNumberEven() {
            return IntUtility.IsEven(DurationNumber);
        }

        private bool Validate() {
            if (Duration == 0) {
                return true;
            } else if (RegularFrame == EndFrame) {
                return false;
            } else {
                return true;
            }
        }

        private void CalcValues(IAnimationCurve curve, float frame) {
            SetFrame(curve, frame);
            CalcDurationNumbers();
            CalcRegularFrames();
            Ensure.Operation.True(Validate());
        }
        private void SetFrame(IAnimationCurve curve, float frame) {
            this.frame = frame;
            startFrame = curve.StartFrame;
            duration = curve.Duration;
            endFrame = StartFrame + Duration;
        }
        private void CalcDurationNumbers() {
            // Counts whole durations from StartFrame. With StartFrame 10 and Duration 20, frame 55
            // gives 45 / 20 = 2.25, which Floor makes 2, and frame 5 gives -0.25, which Floor
            // makes -1.
            durationNumber = FloatUtility.Floor((Frame - StartFrame) / Duration);
            lastDurationNumber = FloatUtility.Floor((LastFrame - StartFrame) / Duration);
        }
        private void CalcRegularFrames() {
            // Moves the frame back by whole durations into the span. Continuing the example, 55 -
            // 20 * 2 = 15 and 5 - 20 * -1 = 25, and the mirror frame for 15 is 30 - 15 + 10 = 25.
            regularFrame = Frame - Duration * DurationNumber;
            regularLastFrame = LastFrame - Duration * lastDurationNumber;
            if (regularFrame == EndFrame) {
                regularFrame = StartFrame;
            }
            if (regularLastFrame == EndFrame) {
                regularLastFrame = StartFrame;
            }
            regularMirrorFrame = EndFrame - RegularFrame + StartFrame;
        }
    }
}
