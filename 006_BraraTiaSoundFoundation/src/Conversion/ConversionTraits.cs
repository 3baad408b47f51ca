/*
 * Holds the byte-order setting a content converter works with: a single flag, set in the
 * constructor and readable but not changeable afterwards.
 */
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// コンテンツコンバーターの改変の動作に関する情報を扱います。
    /// </summary>
    public class ConversionTraits
    {
        #region フィールド

        /// <summary>
        /// Given its value only by the constructor, so the false initializer is always overwritten.
        /// </summary>
        private bool isLittleEndian = false;

        #endregion

        #region コンストラクター

        /// <summary>
        /// ConversionTraitsクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="isLittleEndian">リトルエンディアンかどうか</param>
        public ConversionTraits( bool isLittleEndian )
        {
            this.isLittleEndian = isLittleEndian;
        }

        #endregion

        #region プロパティー

        /// <summary>
        /// リトルエンディアンかどうかを示す値を取得します。
        /// </summary>
        public bool IsLittleEndian
        {
            get
            {
                return this.isLittleEndian;
            }
        }

        #endregion
    }
}
