/*
 * Stores a curve key that has a slope entering it and another leaving it, on top of the frame and
 * value kept by FloatKey. Each slope setter raises a property-changed notification, so the
 * four-value Set raises one notification for each slope as well as whatever the base Set raises.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Curve {
    public sealed class HermiteFloatKey : FloatKey, IHermiteFloatKey {
        public HermiteFloatKey() { }
        public HermiteFloatKey(float frame, float value, float inSlope, float outSlope) { Set(frame, value, inSlope, outSlope); }
        public HermiteFloatKey(float frame, float value) { Set(frame, value, 0f, 0f); }
        public HermiteFloatKey(IHermiteFloatKey source) { CopyFrom(source); }
        private float inSlope;
        public float InSlope { get { return inSlope; } set { inSlope = value; OnPropertyChanged("InSlope"); } }
        private float outSlope;
        public float OutSlope { get { return outSlope; } set { outSlope = value; OnPropertyChanged("OutSlope"); } }

        public override object Clone() { return new HermiteFloatKey(Frame, Value, InSlope, OutSlope); }
        public override void Set(object source) { CopyFrom(source as IHermiteFloatKey); }
        public void Set(float frame, float value, float inSlope, float outSlope) { base.Set(frame, value); InSlope = inSlope; OutSlope = outSlope; }
        /// <summary>
        /// Setting only the frame and value also resets both slopes to 0, just as the two-value
        /// constructor does.
        /// </summary>
        public override void Set(float frame, float value) { Set(frame, value, 0f, 0f); }
        public override string ToString() { return string.Format("[{0} {1} {2} {3}]", Frame, Value, InSlope, OutSlope); }
        /// <summary>
        /// Only an object of exactly the same runtime type can be equal. It must then match on the
        /// base key fields and on both slopes, which are compared with exact float equality.
        /// </summary>
        public override bool Equals(object other) {
            if (ReferenceEquals(null, other)) { return false; }
            if (ReferenceEquals(this, other)) { return true; }
            if (other.GetType() != GetType()) { return false; }
            return Equals(other as HermiteFloatKey);
        }
        /// <summary>
        /// Combines the base hash with both slope hashes by XOR, so keys that compare equal also
        /// get equal hashes.
        /// </summary>
        public override int GetHashCode() { return base.GetHashCode() ^ InSlope.GetHashCode() ^ OutSlope.GetHashCode(); }

        private void CopyFrom(IHermiteFloatKey source) {
            base.Set(source);
            InSlope = source.InSlope;
            OutSlope = source.OutSlope;
        }
        private bool Equals(HermiteFloatKey other) {
            return Equals(other as FloatKey) && other.InSlope == InSlope && other.OutSlope == OutSlope;
        }
    }
}
