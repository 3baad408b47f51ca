/*
 * Wraps another parameter value and presents it as typed TValue. Every read, write, parse and
 * validation is forwarded to the target, with casts to TValue on the way out. The target's
 * ValueChanged is re-raised from the proxy with the proxy as sender, through a subscription made
 * in the constructor.
 */
using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    /// <summary>
    /// ParameterValueVariableの汎用クラスを実装した抽象クラスです。
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    public abstract class ParameterValueProxy<TValue>
        : IParameterValue
    {
        #region field

        private IParameterValue _target;
        /// <summary>
        /// Backing delegate for the ValueChanged accessors, invoked only in OnValueChanged.
        /// </summary>
        private event ParameterEventHandler _valueChanged;

        #endregion

        public ParameterValueProxy(IParameterValue target)
        {
            Ensure.Argument.NotNull(target);

            _target = target;
            target.ValueChanged += Target_ValueChanged;
        }

        /// <summary>
        /// 値が変化した時に発生します。
        /// </summary>
        public event ParameterEventHandler ValueChanged
        {
            add { _valueChanged += value; }
            remove { _valueChanged -= value; }
        }

        /// <summary>
        /// 格納されている値を型 TValue として取得、もしくは格納します。
        /// </summary>
        public TValue Value
        {
            set { _target.Value = value; }
            // A direct cast throws InvalidCastException if the target holds another type. Unboxing
            // a null target value into a value-type TValue throws NullReferenceException.
            get { return (TValue)_target.Value; }
        }

        /// <summary>
        /// 格納されている値を型 object として取得します。
        /// </summary>
        object IConstParameterValue.Value
        {
            get { return Value; }
        }

        /// <summary>
        /// 格納されている値を型 object として取得、もしくは格納します。
        /// </summary>
        object IParameterValue.Value
        {
            set
            {
                // The is check is false for null, so setting null through the object interface
                // throws even when TValue is a reference type; the typed setter accepts null.
                if (!(value is TValue))
                    throw new ArgumentException("invalid value type");

                Value = (TValue)value;
            }
            get { return this.Value; }
        }

        /// <summary>
        /// 格納している値を文字列形式で返します。
        /// </summary>
        public override string ToString()
        {
            return _target.ToString();
        }

        /// <summary>
        /// 指定された文字列を解析してパラメータ値に格納します。
        /// </summary>
        /// <param name="text">解析する文字列。</param>
        public void Parse(string text)
        {
            Ensure.Argument.NotNull(text);

            _target.Parse(text);
        }

        /// <summary>
        /// 指定した文字列をパラメータ値型（object）に変換します。
        /// </summary>
        /// <param name="text">変換する文字列。</param>
        /// <returns>変換済みのパラメータ値。</returns>
        public TValue ParseValue(string text)
        {
            Ensure.Argument.NotNull(text);

            // The target parses the text, and the proxy only casts the result, so a target of
            // another type makes this cast fail.
            return (TValue)_target.ParseValue(text);
        }

        /// <summary>
        /// 指定した文字列をパラメータ値型（object）に変換します。
        /// </summary>
        /// <param name="text">変換する文字列。</param>
        object IParameterValue.ParseValue(string text)
        {
            Ensure.Argument.NotNull(text);

            return _target.ParseValue(text);
        }

        /// <summary>
        /// 格納している値を検証します。
        /// </summary>
        /// <returns>検証結果インスタンス。</returns>
        public ValidationResult Validate()
        {
            return _target.Validate();
        }

        /// <summary>
        /// データを検証します。
        /// </summary>
        /// <param name="value">検証する値。</param>
        /// <returns>検証結果インスタンス。</returns>
        public ValidationResult ValidateValue(TValue value)
        {
            // The typed value is boxed to object and validated by the target's own rules.
            return _target.ValidateValue(value);
        }

        /// <summary>
        /// データを検証します。
        /// </summary>
        /// <param name="value">検証する値。</param>
        /// <returns>検証結果インスタンス。</returns>
        ValidationResult IParameterValue.ValidateValue(object value)
        {
            return _target.ValidateValue(value);
        }

        /// <summary>
        /// ValueChangedイベントを発生させます。
        /// </summary>
        /// <param name="e">イベント引数。</param>
        protected virtual void OnValueChanged(ParameterEventArgs e)
        {
            // The sender becomes the proxy, but the event arguments pass through unchanged, so
            // their ParameterValue is whatever the target supplied.
            if (_valueChanged != null)
                _valueChanged(this, e);
        }

        private void Target_ValueChanged(object sender, ParameterEventArgs e)
        {
            OnValueChanged(e);
        }

    }
}
