/*
 * Wraps the standard track bar so that callers work in decimal values while the base control
 * stores integers scaled by 10 to the power of DecimalPlaces. ToInternalValue and ToExternalValue
 * convert between the two sides, and ChangeDecimalPlaces rescales every stored integer when the
 * scale changes. Each change of the base value passes through OnBaseValueChanged, which snaps it
 * to a multiple of Increment before raising ValueChanged through the shared ValueSynchronizable
 * object. WndProc turns wheel messages into one Increment step each, and raises ValueChanged once
 * more when a drag ends.
 */
namespace BraraTia.SoundFoundation.Windows.Forms
{
    using BraraTia.SoundFoundation.Core.Win32;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    [ToolboxBitmap(typeof(TrackBar))]
    public class NTrackBar : TrackBar, IValueSynchronizable
    {
        private bool showToolTip;
        private int decimalPlaces;
        /// <summary>
        /// Holds the external decimal bound; base.Maximum holds the same bound scaled to an
        /// integer.
        /// </summary>
        private decimal maximum = new decimal(10);
        private decimal minimum;
        private decimal increment = new decimal(1);
        /// <summary>
        /// All ValueChanged and Synchronized subscriptions are stored on this object, so it must
        /// exist before any handler is attached.
        /// </summary>
        private ValueSynchronizable valueSynchronizable;
        /// <summary>
        /// Keeps one end-of-track notification from dispatching twice; it is rearmed by any other
        /// scroll code.
        /// </summary>
        private bool dispatchOnEndTrack = true;

        /// <summary>
        /// Handlers go to the current ValueSynchronized instance, so ones added before that
        /// property is replaced stay on the old instance.
        /// </summary>
        public event ValueChangedEventHandler Synchronized
        {
            add
            {
                this.valueSynchronizable.Synchronized += value;
            }
            remove
            {
                this.valueSynchronizable.Synchronized -= value;
            }
        }

        public event ValueChangedEventHandler ValueChanged
        {
            add
            {
                this.valueSynchronizable.ValueChanged += value;
            }
            remove
            {
                this.valueSynchronizable.ValueChanged -= value;
            }
        }

        public NTrackBar()
        {
            // Created first because the event accessors forward to it.
            this.valueSynchronizable = new ValueSynchronizable(this);
            base.AutoSize = false;
            // DecimalPlaces is still 0 here, so the base range becomes 0 to 10.
            base.Maximum = this.ToInternalValue(this.maximum);
            base.Minimum = this.ToInternalValue(this.minimum);
            base.Value = 0;
            base.SmallChange = 1;
            base.LargeChange = 5;
            base.TickFrequency = 5;
            // Hooked last, so the setup assignments above raise no ValueChanged.
            base.ValueChanged += new EventHandler(this.OnBaseValueChanged);
        }

        private void OnBaseValueChanged(object sender, EventArgs e)
        {
            // Works on the decimal value. For example, with Increment 0.5 and DecimalPlaces 1, a
            // base value of 7 gives 0.7 % 0.5 = 0.2.
            decimal remainder = Convert.ToDecimal(this.Value) % this.Increment;

            // Values at either end of the range are never snapped, even when they are not
            // multiples of Increment.
            if (base.Minimum < base.Value && base.Value < base.Maximum && remainder != 0M)
            {
                // Snaps to the nearest multiple of Increment counted from zero, not from Minimum:
                // 0.7 / 0.5 = 1.4, which rounds to 1 and gives 0.5. Math.Round on a decimal rounds
                // halves to even.
                decimal value = Math.Round(this.Value / this.Increment) * this.Increment;

                if (value < this.Minimum)
                {
                    base.Value = base.Minimum;
                    return;
                }

                if (value > this.Maximum)
                {
                    base.Value = base.Maximum;
                    return;
                }

                // Re-enters this handler through base.ValueChanged; the snapped value then has no
                // remainder and reaches the dispatch below.
                this.Value = value;
                return;
            }

            this.valueSynchronizable.DispatchValueChangedEvent();
        }

        private void UpdateDecimalPlaces()
        {
            this.ChangeDecimalPlaces(this.decimalPlaces);
        }

        private void SetMinimumCore(decimal value)
        {
            // Raises Value first so the current value never falls below the new bound.
            if (value > this.Value)
            {
                this.Value = value;
            }

            this.minimum = value;
            base.Minimum = this.ToInternalValue(value);
        }

        private void ChangeDecimalPlaces(int newPlaces)
        {
            if (newPlaces != this.decimalPlaces)
            {
                // Every value is rescaled against the old count before decimalPlaces changes,
                // because RescaleValue needs both counts. For example, going from 0 to 1 place
                // turns a maximum of 10 into 100.
                int maximum = this.RescaleValue(base.Maximum, this.decimalPlaces, newPlaces);
                int minimum = this.RescaleValue(base.Minimum, this.decimalPlaces, newPlaces);
                int smallChange = this.RescaleValue(base.SmallChange, this.decimalPlaces, newPlaces);
                int largeChange = this.RescaleValue(base.LargeChange, this.decimalPlaces, newPlaces);
                int tickFrequency = this.RescaleValue(base.TickFrequency, this.decimalPlaces, newPlaces);
                int value = this.RescaleValue(base.Value, this.decimalPlaces, newPlaces);
                this.decimalPlaces = newPlaces;
                base.Maximum = maximum;
                base.Minimum = minimum;
                // Both step sizes stay at least 1 even if rescaling to fewer places rounds them to
                // 0.
                base.SmallChange = Math.Max(1, smallChange);
                base.LargeChange = Math.Max(1, largeChange);
                base.TickFrequency = tickFrequency;
                // Value is assigned last, after the new range is in place.
                base.Value = value;
            }
        }

        private void SetMaximumCore(decimal value)
        {
            if (value < this.Value)
            {
                this.Value = value;
            }

            this.maximum = value;
            base.Maximum = this.ToInternalValue(value);
        }

        protected void IncrementValue(decimal delta)
        {
            // The sum is clamped to the base range rather than rejected, so a step past either end
            // stops at that end.
            int newValue = base.Value + this.ToInternalValue(delta);

            if (newValue > base.Maximum)
            {
                newValue = base.Maximum;
            }
            else if (newValue < base.Minimum)
            {
                newValue = base.Minimum;
            }

            base.Value = newValue;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            decimal delta;

            // Each wheel message moves exactly one Increment up or down, whatever the size of the
            // delta.
            if (e.Delta > 0)
            {
                delta = this.Increment;
            }
            else
            {
                delta = -this.Increment;
            }

            this.IncrementValue(delta);
        }

        protected int RescaleValue(int value, int oldPlaces, int newPlaces)
        {
            // Computed in double and rounded by Convert.ToInt32, which rounds halves to even. For
            // example, 123 rescaled from 2 places to 1 gives 12.3, which becomes 12.
            return Convert.ToInt32((value * Math.Pow(10.0, (double)newPlaces)) / Math.Pow(10.0, (double)oldPlaces));
        }

        protected int ToInternalValue(decimal value)
        {
            // When the scaled value equals a current base bound exactly, that bound is returned
            // directly.
            if ((value * Convert.ToDecimal(Math.Pow(10.0, (double)this.decimalPlaces))) == base.Maximum)
            {
                return base.Maximum;
            }

            if ((value * Convert.ToDecimal(Math.Pow(10.0, (double)this.decimalPlaces))) == base.Minimum)
            {
                return base.Minimum;
            }

            // For example, 1.234 at 2 places becomes 123.4 and rounds to 123. Results outside the
            // int range throw OverflowException.
            return Convert.ToInt32(Math.Round(value * Convert.ToDecimal(Math.Pow(10.0, (double)this.decimalPlaces)), 0));
        }

        protected decimal ToExternalValue(int value)
        {
            // For example, 123 at 2 places gives 1.23. The result is clamped to the decimal
            // bounds, so step sizes read through this method never exceed Maximum.
            decimal externalValue = ((decimal)value) / Convert.ToDecimal(Math.Pow(10.0, (double)this.decimalPlaces));

            if (externalValue > this.maximum)
            {
                return this.maximum;
            }

            if (externalValue < this.minimum)
            {
                return this.minimum;
            }

            return externalValue;
        }

        public static implicit operator ValueSynchronizable(NTrackBar src)
        {
            // Throws NullReferenceException when src is null.
            return src.ValueSynchronized;
        }

        protected override void WndProc(ref Message m)
        {
            // Turns this message into OnMouseWheel, taking the position from lParam and the signed
            // delta from the high word of wParam. It returns without calling base, so the base
            // control never handles this message.
            if (m.Msg == 0x20a)
            {
                this.OnMouseWheel(new MouseEventArgs(Control.MouseButtons, 0, Utility.LOWORD(m.LParam), Utility.HIWORD(m.LParam), Utility.SignedHIWORD(m.WParam)));
                return;
            }

            if (m.Msg == 0x2114 || m.Msg == 0x2115)
            {
                int code = Utility.LOWORD(m.WParam);

                // Code 8 dispatches ValueChanged only on its first arrival after some other code,
                // so repeated code 8 messages raise one event. The message still reaches
                // base.WndProc.
                if (code != 8)
                {
                    this.dispatchOnEndTrack = true;
                }
                else if (this.dispatchOnEndTrack)
                {
                    this.dispatchOnEndTrack = false;
                    this.valueSynchronizable.DispatchValueChangedEvent();
                }
            }

            base.WndProc(ref m);
        }

        public bool ShowToolTip
        {
            get
            {
                return this.showToolTip;
            }
            set
            {
                this.showToolTip = value;
            }
        }

        [DefaultValue(0)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Behavior")]
        public virtual int DecimalPlaces
        {
            get
            {
                return this.decimalPlaces;
            }
            set
            {
                // Only 0 to 99 is accepted; setting the current count again changes nothing.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                if (value > 99)
                {
                    throw new ArgumentOutOfRangeException();
                }

                if (value == this.decimalPlaces)
                {
                    return;
                }

                this.ChangeDecimalPlaces(value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(1)]
        [Category("Behavior")]
        public virtual decimal Increment
        {
            get
            {
                return this.increment;
            }
            set
            {
                // Zero is rejected because OnBaseValueChanged divides by Increment and takes the
                // remainder by it.
                if (value == 0M)
                {
                    throw new ArgumentException();
                }

                if (value == this.increment)
                {
                    return;
                }

                this.increment = value;
            }
        }

        [Browsable(false)]
        public virtual int VisibleHeight
        {
            get
            {
                // Returns a fixed height for each tick style, with the default case covering
                // TickStyle.None.
                switch (base.TickStyle)
                {
                    case TickStyle.TopLeft:
                        return 0x24;

                    case TickStyle.BottomRight:
                        return 0x1c;

                    case TickStyle.Both:
                        return 0x2a;

                    default:
                        return 0x17;
                }
            }
        }

        [Browsable(false)]
        public ValueSynchronizable ValueSynchronized
        {
            get
            {
                return this.valueSynchronizable;
            }
            set
            {
                // Replacing this object detaches the control from handlers already attached to the
                // old one.
                this.valueSynchronizable = value;
            }
        }

        private decimal Range
        {
            get
            {
                return (this.Maximum - this.Minimum);
            }
        }

        [DefaultValue(false)]
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                base.AutoSize = value;
            }
        }

        [DefaultValue(0)]
        [Category("Behavior")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public virtual decimal Value
        {
            get
            {
                return this.ToExternalValue(base.Value);
            }
            set
            {
                // The value is rounded to the current scale; the base TrackBar throws
                // ArgumentOutOfRangeException if the result lies outside its range.
                base.Value = this.ToInternalValue(value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(10)]
        [Category("Behavior")]
        public virtual decimal Maximum
        {
            get
            {
                return this.maximum;
            }
            set
            {
                if (value == this.maximum)
                {
                    return;
                }

                // A maximum below the minimum pulls the minimum down with it. For example, with
                // range 5 to 10, setting 3 gives a range of 3 to 3.
                if (value < this.minimum)
                {
                    this.SetMinimumCore(value);
                }

                this.SetMaximumCore(value);
                this.UpdateDecimalPlaces();
            }
        }

        [Category("Behavior")]
        [DefaultValue(0)]
        [RefreshProperties(RefreshProperties.All)]
        public virtual decimal Minimum
        {
            get
            {
                return this.minimum;
            }
            set
            {
                if (value == this.minimum)
                {
                    return;
                }

                // A minimum above the maximum pushes the maximum up with it, so the range
                // collapses to that single value.
                if (value > this.maximum)
                {
                    this.SetMaximumCore(value);
                }

                this.SetMinimumCore(value);
                this.UpdateDecimalPlaces();
            }
        }

        [DefaultValue(1)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Behavior")]
        public virtual decimal SmallChange
        {
            get
            {
                // Read back through ToExternalValue, so the result is clamped to the bounds. For
                // example, a SmallChange of 1 reads as 0.5 when the range is 0 to 0.5.
                return this.ToExternalValue(base.SmallChange);
            }
            set
            {
                base.SmallChange = this.ToInternalValue(value);
            }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Behavior")]
        [DefaultValue(5)]
        public virtual decimal LargeChange
        {
            get
            {
                return this.ToExternalValue(base.LargeChange);
            }
            set
            {
                // Stored scaled and rounded, so at 0 places a LargeChange of 2.6 becomes 3.
                base.LargeChange = this.ToInternalValue(value);
            }
        }

        [DefaultValue(5)]
        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public virtual decimal TickFrequency
        {
            get
            {
                return this.ToExternalValue(base.TickFrequency);
            }
            set
            {
                // Scaled like Value; ticks therefore fall every TickFrequency units of the decimal
                // value.
                base.TickFrequency = this.ToInternalValue(value);
            }
        }
    }
}
