using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);

    /// <summary>
    /// A control whose value can follow other controls through a <see cref="ValueSynchronizable"/>.
    /// </summary>
    public interface IValueSynchronizable
    {
        decimal Value { get; set; }
    }

    /// <summary>
    /// Raises a control's ValueChanged and passes the value on to the linked controls.
    /// "a += b" links a and b both ways; "a -= b" unlinks them.
    /// </summary>
    public class ValueSynchronizable
    {
        private readonly IValueSynchronizable owner;
        private readonly List<ValueSynchronizable> targets = new List<ValueSynchronizable>();
        private bool synchronizing;

        public ValueSynchronizable(IValueSynchronizable owner)
        {
            this.owner = owner;
        }

        public event ValueChangedEventHandler ValueChanged;

        /// <summary>Raised when the value came from a linked control.</summary>
        public event ValueChangedEventHandler Synchronized;

        /// <summary>
        /// Raises Synchronized (for a value set by a linked control) and ValueChanged, then sets the
        /// value on each linked control that holds another value.
        /// </summary>
        public void DispatchValueChangedEvent()
        {
            ValueChangedEventArgs e = new ValueChangedEventArgs(true, this.synchronizing);

            if (this.synchronizing && this.Synchronized != null)
            {
                this.Synchronized(this.owner, e);
            }
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this.owner, e);
            }

            foreach (ValueSynchronizable target in this.targets.ToArray())
            {
                if (target.synchronizing || target.owner.Value == this.owner.Value)
                {
                    continue;
                }

                target.synchronizing = true;
                try
                {
                    target.owner.Value = this.owner.Value;
                }
                finally
                {
                    target.synchronizing = false;
                }
            }
        }

        public static ValueSynchronizable operator +(ValueSynchronizable source, ValueSynchronizable target)
        {
            if (!source.targets.Contains(target)) { source.targets.Add(target); }
            if (!target.targets.Contains(source)) { target.targets.Add(source); }
            return source;
        }

        public static ValueSynchronizable operator -(ValueSynchronizable source, ValueSynchronizable target)
        {
            source.targets.Remove(target);
            target.targets.Remove(source);
            return source;
        }
    }

    public enum NumericEditMode
    {
        UpDownOnly,
        TrackBar,
        FloatingBar,
    }

    /// <summary>
    /// A borderless window with an <see cref="NTrackBar"/>, shown under NumericEdit's button;
    /// it closes when it loses the focus.
    /// </summary>
    public class FloatingTrackBar : Form, IValueSynchronizable
    {
        private readonly NTrackBar trackBar = new NTrackBar { Dock = DockStyle.Fill };

        public FloatingTrackBar()
        {
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.ClientSize = new Size(200, this.trackBar.VisibleHeight);
            this.Controls.Add(this.trackBar);
            this.Deactivate += delegate { this.Close(); };
        }

        public decimal Value { get { return this.trackBar.Value; } set { this.trackBar.Value = value; } }
        public decimal Minimum { get { return this.trackBar.Minimum; } set { this.trackBar.Minimum = value; } }
        public decimal Maximum { get { return this.trackBar.Maximum; } set { this.trackBar.Maximum = value; } }
        public decimal Increment { get { return this.trackBar.Increment; } set { this.trackBar.Increment = value; } }
        public decimal SmallChange { get { return this.trackBar.SmallChange; } set { this.trackBar.SmallChange = value; } }
        public decimal LargeChange { get { return this.trackBar.LargeChange; } set { this.trackBar.LargeChange = value; } }
        public int DecimalPlaces { get { return this.trackBar.DecimalPlaces; } set { this.trackBar.DecimalPlaces = value; } }
        public decimal TickFrequency { get { return this.trackBar.TickFrequency; } set { this.trackBar.TickFrequency = value; } }
        public TickStyle TickStyle { get { return this.trackBar.TickStyle; } set { this.trackBar.TickStyle = value; } }

        /// <summary>Kept for the spin box format; the bar shows no text.</summary>
        public bool ThousandsSeparator { get; set; }

        public static implicit operator ValueSynchronizable(FloatingTrackBar src)
        {
            return src.trackBar.ValueSynchronized;
        }
    }

    /// <summary>A mark drawn on a TrackBarCtrl at a value.</summary>
    public interface ITrackBarMarker
    {
        int Value { get; }
        string Text { get; }
        void Draw(Graphics gc, Rectangle rect, TrackBarMakerDrawInfo info);
    }

    /// <summary>What NMenuStrip answers to a mouse-activation message.</summary>
    public enum NMenuStripMouseActivateMode
    {
        Activate,
        ActivateAndIgnoreEvent,
        NoActivate,
        NoActivateAndIgnoreEvent,
    }
}
