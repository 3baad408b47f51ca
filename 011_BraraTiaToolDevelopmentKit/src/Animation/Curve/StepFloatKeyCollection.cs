namespace BraraTia.ToolDevelopmentKit.Animation.Curve {
    /// <summary>
    /// Insert, and Add through it, accepts only step keys, so this indexer can read each key back.
    /// </summary>
    internal class StepFloatKeyCollection : FloatKeyCollection, IStepFloatKeyCollection {
        public new IStepFloatKey this[int index] {
            get { return (IStepFloatKey)base[index]; }
            set { base[index] = value; }
        }

        public override void Insert(int index, IFloatKey key) {
            Ensure.Argument.True(key is IStepFloatKey);
            base.Insert(index, key);
        }
    }
}
