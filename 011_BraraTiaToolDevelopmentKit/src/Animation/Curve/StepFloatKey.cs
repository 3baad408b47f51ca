/*
 * Stores a key that has only a frame and a value. Clone, Set(object) and the copy constructor all
 * copy those two values through FloatKey.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Curve {
    public class StepFloatKey : FloatKey, IStepFloatKey {
        public StepFloatKey() { }
        public StepFloatKey(float frame, float value) { Set(frame, value); }
        public StepFloatKey(IStepFloatKey source) { CopyFrom(source); }

        public override object Clone() { return new StepFloatKey(Frame, Value); }
        public override void Set(object source) { CopyFrom(source as IStepFloatKey); }

        private void CopyFrom(IStepFloatKey source) { base.Set(source); }
    }
}
