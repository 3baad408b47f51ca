/*
 * Builds fixed sample curve data for the graph view. Each method creates a new segment or curve
 * and fills it with hard-coded keys added in ascending order of their first argument. The
 * Build…Curve methods each wrap exactly one of the Hermite segments below, so calling one builds a
 * fresh segment as well.
 */
using BraraTia.ToolDevelopmentKit.Animation.Curve;

namespace BraraTia.ToolDevelopmentKit.Windows
{

    public static class GraphSampleCurveBuilder
    {
        /// <summary>
        /// Seven linear keys whose first arguments run 210 to 270 in steps of 10 and whose values
        /// rise from 10 to 50 and then drop to 20.
        /// </summary>
        public static ILinearFloatSegment BuildLinearFloatSegment()
        {
            var segment = new LinearFloatSegment();

            // The base b shifts every key's first argument, so this data sits apart from the step
            // sample (base 100) and the Hermite samples (base 0).
            float b = +200;
            segment.Keys.Add(new LinearFloatKey(b + 10, 10));
            segment.Keys.Add(new LinearFloatKey(b + 20, 20));
            segment.Keys.Add(new LinearFloatKey(b + 30, 20));
            segment.Keys.Add(new LinearFloatKey(b + 40, 30));
            segment.Keys.Add(new LinearFloatKey(b + 50, 50));
            segment.Keys.Add(new LinearFloatKey(b + 60, 50));
            segment.Keys.Add(new LinearFloatKey(b + 70, 20));

            return segment;
        }

        /// <summary>
        /// Uses the same seven values as the linear sample, but with first arguments from 110 to
        /// 170.
        /// </summary>
        public static IStepFloatSegment BuildStepFloatSegment()
        {
            var segment = new StepFloatSegment();

            float b = +100;
            segment.Keys.Add(new StepFloatKey(b + 10, 10));
            segment.Keys.Add(new StepFloatKey(b + 20, 20));
            segment.Keys.Add(new StepFloatKey(b + 30, 20));
            segment.Keys.Add(new StepFloatKey(b + 40, 30));
            segment.Keys.Add(new StepFloatKey(b + 50, 50));
            segment.Keys.Add(new StepFloatKey(b + 60, 50));
            segment.Keys.Add(new StepFloatKey(b + 70, 20));

            return segment;
        }

        /// <summary>
        /// Six keys at 5, 15, 25, 35, 40, 55, with uneven spacing: 35 to 40 is a 5 gap and 40 to 55
        /// is a 15 gap. The third key uses the two-argument constructor and the others pass two
        /// extra numbers.
        /// </summary>
        public static IHermiteFloatSegment BuildHermiteFloatSegment1()
        {
            var segment = new HermiteFloatSegment();

            float b = +0;
            // The values for this sample are 10, 50, 30, 40, 20, 50.
            segment.Keys.Add(new HermiteFloatKey(b + 5, 10, -1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 15, 50, 1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 25, 30));
            segment.Keys.Add(new HermiteFloatKey(b + 35, 40, 0, 1));
            segment.Keys.Add(new HermiteFloatKey(b + 40, 20, 1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 55, 50, 0, -1));

            return segment;
        }

        /// <summary>
        /// Same first arguments and extra numbers as BuildHermiteFloatSegment1, with values 50, 10,
        /// 30, 10, 50, 20.
        /// </summary>
        public static IHermiteFloatSegment BuildHermiteFloatSegment2()
        {
            var segment = new HermiteFloatSegment();

            float b = +0;
            segment.Keys.Add(new HermiteFloatKey(b + 5, 50, -1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 15, 10, 1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 25, 30));
            segment.Keys.Add(new HermiteFloatKey(b + 35, 10, 0, 1));
            segment.Keys.Add(new HermiteFloatKey(b + 40, 50, 1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 55, 20, 0, -1));

            return segment;
        }

        /// <summary>
        /// Same layout again, with values 50, 40, 10, 30, 10, 20.
        /// </summary>
        public static IHermiteFloatSegment BuildHermiteFloatSegment3()
        {
            var segment = new HermiteFloatSegment();

            float b = 0;
            segment.Keys.Add(new HermiteFloatKey(b + 5, 50, -1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 15, 40, 1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 25, 10));
            segment.Keys.Add(new HermiteFloatKey(b + 35, 30, 0, 1));
            segment.Keys.Add(new HermiteFloatKey(b + 40, 10, 1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 55, 20, 0, -1));

            return segment;
        }

        /// <summary>
        /// Same layout with values kept between 0 and 1: 1, 0, 0.5, 0, 1, 0.
        /// </summary>
        public static IHermiteFloatSegment BuildHermiteFloatSegmentOne1()
        {
            var segment = new HermiteFloatSegment();

            float b = 0;
            segment.Keys.Add(new HermiteFloatKey(b + 5, 1.0f, -1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 15, 0.0f, 1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 25, 0.5f));
            segment.Keys.Add(new HermiteFloatKey(b + 35, 0.0f, 0, 1));
            segment.Keys.Add(new HermiteFloatKey(b + 40, 1.0f, 1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 55, 0.0f, 0, -1));

            return segment;
        }

        /// <summary>
        /// Same 0-to-1 layout with values 0, 1, 0.5, 1, 0.5, 1.
        /// </summary>
        public static IHermiteFloatSegment BuildHermiteFloatSegmentOne2()
        {
            var segment = new HermiteFloatSegment();

            float b = 0;
            segment.Keys.Add(new HermiteFloatKey(b + 5, 0.0f, -1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 15, 1.0f, 1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 25, 0.5f));
            segment.Keys.Add(new HermiteFloatKey(b + 35, 1.0f, 0, 1));
            segment.Keys.Add(new HermiteFloatKey(b + 40, 0.5f, 1, 0));
            segment.Keys.Add(new HermiteFloatKey(b + 55, 1.0f, 0, -1));

            return segment;
        }

        /// <summary>
        /// Each of these curve builders holds a single segment, so its keys are exactly those of
        /// the matching Hermite builder.
        /// </summary>
        public static ISegmentsFloatCurve BuildSegmentsFloatCurve1()
        {
            var curve = new SegmentsFloatCurve();
            curve.Segments.Add(BuildHermiteFloatSegment1());
            return curve;
        }

        public static ISegmentsFloatCurve BuildSegmentsFloatCurve2()
        {
            var curve = new SegmentsFloatCurve();
            curve.Segments.Add(BuildHermiteFloatSegment2());
            return curve;
        }

        public static ISegmentsFloatCurve BuildSegmentsFloatCurve3()
        {
            var curve = new SegmentsFloatCurve();
            curve.Segments.Add(BuildHermiteFloatSegment3());
            return curve;
        }

        public static ISegmentsFloatCurve BuildSegmentsFloatCurveOne1()
        {
            var curve = new SegmentsFloatCurve();
            curve.Segments.Add(BuildHermiteFloatSegmentOne1());
            return curve;
        }

        public static ISegmentsFloatCurve BuildSegmentsFloatCurveOne2()
        {
            var curve = new SegmentsFloatCurve();
            curve.Segments.Add(BuildHermiteFloatSegmentOne2());
            return curve;
        }
    }
}
