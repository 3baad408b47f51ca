/*
 * Narrows FloatKeyCollection to easing keys: reads cast each stored key to IEasingFloatKey, while
 * writes and inserts go through the base so its handler wiring and sort flag stay in step.
 */
namespace BraraTia.ToolDevelopmentKit.Animation.Curve
{
    /// <summary>
    /// IEasingFloatKeyCollection を実装する
    /// </summary>
    internal class EasingFloatKeyCollection :
        FloatKeyCollection,
        IEasingFloatKeyCollection
    {
        /// <summary>
        /// 指定したインデックスにある要素を取得または設定します。
        /// </summary>
        public new IEasingFloatKey this[int index]
        {
            get
            {
                // Throws InvalidCastException if a non-easing IFloatKey was stored, since Insert
                // accepts any IFloatKey.
                return (IEasingFloatKey)base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// 指定したインデックスの位置に、指定した要素を挿入します。
        /// </summary>
        /// <param name="index">添え字。</param>
        /// <param name="key">挿入するキー。</param>
        public override void Insert( int index, IFloatKey key )
        {
            base.Insert( index, key );
        }
    }
}
