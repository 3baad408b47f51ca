/*
 * Mirrors the public instance properties of an INotifyPropertyChanged object as a dictionary of
 * parameters keyed by property name, and keeps the two in step both ways. The constructor builds
 * one parameter per property, bounded by any ValueRange attribute, and then assigns Value. That
 * setter moves the PropertyChanged subscription to the new object and copies its values into the
 * parameters. A property change on the object refreshes the matching parameter and raises
 * ValueChanged. A parameter change is written back to the object with the object's handler
 * detached, so the two updates do not loop. ToString and Parse carry the parameter values as a
 * Parameters XML fragment.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Reflection;

namespace BraraTia.SoundFoundation.Projects
{
    public class StaticParameterProvider<TValue> : IParameterProvider
        where TValue : class, INotifyPropertyChanged
    {
        /// <summary>
        /// Because this field is static in a generic class, one accessor is cached per TValue type,
        /// built on first use by GetClassAccessor.
        /// </summary>
        private static IClassAccessor accessor;

        private event EventHandler valueChanged;

        private TValue value;

        private ParameterDictionary parameters = new ParameterDictionary();

        public StaticParameterProvider(TValue value)
        {
            // The parameters must exist before Value is assigned, because the setter copies every
            // property value into them.
            BuildParameters(parameters);
            Value = value;
        }

        public event EventHandler ValueChanged
        {
            add
            {
                valueChanged += value;
            }
            remove
            {
                valueChanged -= value;
            }
        }

        public TValue Value
        {
            get
            {
                return value;
            }
            set
            {
                // This is a reference comparison, so assigning the current object again does
                // nothing and raises no event.
                if (value == this.value) return;

                UnregisterPropertiEvent(this.value);
                RegisterPropertiEvent(value);

                // This runs before the field is updated, so it reads from the incoming object
                // passed in rather than from the Value property.
                UpdateParameters(value);

                this.value = value;
                OnValueChanged(EventArgs.Empty);
            }
        }

        public IParameterDictionary Parameters
        {
            get { return parameters; }
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            var settings = new XmlWriterSettings()
            {
                ConformanceLevel = ConformanceLevel.Fragment,
                Indent = false,
                OmitXmlDeclaration = true
            };

            using (var xmlWriter = XmlWriter.Create(builder, settings))
            {
                // The output has one Parameters root with one child element per key holding the
                // parameter's text, which is the shape Parse reads back.
                xmlWriter.WriteStartElement(nameof(Parameters));

                foreach (var key in Parameters.Keys)
                {
                    xmlWriter.WriteStartElement(key);
                    xmlWriter.WriteValue(Parameters[key].ToString());
                    xmlWriter.WriteEndElement();
                }

                xmlWriter.WriteEndElement();
            }

            return builder.ToString();
        }

        public void Parse(string text)
        {
            Ensure.Argument.NotNull(text);

            var document = new XmlDocument();
            // LoadXml throws on malformed text. A wrong root name returns silently, and
            // non-element children and unknown keys are skipped.
            document.LoadXml(text);

            if (document.DocumentElement == null)
            {
                return;
            }

            if (document.DocumentElement.Name != nameof(Parameters))
            {
                return;
            }

            foreach (var child in document.DocumentElement.ChildNodes)
            {
                var element = child as XmlElement;
                if (element == null) continue;
                if (!Parameters.ContainsKey(element.Name)) continue;

                // Any ParameterValueChanged this raises goes through parameter_ValueChanged and
                // sets the matching property on Value.
                Parameters[element.Name].Parse(element.InnerText);
            }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (valueChanged != null)
            {
                valueChanged(this, e);
            }
        }

        private static IClassAccessor GetClassAccessor()
        {
            if (accessor == null)
            {
                accessor = new AccessorManager(
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty | BindingFlags.GetProperty).GetAccessor(typeof(TValue));
            }

            return accessor;
        }

        private static IPropertyAccessor GetPropertyAccessor(string name)
        {
            // Returns null when no member has that name or when the first such member is not a
            // property.
            return GetClassAccessor().GetMembers(name).FirstOrDefault() as IPropertyAccessor;
        }

        private void BuildParameters(IParameterDictionary parameters)
        {
            // Detaching during the rebuild keeps Clear and AddValue from writing into the object
            // through parameter_ValueChanged.
            this.parameters.ParameterValueChanged -= parameter_ValueChanged;

            this.parameters.Clear();

            foreach (var accessor in GetClassAccessor().Properties)
            {
                var range = accessor.GetAttribute<ValueRangeAttribute>();
                var param = ParameterValueFactory.Create(accessor.ValueType, null, range != null ? range.Mininum : null, range != null ? range.Maximum : null);
                this.parameters.AddValue(accessor.Name, param);
            }

            this.parameters.ParameterValueChanged += parameter_ValueChanged;
        }

        private void RegisterPropertiEvent(TValue value)
        {
            if (value == null) return;

            value.PropertyChanged += value_PropertyChanged;
        }

        private void UnregisterPropertiEvent(TValue value)
        {
            if (value == null) return;

            value.PropertyChanged -= value_PropertyChanged;
        }

        private object GetValue(TValue value, string name)
        {
            return GetPropertyAccessor(name).GetValue(value);
        }

        private void SetValue(string name, object value)
        {
            GetPropertyAccessor(name).SetValue(Value, value);
        }

        private void SetValueWithoutEvent(string name, object value)
        {
            // Without detaching, the property's own PropertyChanged would re-enter
            // value_PropertyChanged and copy the value back into the parameter. No ValueChanged is
            // raised for edits made on the parameter side.
            Value.PropertyChanged -= value_PropertyChanged;

            SetValue(name, value);

            Value.PropertyChanged += value_PropertyChanged;
        }

        private void UpdateParameters(TValue value)
        {
            // The handler is detached so that copying object values into the parameters is not
            // written straight back to the object.
            this.parameters.ParameterValueChanged -= parameter_ValueChanged;

            foreach (var key in this.parameters.Keys)
            {
                this.parameters[key].Value = GetValue(value, key);
            }

            this.parameters.ParameterValueChanged += parameter_ValueChanged;
        }

        private void UpdateParameter(string key)
        {
            this.parameters.ParameterValueChanged -= parameter_ValueChanged;

            this.parameters[key].Value = GetValue(Value, key);

            this.parameters.ParameterValueChanged += parameter_ValueChanged;
        }

        private void value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null or empty name means all properties changed.
            if (string.IsNullOrEmpty(e.PropertyName))
            {
                UpdateParameters(Value);
                OnValueChanged(EventArgs.Empty);
                return;
            }

            // Notifications for names with no matching parameter are ignored.
            if (!Parameters.ContainsKey(e.PropertyName)) return;

            UpdateParameter(e.PropertyName);

            // Unlike a whole-object refresh, a single-property change reports the key and its
            // parameter in ParameterEventArgs.
            OnValueChanged(new ParameterEventArgs(e.PropertyName, parameters[e.PropertyName]));
        }

        private void parameter_ValueChanged(object sender, ParameterEventArgs e)
        {
            SetValueWithoutEvent(e.Key, e.ParameterValue.Value);
        }
    }
}
