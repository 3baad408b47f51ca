/*
 * Exposes each public property of a change-notifying object as a named parameter and keeps the two
 * in step. Assigning Value subscribes to the object's PropertyChanged, rebuilds the parameter
 * dictionary when the runtime type differs, and copies the property values into the parameters.
 * Parameter edits are written back to the object while its PropertyChanged handler is detached.
 * Object changes are copied into parameters while parameter events are detached, so neither
 * direction echoes back. Reflection accessors are cached per runtime type in a static dictionary.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using BraraTia.ToolDevelopmentKit;
    using BraraTia.ToolDevelopmentKit.Reflection;
    using BraraTia.SoundFoundation.Core;
    using BraraTia.SoundFoundation.Core.Parameters;

    /// <summary>
    /// Represents a class to provide dynamically-generated parameters.
    /// </summary>
    public abstract class DynamicParameterProvider<TValue> : IParameterProvider where TValue : INotifyPropertyChanged
    {
        #region 変数

        private Type valueType;
        private event EventHandler valueChanged;

        private TValue currentValue;
        private ParameterDictionary parameters = new ParameterDictionary();

        /// <summary>
        /// Static, so it is shared by every provider with the same TValue and is filled on first
        /// use of each runtime type.
        /// </summary>
        private static Dictionary<Type, IClassAccessor> accessorCache = new Dictionary<Type, IClassAccessor>();

        #endregion

        #region イベント

        public event EventHandler ValueChanged { add { this.valueChanged += value; } remove { this.valueChanged -= value; } }

        #endregion

        #region プロパティ

        public TValue Value
        {
            get { return this.currentValue; }
            set
            {
                Type type = null;

                if (value != null)
                {
                    type = value.GetType();
                    // A non-null value must be an instance of a class, so a boxed struct fails
                    // this check.
                    Ensure.Argument.True(type.IsClass);
                }

                // Reference comparison: assigning the same instance again, or null over null,
                // changes nothing and raises no event.
                if ((object)value == (object)this.currentValue)
                {
                    return;
                }

                // The old object is detached before the new one is attached, so the provider
                // listens only to the current object.
                this.DetachValue(this.currentValue);
                this.AttachValue(value);

                // Same runtime type only refreshes values. A different type rebuilds the
                // dictionary. Going from an object of type A to null rebuilds the dictionary for A
                // with default values and leaves it unfilled.
                if (this.valueType == type)
                {
                    this.UpdateParameterValues(value);
                }
                else
                {
                    if (type != null)
                    {
                        // valueType must be set before BuildParameters because GetClassAccessor
                        // reads it.
                        this.valueType = type;
                    }
                    this.BuildParameters(this.parameters);
                    if (value != null)
                    {
                        this.UpdateParameterValues(value);
                    }
                }

                // currentValue is updated only after the parameters are filled;
                // UpdateParameterValues reads the value argument rather than this field.
                this.currentValue = value;
                this.valueType = type;

                this.OnValueChanged(EventArgs.Empty);
            }
        }

        public IParameterDictionary Parameters { get { return this.parameters; } }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// The constructor goes through the setter, so subscriptions and parameters are built. A
        /// null value returns at the identity check, leaving the dictionary empty and raising no
        /// event.
        /// </summary>
        public DynamicParameterProvider(TValue value)
        {
            this.Value = value;
        }

        #endregion

        #region MyRegion

        protected virtual void OnValueChanged(EventArgs e)
        {
            EventHandler eventHandler = this.valueChanged;
            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }

        /// <summary>
        /// On a cache miss this builds an accessor over public instance properties of valueType and
        /// stores it for later calls.
        /// </summary>
        private IClassAccessor GetClassAccessor()
        {
            IClassAccessor accessor = null;
            DynamicParameterProvider<TValue>.accessorCache.TryGetValue(this.valueType, out accessor);

            if (accessor != null)
            {
                return accessor;
            }

            accessor = (new AccessorManager(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.SetProperty)).GetAccessor(this.valueType);
            DynamicParameterProvider<TValue>.accessorCache.Add(this.valueType, accessor);

            return accessor;
        }
        /// <summary>
        /// Takes the first member named key; the result is null if that member is not a property.
        /// </summary>
        private IPropertyAccessor GetPropertyAccessor(string key)
        {
            return (this.GetClassAccessor().GetMembers(key).FirstOrDefault() as IPropertyAccessor);
        }

        private void BuildParameters(IParameterDictionary parameters)
        {
            // Detaching first keeps exactly one subscription across repeated builds and stops the
            // new entries from triggering write-backs.
            parameters.ParameterValueChanged -= new ParameterEventHandler(this.OnParameterValueChanged);
            parameters.Clear();

            foreach (IPropertyAccessor item in this.GetClassAccessor().Properties)
            {
                ValueRangeAttribute attribute = item.GetAttribute<ValueRangeAttribute>();

                // The value is null, so each parameter gets its factory default. The range comes
                // from ValueRangeAttribute when present. A property type with no factory handler
                // makes Create throw.
                var v = ParameterValueFactory.Create(
                    item.ValueType,
                    null,
                    (attribute != null) ? attribute.Mininum : null,
                    (attribute != null) ? attribute.Maximum : null);

                parameters.AddValue(item.Name, v);
            }

            parameters.ParameterValueChanged += new ParameterEventHandler(this.OnParameterValueChanged);
        }

        private void AttachValue(TValue value)
        {
            if (value == null) return;

            value.PropertyChanged += new PropertyChangedEventHandler(this.OnValuePropertyChanged);
        }

        private void DetachValue(TValue value)
        {
            if (value == null) return;

            value.PropertyChanged -= new PropertyChangedEventHandler(this.OnValuePropertyChanged);
        }

        private object GetPropertyValue(TValue value, string key)
        {
            IValuedMemberAccessor property = this.GetPropertyAccessor(key) as IValuedMemberAccessor;
            return property.GetValue(value);
        }

        private void SetPropertyValue(string key, object value)
        {
            IValuedMemberAccessor property = this.GetPropertyAccessor(key) as IValuedMemberAccessor;
            property.SetValue(this.Value, value);
        }

        /// <summary>
        /// Detaching PropertyChanged around the write stops OnValuePropertyChanged from copying the
        /// value straight back. With no current object this does nothing.
        /// </summary>
        private void SetPropertyValueSilently(string key, object value)
        {
            if (this.currentValue == null) return;

            this.currentValue.PropertyChanged -= new PropertyChangedEventHandler(this.OnValuePropertyChanged);
            this.SetPropertyValue(key, value);
            this.currentValue.PropertyChanged += new PropertyChangedEventHandler(this.OnValuePropertyChanged);
        }

        private void UpdateParameterValues(TValue value)
        {
            // Parameter events are detached while values are copied in, so the copy is not written
            // back to the object.
            this.parameters.ParameterValueChanged -= new ParameterEventHandler(this.OnParameterValueChanged);

            foreach (string item in this.parameters.Keys)
            {
                this.parameters[item].Value = this.GetPropertyValue(value, item);
            }

            this.parameters.ParameterValueChanged += new ParameterEventHandler(this.OnParameterValueChanged);
        }

        private void UpdateParameterValue(string key)
        {
            this.parameters.ParameterValueChanged -= new ParameterEventHandler(this.OnParameterValueChanged);
            this.parameters[key].Value = this.GetPropertyValue(this.Value, key);
            this.parameters.ParameterValueChanged += new ParameterEventHandler(this.OnParameterValueChanged);
        }

        private void OnValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null or empty property name is treated as all properties changed: every parameter
            // is refreshed and ValueChanged carries EventArgs.Empty.
            if (string.IsNullOrEmpty(e.PropertyName))
            {
                this.UpdateParameterValues(this.currentValue);
                this.OnValueChanged(EventArgs.Empty);
                return;
            }

            // Names with no matching parameter are ignored. Otherwise ValueChanged carries
            // ParameterEventArgs with that key and parameter.
            if (!this.parameters.ContainsKey(e.PropertyName)) return;

            this.UpdateParameterValue(e.PropertyName);
            this.OnValueChanged(new ParameterEventArgs(e.PropertyName, this.parameters[e.PropertyName]));
        }

        private void OnParameterValueChanged(object sender, ParameterEventArgs e)
        {
            this.SetPropertyValueSilently(e.Key, e.ParameterValue.Value);
        }

        #endregion
    }
}
