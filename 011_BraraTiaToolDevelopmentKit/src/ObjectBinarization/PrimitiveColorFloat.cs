namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// 色 (float) のコンバータを取得します。
    /// </summary>
    public class PrimitiveColorFloat : IPrimitiveConverter
    {
        /// <summary>
        /// プリミティブ サイズを取得します。
        /// </summary>
        public uint PrimitiveSize
        {
            // Four components are written back to back, so this size must equal the sum of their
            // byte lengths or CopyTo overruns the block.
            get { return 16; }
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

        /// <summary>
        /// 配列オブジェクトをバイト配列に変換します。
        /// </summary>
        /// <param name="obj">配列オブジェクト。</param>
        /// <returns>
        /// バイト配列。
        /// <paramref name="obj"/> が <c>null</c> の場合、0 で埋められたバイト配列が返却されます。
        /// <paramref name="obj"/> が配列に変換できない場合、0 で埋められたバイト配列が返却されます。
        /// </returns>
        public byte[] ToBytes(object obj)
        {
            // A null or non-RgbaColor argument is not an error; it falls back to a default
            // RgbaColor.
            RgbaColor color =  obj as RgbaColor;
            if (color == null)
            {
                color = new RgbaColor();
            }

            // The block is allocated at the full fixed size, so every converted colour yields
            // exactly PrimitiveSize bytes.
            var data = new byte[PrimitiveSize];
            int offset = 0;
            // Components go out in R, G, B, A order; the reader of the resource expects that
            // order, so do not reorder these steps.
            byte[] bytes = EndianBitConverter.GetBytes(color.R);
            bytes.CopyTo(data, offset);
            offset += bytes.Length;

            bytes = EndianBitConverter.GetBytes(color.G);
            bytes.CopyTo(data, offset);
            offset += bytes.Length;

            bytes = EndianBitConverter.GetBytes(color.B);
            bytes.CopyTo(data, offset);
            offset += bytes.Length;

            bytes = EndianBitConverter.GetBytes(color.A);
            bytes.CopyTo(data, offset);
            // The final offset is not read again; it would equal PrimitiveSize when every
            // component fills its share.
            offset += bytes.Length;
            return data;
        }

        /// <summary>
        /// プリミティブの型名を取得します。
        /// </summary>
        /// <returns>型名。</returns>
        public string GetTypeString()
        {
            return "nw::ut::FloatColor";
        }

        /// <summary>
        /// リソース型名を取得します。
        /// </summary>
        /// <returns>型名。</returns>
        public string GetResString()
        {
            return "nw::ut::ResFloatColor";
        }
    }
}
