/*
 * Holds an int parameter with an optional inclusive range. Text becomes an int through int.Parse
 * in ParseInternal, and ValidateInternal checks a value against the stored bounds.
 */
using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    /// <summary>
    /// int 型を格納するパラメータ値クラスです。
    /// </summary>
    public class IntParameterValue
        : ParameterValue<int>
    {
        #region field

        /// <summary>
        /// The defaults span the whole Int32 range, so the two constructors without bounds accept
        /// every int. Field initializers run before base(value), so the bounds are already set
        /// during the base constructor call.
        /// </summary>
        private int _max = Int32.MaxValue;
        private int _min = Int32.MinValue;

        #endregion
        /// <summary>
        /// 既定値で初期化します。
        /// </summary>
        public IntParameterValue()
            : base(0)
        { }
        
        /// <summary>
        /// 指定した値で初期化します。
        /// </summary>
        public IntParameterValue(int value)
            : base(value)
        { }

        /// <summary>
        /// 既定値と制限値で初期化します。
        /// </summary>
        /// <param name="value">パラメータ値。</param>
        /// <param name="min">最小値。</param>
        /// <param name="max">最大値。</param>
        public IntParameterValue(int value, int min, int max)
            : base(value)
        {
            // Equal bounds are allowed: with min 5 and max 5, only 5 is valid. If min is greater
            // than max, an ArgumentException is thrown before either bound is stored.
            if (min > max)
                throw new ArgumentException("min must be over max.");

            _min = min;
            _max = max;
        }

        public int MinValue
        {
            get { return _min; }
        }
        public int MaxValue
        {
            get { return _max; }
        }

        /// <summary>
        /// IntParameterValue を int 型に変換します。
        /// </summary>
        public static implicit operator int(IntParameterValue value)
        {
            Ensure.Argument.NotNull(value);

            return value.Value;
        }

        /// <summary>
        /// 文字列から型 int に変換します。
        /// </summary>
        protected override int ParseInternal(string text)
        {
            // int.Parse throws FormatException for non-numeric text such as "abc". It throws
            // OverflowException for text outside Int32, such as "2147483648".
            return int.Parse(text);
        }

        /// <summary>
        /// データを検証します。
        /// 値が最小値と最大値の範囲外の場合、OutOfRangeValidationResult を返します。
        /// </summary>
        /// <param name="value">検証する値。</param>
        /// <returns>検証結果インスタンス。</returns>
        protected override ValidationResult ValidateInternal(int value)
        {
            // Both bounds are inclusive. With min 0 and max 10, 10 passes, while 11 and -1 each
            // produce an OutOfRangeValidationResult carrying 0 and 10.
            if (value < _min || value > _max)
                return new OutOfRangeValidationResult(_min, _max);
            else
                return ValidationResult.NoError;
        }
    }
}
