using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    /// <summary>
    /// null を格納する場合の最小限のパラメータ値クラスです。
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    public class ObjectParameterValue<TValue>
        : ParameterValue<TValue>
    {
        /// <summary>
        /// 既定値で初期化します。
        /// </summary>
        public ObjectParameterValue()
            : base(default(TValue))
        { }
        
        /// <summary>
        /// 指定した値で初期化します。
        /// </summary>
        public ObjectParameterValue(TValue value)
            : base(value) { }

        /// <summary>
        /// 文字列から型 TValue に変換します。
        /// 参照型に対して未実装なので常に NotImplementedException 例外が投げられます。
        /// </summary>
        protected override TValue ParseInternal(string text)
        {
            // Parsing always throws, so an entry of this type loaded from XML keeps its current
            // value and the deserializer skips it.
            throw new NotImplementedException();
        }

        /// <summary>
        /// データを検証します。
        /// 何も検証しないので、常に ValidationResult.NoError を返します。
        /// </summary>
        /// <param name="value">検証する値。</param>
        /// <returns>検証結果インスタンス。</returns>
        protected override ValidationResult ValidateInternal(TValue value)
        {
            // Any value, null included, passes validation.
            return ValidationResult.NoError;
        }
    }
}
