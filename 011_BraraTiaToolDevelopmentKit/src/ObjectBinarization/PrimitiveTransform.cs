/*
 * Converts a Transform into a fixed-size struct image by writing its Scale, Rotate and Translate
 * one after another with a vector3 converter. It also reports the size, alignment and type names
 * that a binary writer needs for this struct.
 */
namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// トランスフォームのコンバータを取得します。
    /// </summary>
    public class PrimitiveTransform : IPrimitiveConverter
    {
        /// <summary>
        /// プリミティブ サイズを取得します。
        /// </summary>
        public uint PrimitiveSize
        {
            // PrimitiveSize is 4 × NumVectors = 4 × 9 = 36 bytes, and ToBytes sizes its buffer
            // from it.
            get { return 4 * NumVectors; }
        }

        /// <summary>
        /// プリミティブ アライメントを取得します。
        /// </summary>
        public uint PrimitiveAlign
        {
            get { return 4; }
        }

        /// <summary>
        /// 構造体かどうかを取得します。
        /// </summary>
        public bool IsStruct
        {
            get { return true; }
        }

        private const uint NumVectors = 9;
        private readonly PrimitiveVector3 vector3 = new PrimitiveVector3();

        /// <summary>
        /// 配列オブジェクトをバイト配列に変換します。
        /// </summary>
        /// <param name="obj">配列オブジェクト。</param>
        /// <returns>
        /// バイト配列。
        /// <paramref name="obj"/> が <c>null</c> の場合、0 で埋められたバイト配列が返却されます。
        /// </returns>
        public byte[] ToBytes(object obj)
        {
            Transform transform;

            if (obj != null)
            {
                transform = obj as Transform;
                // A non-null object that is not a Transform fails here instead of being written as
                // a default value.
                Ensure.Operation.ObjectNotNull(transform);
            }
            else
            {
                // A null input is written as a default-constructed Transform.
                transform = new Transform();
            }

            var data = new byte[PrimitiveSize];
            // Each block starts one vector3 size after the previous one: Scale at 0, Rotate at
            // offset, Translate at 2 × offset. CopyTo throws if a block would run past the 36-byte
            // buffer.
            uint offset = this.vector3.PrimitiveSize;

            this.vector3.ToBytes(transform.Scale)    .CopyTo(data, 0);
            this.vector3.ToBytes(transform.Rotate)   .CopyTo(data, offset);
            this.vector3.ToBytes(transform.Translate).CopyTo(data, offset * 2);

            return data;
        }

        /// <summary>
        /// プリミティブの型名を取得します。
        /// </summary>
        /// <returns>型名。</returns>
        public string GetTypeString()
        {
            return "nw::math::Transform3";
        }
        /// <summary>
        /// リソース型名を取得します。
        /// </summary>
        /// <returns>型名。</returns>
        public string GetResString()
        {
            return "nw::math::ResTransform3";
        }
    }

}
