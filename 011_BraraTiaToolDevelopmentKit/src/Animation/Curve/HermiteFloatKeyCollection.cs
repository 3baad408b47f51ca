/*
 * Exposes a FloatKeyCollection whose indexer reads and writes Hermite keys, casting each stored
 * key when it is read; Insert only forwards to the base.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Curve {
    internal class HermiteFloatKeyCollection : FloatKeyCollection, IHermiteFloatKeyCollection {
        public new IHermiteFloatKey this[int index] {
            get { return (IHermiteFloatKey)base[index]; }
            set { base[index] = value; }
        }

        public override void Insert(int index, IFloatKey key) {
            base.Insert(index, key);
        }
    }
}
