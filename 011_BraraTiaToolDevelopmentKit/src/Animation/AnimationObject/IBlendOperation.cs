using System;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    /// <summary>
    /// アニメーションの演算を行うオペレーションを保持するクラスです。
    /// </summary>
    public interface IBlendOperation : INamedObject
    {
        /// <summary>
        /// 演算時に数値変換を行うかを表す値を取得または設定します。
        /// </summary>
        bool WithConversion { get; set; }

        /// <summary>
        /// <see cref="dst"/> と <see cref="src"/> のブレンド演算を行います。
        /// <see cref="dst"/> にポインタでブレンド結果が格納されます。
        /// </summary>
        /// <param name="dst">演算結果が格納される変数です。</param>
        /// <param name="src">AccessGroup.GetAnimationPointer で取得したポインタです。</param>
        /// <param name="weight">演算の結果を演算結果 <paramref name="dst"/> に反映する重み付け値です。</param>
        /// <param name="byteSize">型のサイズです。</param>
        /// <param name="overrideFlag">上書きした回数が奇数かを表す値です。スタンダード更新方法では、値を無視できます。</param>
        void Blend(ref object dst, object src, float weight, int byteSize, bool overrideFlag);

        /// <summary>
        /// <see cref="dst"/> と <see cref="src"/> のブレンド演算を行います。
        /// ただし、演算の前に、必ず数値変換を行います。
        /// </summary>
        /// <param name="dst">演算結果が格納される変数です。</param>
        /// <param name="src">AccessGroup.GetAnimationPointer で取得したポインタです。</param>
        /// <param name="weight">演算の結果を演算結果 <paramref name="dst"/> に反映する重み付け値です。</param>
        /// <param name="byteSize">型のサイズです。</param>
        /// <param name="overrideFlag">上書きした回数が奇数かを表す値です。スタンダード更新方法では、値を無視できます。</param>
        void BlendOnConverted(ref object dst, object src, float weight, int byteSize, bool overrideFlag);

        /// <summary>
        /// 対象の <paramref name="result"/> を何らかの数値に変換した数値を返します。
        /// </summary>
        /// <param name="result">変換先の数値です。</param>
        void Convert(ref object result);

        /// <summary>
        /// 対象の <paramref name="result"/> を何らかの数値に変換した数値を返します。
        /// 対象が数値に変換できない場合、false を返します。
        /// </summary>
        /// <param name="result">変換先の数値です。</param>
        /// <returns> true なら変換成功で、false なら変換失敗です。</returns>
        bool BackwardConvert(ref object result);
    }
}
