/*
 * Stores a key that has only a frame and a value. Clone, Set(object) and the copy constructor all
 * copy those two values through FloatKey.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Curve {
    public sealed class LinearFloatKey : FloatKey, ILinearFloatKey {
        public LinearFloatKey() { }
        public LinearFloatKey(float frame, float value) { Set(frame, value); }
        public LinearFloatKey(ILinearFloatKey source) { CopyFrom(source); }

        public override object Clone() { return new LinearFloatKey(Frame, Value); }
        public override void Set(object source) { CopyFrom(source as ILinearFloatKey); }

        private void CopyFrom(ILinearFloatKey source) { base.Set(source); }
    }
}
