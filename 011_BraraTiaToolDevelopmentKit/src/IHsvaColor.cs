namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Hsva モデルの情報を持った色のインターフェースです。
    /// </summary>
    public interface IHsvaColor : IColor
    {
        /// <summary>
        /// H(色相) の色成分を格納します。
        /// </summary>
        new float H { get; set; }

        /// <summary>
        /// S(彩度) の色成分を格納します。
        /// </summary>
        new float S { get; set; }

        /// <summary>
        /// V(明度) の色成分を格納します。
        /// </summary>
        new float V { get; set; }

        /// <summary>
        /// Hsv 色モデルで新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="h"> HSV モデルにおける、H(色相) の値です。 </param>
        /// <param name="s"> HSV モデルにおける、S(彩度) の値です。 </param>
        /// <param name="v"> HSV モデルにおける、V(明暗) の値です。 </param>
        /// <param name="a"> アルファ値です。 </param>
        void Set(float h, float s, float v, float a);

        /// <summary>
        /// 指定された <see cref="IHsvaColor"/> で <see cref="IHsvaColor"/> の状態を上書きします。
        /// </summary>
        /// <param name="source"> <see cref="IHsvaColor"/> を設定するためのインスタンスです。 </param>
        void Set(IHsvaColor source);

        /// <summary>
        /// Rgba 色モデルに変換します。
        /// </summary>
        /// <returns> Rgba モデルです。 </returns>
        IRgbaColor ToRgbaColor();
    }
}
