/*
 * Holds one typed parameter value and reports each change through ValueChanged. Assigning Value
 * does nothing when the new value equals the old one. Otherwise it moves change subscriptions from
 * the old value to the new one, stores the new value and raises the event. A stored value that is
 * an IParameterProvider or INotifyPropertyChanged has its own notifications forwarded as this
 * instance's ValueChanged. Subclasses supply conversion from text through ParseInternal and
 * checking through ValidateInternal, and the typed and object-based members all route to those
 * two.
 */
using System;
using System.ComponentModel;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters {
	/// <summary>
	/// パラメータの型の基本クラスです。
	/// </summary>
	/// <typeparam name="TValue">パラメータの型</typeparam>
	/// 
	public abstract class ParameterValue<TValue> : IParameterValue {
		private const string NullString = "null";
		private TValue _value;
		/// <summary>
		/// Backing delegate for the explicit ValueChanged accessors; OnValueChanged invokes it only
		/// when it is non-null.
		/// </summary>
		private ParameterEventHandler _valueChanged;
		
		/// <summary>
		/// 値が変更された時のイベントです。
		/// </summary>
		/// 
		public event ParameterEventHandler ValueChanged {
			add { _valueChanged += value; }
			remove { _valueChanged -= value; }
		}

		/// <summary>
		/// ParameterValueクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// 
		public ParameterValue() : base() { }

		/// <summary>
		/// 初期値を指定して、ParameterValueクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="value">初期値</param>
		/// 
		public ParameterValue(TValue value) {
			// Goes through the setter, so a non-default initial value is hooked for nested change
			// forwarding; an initial value equal to the field's default returns early.
			this.Value = value;
		}
		
		/// <summary>
		/// このパラメータの値を実装された型の値で取得、設定します。
		/// </summary>
		/// 
		public virtual TValue Value {
			get {
				return _value;
			}
			set {
				Type valueType = typeof(TValue);

				// Value types compare with Equals, so assigning 5 over 5 is ignored. Classes,
				// interfaces and by-ref types compare by reference, so a distinct instance with
				// equal content still counts as a change.
				if (valueType.IsClass == false && valueType.IsInterface == false && valueType.IsByRef == false) {
					if (value.Equals(_value)) {
						return;
					}
				}
				else {
					if ((object)value == (object)_value) {
						return;
					}
				}

				// The old value is unhooked before the new one is hooked, so edits to a replaced
				// object no longer raise this instance's event. A null on either side matches
				// neither interface and is skipped.
				UnregisterParameter(_value);
				RegisterParameter(value);

				_value = value;

				OnValueChanged(new ParameterEventArgs(string.Empty, this));
			}
		}

		object IConstParameterValue.Value {
			get { return this.Value; }
		}

		object IParameterValue.Value {
			get {
				return this.Value;
			}
			set {
				// A null argument also fails this type test, so null cannot be assigned through
				// the object interface even when TValue is a reference type.
				if (!(value is TValue)) {
					throw new ArgumentException("invalid value type");
				}
				this.Value = (TValue)value;
			}
		}
		
		/// <summary>
		/// 現在のパラメータを文字列形式で返します。
		/// </summary>
		/// 
		public override string ToString() {
			if (_value == null) {
				return NullString;
			}
			return _value.ToString();
		}

		/// <summary>
		/// 指定した文字列を実装された型へ変換し、このインスタンスのパラメータを書き換えます。
		/// </summary>
		/// <param name="text">型を表す文字列</param>
		/// 
		public void Parse(string text) {
			Ensure.Argument.NotNull(text);
			// Assigns through the setter, so ValueChanged is raised when the parsed result
			// differs; ParseValue only returns the converted value.
			this.Value = ParseInternal(text);
		}

		/// <summary>
		/// 指定した文字列を実装された型へ変換して返します。
		/// </summary>
		/// <param name="text">型を表す文字列</param>
		/// 
		public TValue ParseValue(string text) {
			Ensure.Argument.NotNull(text);
			return ParseInternal(text);
		}

		object IParameterValue.ParseValue(string text) {
			Ensure.Argument.NotNull(text);
			return ParseInternal(text);
		}

		/// <summary>
		/// 実装された型の値が正しいかどうかを確認します。
		/// </summary>
		/// 
		public ValidationResult Validate() {
			return ValidateInternal(this._value);
		}

		/// <summary>
		/// 実装された型の値が正しいかどうかを確認します。
		/// </summary>
		/// <param name="value">確認するパラメータの値</param>
		/// 
		public ValidationResult ValidateValue(TValue value) {
			return ValidateInternal(value);
		}

		ValidationResult IParameterValue.ValidateValue(object value) {
			// Only a non-null value of another type is turned away here without calling
			// ValidateInternal; null passes this test and is cast to TValue.
			if ((value != null) && (!(value is TValue)))  {
				return new ValidationResult(false, "invalid parameter value type.");
			}

			return ValidateInternal((TValue)value);
		}

		/// <summary>
		/// ValueChangedイベントを発生させます。
		/// </summary>
		/// <param name="e">イベントデータを格納している System.EventArgs</param>
		/// 
		protected virtual void OnValueChanged(ParameterEventArgs e) {
			if (_valueChanged != null) {
				_valueChanged(this, e);
			}
		}

		/// <summary>
		/// 指定した文字列を実装された型へ変換し、このインスタンスの値を書き換えます。
		/// </summary>
		/// <param name="text">型を表す文字列</param>
		/// 
		protected abstract TValue ParseInternal(string text);

		/// <summary>
		/// 実装された型の値が正しいかどうかを確認します。
		/// </summary>
		/// 
		protected abstract ValidationResult ValidateInternal(TValue value);

		private void RegisterParameter(TValue value) {
			// IParameterProvider is tested first, so a value implementing both interfaces is
			// watched only through its Parameters collection.
			if ((value is IParameterProvider)) {
				(value as IParameterProvider).Parameters.ParameterValueChanged += OnParameterValueChanged;
			}
			else if ((value is INotifyPropertyChanged)) {
				(value as INotifyPropertyChanged).PropertyChanged += OnPropertyChanged;
			}
		}

		private void UnregisterParameter(TValue value) {
			if ((value is IParameterProvider)) {
				(value as IParameterProvider).Parameters.ParameterValueChanged -= OnParameterValueChanged;
			}
			else if ((value is INotifyPropertyChanged)) {
				(value as INotifyPropertyChanged).PropertyChanged -= OnPropertyChanged;
			}
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
			this.OnValueChanged(new ParameterEventArgs(string.Empty, this));
		}

		private void OnParameterValueChanged(object sender, ParameterEventArgs e) {
			this.OnValueChanged(new ParameterEventArgs(string.Empty, this));
		}
	}
}
