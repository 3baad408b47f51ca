/*
 * Wraps a target parameter for editing. It keeps a private copy of the value, taken at
 * construction, and raises ValueChanged when that copy is set. Parsing, validation and ToString
 * are passed to the target, so they act on the target's own value and not on the edited copy.
 */
using System;

using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class ParameterEditor : IParameterValue
    {
        public event ParameterEventHandler ValueChanged;

        private string              name = String.Empty;
        private IParameterValue     targetParameter;

        private Object innerValue;

        /// <summary>
        /// The target must not be null, since its Value is read here. Later changes to the target's
        /// value are not reflected in innerValue.
        /// </summary>
        public ParameterEditor(string name, IParameterValue targetParameter)
        {
            this.name = name;
            this.targetParameter = targetParameter;
            this.innerValue = this.targetParameter.Value;
        }

        public string Name
        {
            get { return this.name; }
        }

        public override string ToString()
        {
            return targetParameter.ToString();
        }

        /// <summary>
        /// Parses into the target parameter. It neither updates innerValue nor raises ValueChanged.
        /// </summary>
        public void Parse(string text)
        {
            targetParameter.Parse(text);
        }

        public virtual Object ParseValue(string text)
        {
            return targetParameter.ParseValue(text);
        }

        /// <summary>
        /// Validates the target's state, not innerValue. To check the edited value, call
        /// ValidateValue(Value).
        /// </summary>
        public ValidationResult Validate()
        {
            return targetParameter.Validate();
        }

        public virtual ValidationResult ValidateValue(Object value)
        {
            return targetParameter.ValidateValue(value);
        }

        /// <summary>
        /// Every set raises ValueChanged, even when the new value equals the old one.
        /// </summary>
        public virtual object Value
        {
            get { return this.innerValue; }
            set
            {
                this.innerValue = value;
                OnValueChanged();
            }
        }

        /// <summary>
        /// Lets derived editors change the stored value without raising ValueChanged.
        /// </summary>
        protected object InnerValue
        {
            get { return this.innerValue; }
            set
            {
                this.innerValue = value;
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached. Otherwise it passes an empty string and this
        /// editor to the event arguments, with this editor as sender.
        /// </summary>
        protected void OnValueChanged()
        {
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, new BraraTia.SoundFoundation.Core.Parameters.ParameterEventArgs(String.Empty, this));
            }
        }
    }

} //BraraTia.SoundFoundation.Windows.Forms
