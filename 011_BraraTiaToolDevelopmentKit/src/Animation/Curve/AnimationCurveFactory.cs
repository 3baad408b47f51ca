/*
 * Maps seven names to methods that each return a new default-constructed curve, segment or key as
 * object. The base NameFactory constructor calls BuildDictionary once to fill its lookup, and
 * Create(name) then finds the method for a name and calls it, rejecting unknown names.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Curve {
    using Factory;

    public class AnimationCurveFactory : NameFactory<object>, IAnimationCurveFactory {
        /// <summary>
        /// Each name must be distinct, because Dictionary.Add throws ArgumentException on a
        /// repeated key, and that would make constructing the factory fail.
        /// </summary>
        protected override void BuildDictionary(System.Collections.Generic.IDictionary<string, CreateMethod> dictionary) {
            dictionary.Add("SegmentsCurve", CreateSegmentCurve);
            dictionary.Add("StepSegment", CreateStepSegment);
            dictionary.Add("LinearSegment", CreateLinearSegment);
            dictionary.Add("HermiteSegment", CreateHermiteSegment);
            dictionary.Add("StepKey", CreateStepKey);
            dictionary.Add("LinearKey", CreateLinearKey);
            dictionary.Add("HermiteKey", CreateHermiteKey);
        }
        private static object CreateSegmentCurve() { return new SegmentsFloatCurve(); }
        private static object CreateStepSegment() { return new StepFloatSegment(); }
        private static object CreateLinearSegment() { return new LinearFloatSegment(); }
        private static object CreateHermiteSegment() { return new HermiteFloatSegment(); }
        private static object CreateStepKey() { return new StepFloatKey(); }
        private static object CreateLinearKey() { return new LinearFloatKey(); }
        private static object CreateHermiteKey() { return new HermiteFloatKey(); }
    }
}
