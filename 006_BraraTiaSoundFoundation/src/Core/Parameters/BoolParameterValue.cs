using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    /// <summary>
    /// bool 型を格納するパラメータ値クラスです。
    /// </summary>
    public class BoolParameterValue
        : ParameterValue<bool>
    {
        /// <summary>
        /// 既定値で初期化します。
        /// </summary>
        public BoolParameterValue()
            : base(false)
        { }

        /// <summary>
        /// 指定した値で初期化します。
        /// </summary>
        public BoolParameterValue(bool value)
            : base(value)
        { }

        /// <summary>
        /// BoolParameterValue を bool 型に変換します。
        /// </summary>
        public static implicit operator bool(BoolParameterValue value)
        {
            // A null reference is rejected rather than converted to false.
            Ensure.Argument.NotNull(value);

            return value.Value;
        }

        /// <summary>
        /// 文字列から型 bool に変換します。
        /// </summary>
        protected override bool ParseInternal(string text)
        {
            // Accepts "True" or "False" in any case, with surrounding white space, which matches
            // ToString output. Other text throws FormatException, and null throws
            // ArgumentNullException.
            return Boolean.Parse(text);
        }

        /// <summary>
        /// データを検証します。
        /// 渡されたキ型が、そのまま保存できるので、常に ValidationResult.NoError を返します。
        /// </summary>
        /// <param name="value">検証する値。</param>
        /// <returns>検証結果インスタンス。</returns>
        protected override ValidationResult ValidateInternal(bool value)
        {
            return ValidationResult.NoError;
        }
    }
}
