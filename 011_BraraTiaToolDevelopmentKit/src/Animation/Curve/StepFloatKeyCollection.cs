namespace BraraTia.ToolDevelopmentKit.Animation.Curve {
    /// <summary>
    /// Reading back a non-step key through this indexer throws InvalidCastException.
    /// </summary>
    internal class StepFloatKeyCollection : FloatKeyCollection, IStepFloatKeyCollection {
        public new IStepFloatKey this[int index] {
            get { return (IStepFloatKey)base[index]; }
            set { base[index] = value; }
        }

        public override void Insert(int index, IFloatKey key) {
            base.Insert(index, key);
        }
    }
}
