namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Rgba モデルの情報を持った色のインターフェースです。
    /// </summary>
    public interface IRgbaColor : IColor
    {
        /// <summary>
        /// R(赤) の色成分を格納します。
        /// </summary>
        new float R { get; set; }

        /// <summary>
        /// B(青) の色成分を格納します。
        /// </summary>
        new float B { get; set; }

        /// <summary>
        /// G(緑) の色成分を格納します。
        /// </summary>
        new float G { get; set; }

        /// <summary>
        /// A(アルファ) の色成分を格納します。
        /// </summary>
        new float A { get; set; }

        /// <summary>
        /// Rgb + Alpha 色モデルで新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="r"> RGB モデルにおける、R(赤) の値です。</param>
        /// <param name="g"> RGB モデルにおける、G(緑) の値です。</param>
        /// <param name="b"> RGB モデルにおける、B(青) の値です。</param>
        /// <param name="a"> アルファ値です。 </param>
        void Set(float r, float g, float b, float a);

        /// <summary>
        /// 指定された <see cref="IRgbaColor"/> で <see cref="IRgbaColor"/> の状態を上書きします。
        /// </summary>
        /// <param name="source"> <see cref="IRgbaColor"/> を設定するためのインスタンスです。 </param>
        void Set(IRgbaColor source);

        /// <summary>
        /// Hsva 色モデルに変換します。
        /// </summary>
        /// <returns> Hsva モデルです。 </returns>
        IHsvaColor ToHsvaColor();
    }
}
