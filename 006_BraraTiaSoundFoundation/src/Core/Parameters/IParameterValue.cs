/*
 * Declares read-only and writable parameter values, dictionaries that hold them by key, and
 * factories and key filters for them. CollectionParameterValue ties a collection's own change
 * notifications to its ValueChanged event, re-subscribing whenever the collection object is
 * replaced.
 */
using System;
using System.Collections.Specialized;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    public delegate void ParameterEventHandler(object sender, ParameterEventArgs e);

    /// <summary>読み取り専用のパラメータ値です。</summary>
    public interface IConstParameterValue
    {
        object Value { get; }
    }

    /// <summary>パラメータ値です。</summary>
    public interface IParameterValue : IConstParameterValue
    {
        event ParameterEventHandler ValueChanged;

        /// <summary>
        /// new hides the read-only Value of IConstParameterValue with a settable one; through an
        /// IConstParameterValue reference it stays read-only.
        /// </summary>
        new object Value { get; set; }

        void Parse(string text);

        object ParseValue(string text);

        ValidationResult Validate();

        ValidationResult ValidateValue(object value);
    }

    /// <summary>パラメータを持つオブジェクトです。</summary>
    public interface IParameterProvider
    {
        IParameterDictionary Parameters { get; }
    }

    /// <summary>名前をキーとするパラメータ値の辞書です。</summary>
    public interface IParameterDictionary
    {
        event ParameterEventHandler ParameterValueChanged;

        IParameterValue this[string key] { get; }

        string[] Keys { get; }

        bool ContainsKey(string key);

        IParameterValue GetValue(string key);

        void AddValue(string key, IParameterValue value);

        void RemoveValue(string key);

        void Clear();
    }

    /// <summary>パラメータ値を作成します。</summary>
    public interface IParameterValueFactory
    {
        Type Type { get; }

        IParameterValue Create();
    }

    /// <summary>処理するパラメータを選びます。</summary>
    public interface IParameterFilter
    {
        bool Filter(string key);
    }

    /// <summary>
    /// コレクションを値に持つパラメータ値です。コレクションの内容が変わると ValueChanged を発行します。
    /// </summary>
    public abstract class CollectionParameterValue<TCollection> : ParameterValue<TCollection>
        where TCollection : class, INotifyCollectionChanged
    {
        protected CollectionParameterValue(TCollection value) : base(value) { }

        public override TCollection Value
        {
            get { return base.Value; }
            set
            {
                // Unsubscribing from the old collection first stops it from raising ValueChanged
                // after it is replaced. Assigning the same collection again unsubscribes it and
                // then subscribes it once, so the handler is never attached twice.
                if (base.Value != null) { base.Value.CollectionChanged -= OnCollectionChanged; }
                base.Value = value;
                if (value != null) { value.CollectionChanged += OnCollectionChanged; }
            }
        }

        protected override ValidationResult ValidateInternal(TCollection value)
        {
            // Any collection, including null, passes validation.
            return ValidationResult.NoError;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every collection change, whatever its action, is reported as one ValueChanged with
            // an empty key and this value object.
            OnValueChanged(new ParameterEventArgs(string.Empty, this));
        }
    }
}
