/*
 * Exposes a FloatKeyCollection whose indexer reads and writes linear keys, casting each stored key
 * when it is read; Insert only forwards to the base.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Curve {
    internal class LinearFloatKeyCollection : FloatKeyCollection, ILinearFloatKeyCollection {
        public new ILinearFloatKey this[int index] {
            get { return (ILinearFloatKey)base[index]; }
            set { base[index] = value; }
        }

        public override void Insert(int index, IFloatKey key) {
            base.Insert(index, key);
        }
    }
}
