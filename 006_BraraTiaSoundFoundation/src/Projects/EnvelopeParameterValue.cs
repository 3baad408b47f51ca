/*
 * Exposes an Envelope, wrapped in a StaticParameterProvider, as a parameter value with a
 * five-field comma-separated text form. Attack, Decay, Hold, Sustain and Release look up
 * same-named entries in the provider's Parameters, and parsing rewrites the wrapped envelope in
 * place rather than building a new one.
 */
using System;
using System.Xml.Serialization;
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Projects {
	/// <summary>
	/// パラメータの値をEnvelope型で扱います。
	/// </summary>
	/// 
	public class EnvelopeParameterValue : ParameterValue<StaticParameterProvider<Envelope>> {
		/// <summary>
		/// Envelopeクラスのデフォルトインスタンスで初期化します。
		/// </summary>
		/// 
		public EnvelopeParameterValue() : base(new StaticParameterProvider<Envelope>(new Envelope())) { }

		/// <summary>
		/// 初期値を指定してEnvelopeクラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="value">初期値</param>
		/// 
		public EnvelopeParameterValue(Envelope value) : base(new StaticParameterProvider<Envelope>(value)) { }

		/// <summary>
		/// アタックタイムの値を取得します。
		/// </summary>
		public IntParameterValue Attack {
			get {
				// The as cast yields null when the stored entry is not an IntParameterValue; the
				// other four properties follow the same pattern.
				return this.Value.Parameters["Attack"] as IntParameterValue;
			}
		}
		
		/// <summary>
		/// ディケイタイムの値を取得します。
		/// </summary>
		public IntParameterValue Decay {
			get {
				return this.Value.Parameters["Decay"] as IntParameterValue;
			}
		}

		/// <summary>
		/// ホールドタイムの値を取得します。
		/// </summary>
		public IntParameterValue Hold {
			get {
				return this.Value.Parameters["Hold"] as IntParameterValue;
			}
		}

		/// <summary>
		/// サステインレベルの値を取得します。
		/// </summary>
		public IntParameterValue Sustain {
			get {
				return this.Value.Parameters["Sustain"] as IntParameterValue;
			}
		}
		
		/// <summary>
		/// リリースレートの値を取得します。
		/// </summary>
		public IntParameterValue Release {
			get {
				return this.Value.Parameters["Release"] as IntParameterValue;
			}
		}

		/// <summary>
		/// EnvelopeParameterValueクラスの値をEnvelope形式へ変換します。
		/// </summary>
		/// 
		public static implicit operator Envelope(EnvelopeParameterValue value) {
			Ensure.Argument.NotNull(value);

			return value.Value.Value;
		}

		/// <summary>
		/// Envelope形式の値を文字列に変換します。
		/// </summary>
		/// 
		public override string ToString() {
			// Field order is Attack, Decay, Sustain, Hold, Release, with Sustain before Hold.
			// ParseInternal reads the same order, so 10,20,30,40,50 sets Attack 10, Decay 20,
			// Sustain 30, Hold 40 and Release 50.
			return String.Format("{0},{1},{2},{3},{4}", Value.Value.Attack, Value.Value.Decay, Value.Value.Sustain, Value.Value.Hold, Value.Value.Release);
		}
		
		/// <summary>
		/// 指定した文字列をEnvelope形式に変換し、このインスタンスのパラメータを書き換えます。
		/// </summary>
		/// <param name="text">Envelope形式を表す文字列</param>
		/// <returns>このインスタンス</returns>
		/// 
		protected override StaticParameterProvider<Envelope> ParseInternal(string text) {
			var strs = text.Split(',');

			// Fields are assigned one by one, so a bad third field leaves Attack and Decay already
			// changed. Fewer than five fields throws IndexOutOfRangeException, and extra fields
			// are ignored.
			Value.Value.Attack = Int32.Parse(strs[0]);
			Value.Value.Decay = Int32.Parse(strs[1]);
			Value.Value.Sustain = Int32.Parse(strs[2]);
			Value.Value.Hold = Int32.Parse(strs[3]);
			Value.Value.Release = Int32.Parse(strs[4]);

			// Returns the same provider instance, so the setter called by Parse sees an identical
			// reference and returns without raising ValueChanged; ParseValue also alters the
			// current envelope.
			return Value;
		}

		/// <summary>
		/// Envelope形式の値が正しいかどうかを確認します。
		/// </summary>
		/// 
		protected override ValidationResult ValidateInternal(StaticParameterProvider<Envelope> value) {
			// Every envelope is accepted.
			return ValidationResult.NoError;
		}
	}
}
