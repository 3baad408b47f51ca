/*
 * Stores parameter values under string keys and relays each stored value's change into one
 * ParameterValueChanged event that carries the key. AddValue stores a value, subscribes to its
 * ValueChanged and raises the event once. Later changes flow through parameterValue_ValueChanged,
 * which finds the key by reference, and then through OnValueChanged. RemoveValue and Clear
 * unsubscribe before dropping entries, so discarded values stop reporting through the dictionary;
 * neither raises the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    public class ParameterDictionary
        : IParameterDictionary
    {
        #region field

        private Dictionary<string, IParameterValue> _dictionary;
        /// <summary>
        /// This is a private backing delegate exposed through custom add and remove accessors, so
        /// only this class can invoke it.
        /// </summary>
        private event ParameterEventHandler _parameterValueChanged;

        #endregion

        /// <summary>
        /// 既定値で初期化します。
        /// </summary>
        public ParameterDictionary()
        {
            _dictionary = new Dictionary<string, IParameterValue>();
        }

        /// <summary>
        /// パラメータ値の値が変化した時に発生します。
        /// </summary>
        public event ParameterEventHandler ParameterValueChanged
        {
            add { _parameterValueChanged += value; }
            remove { _parameterValueChanged -= value; }
        }

        /// <summary>
        /// 指定された名前のパラメータ値を返します。
        /// </summary>
        /// <param name="key">名前文字列。</param>
        /// <returns>検索したパラメータ値。</returns>
        public IParameterValue this[string key]
        {
            get { return GetValue(key); }
        }

        /// <summary>
        /// 格納する名前一覧を配列で返します。
        /// </summary>
        public String[] Keys
        {
            get
            {
                ICollection<String> keys = _dictionary.Keys;
                // ToArray returns a new array, so callers can add or remove entries while walking
                // the returned keys.
                return keys.ToArray<String>();
            }
        }

        /// <summary>
        /// 指定された名前を含む場合、true を返します。
        /// </summary>
        /// <param name="key">名前文字列。</param>
        /// <returns>指定された名前を含む場合、true。含まない場合、false。</returns>
        public bool ContainsKey(string key)
        {
            Ensure.Argument.NotNull(key);
            return _dictionary.ContainsKey(key);
        }

        /// <summary>
        /// 指定された名前のパラメータ値を返します。
        /// </summary>
        /// <param name="key">名前文字列。</param>
        /// <returns>検索したパラメータ値。</returns>
        public IParameterValue GetValue(string key)
        {
            Ensure.Argument.NotNull(key);
            // An unknown key yields a new TextParameterValue holding an empty string instead of
            // null. That object is not stored, and changes to it are not reported.
            if (!_dictionary.ContainsKey(key))
                return new TextParameterValue(string.Empty);

            return _dictionary[key];
        }

        /// <summary>
        /// 指定された名前でパラメータ値を追加します。
        /// key の名前が既に存在している場合、ArgumentException 例外が発生します。
        /// </summary>
        /// <param name="key">名前文字列。</param>
        /// <param name="value">格納するパラメータ値。</param>
        public void AddValue(string key, IParameterValue value)
        {
            Ensure.Argument.NotNull(key);
            Ensure.Argument.NotNull(value);
            // Dictionary.Add throws ArgumentException on a duplicate key before the subscription
            // line runs, so a handler is never attached twice for one add.
            _dictionary.Add(key, value);
            value.ValueChanged += parameterValue_ValueChanged;
            // The event is raised with the new key, so listeners see additions as well as value
            // changes.
            OnValueChanged(this, new ParameterEventArgs(key, value));
        }

        /// <summary>
        /// パラメータ値を削除します。
        /// </summary>
        /// <param name="key">名前文字列。</param>
        public void RemoveValue(string key)
        {
            Ensure.Argument.NotNull(key);

            IParameterValue value = null;
            // TryGetValue leaves value null for an unknown key, which turns removal of a missing
            // key into a no-op.
            _dictionary.TryGetValue(key, out value);

            if (value == null)
                return;

            value.ValueChanged -= parameterValue_ValueChanged;
            _dictionary.Remove(key);
        }

        /// <summary>
        /// 全てのアイテムを削除します。
        /// </summary>
        public void Clear()
        {
            // The finally block empties the dictionary even if an unsubscription throws partway
            // through the loop.
            try
            {
                foreach (var value in _dictionary.Values)
                {
                    value.ValueChanged -= parameterValue_ValueChanged;
                }
            }
            finally
            {
                _dictionary.Clear();
            }
        }

        /// <summary>
        /// This is a linear scan by reference equality. If one instance is stored under two keys,
        /// the key returned is whichever the dictionary enumerates first.
        /// </summary>
        private string GetParameterValueName(IParameterValue value)
        {
            // 指定した Value が格納されているアイテムを探して、その Key を返します。
            var parameterValuePairs = from KeyValuePair in _dictionary
                                      where KeyValuePair.Value == value
                                      select KeyValuePair.Key;
            return parameterValuePairs.FirstOrDefault();
        }

        private void parameterValue_ValueChanged(object sender, EventArgs e)
        {
            var value = sender as IParameterValue;
            var name = GetParameterValueName(value);

            OnValueChanged(this, new ParameterEventArgs(name, value));
        }

        private void OnValueChanged(object sender, ParameterEventArgs e)
        {
            // With no subscribers the delegate is null and nothing is invoked.
            if (_parameterValueChanged != null)
                _parameterValueChanged(sender, e);
        }

    }
}
