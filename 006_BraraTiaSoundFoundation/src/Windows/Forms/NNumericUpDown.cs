namespace BraraTia.SoundFoundation.Windows.Forms
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// A NumericUpDown control that can be synchronized with <see cref="IValueSynchronizable"/>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// When the value changes and lies strictly between Minimum and Maximum without being a multiple of Increment,
    /// it is rounded to the nearest multiple of Increment and then limited to Minimum and Maximum.
    /// </para>
    /// <para>
    /// The mouse wheel scrolls the value by Increment within Minimum and Maximum.
    /// </para>
    /// </remarks>
    [ToolboxBitmap(typeof(System.Windows.Forms.NumericUpDown))]
    public class NNumericUpDown : System.Windows.Forms.NumericUpDown, IValueSynchronizable
    {
        private ValueSynchronizable valueSynchronizable;

        /// <summary>
        /// Construct an NNumericUpDown.
        /// </summary>
        public NNumericUpDown() : base()
        {
            // Event handlers attach to whichever valueSynchronizable is current. Replacing it through
            // ValueSynchronized leaves earlier handlers on the old instance.
            this.valueSynchronizable = new ValueSynchronizable(this);
            // This matches the DefaultValue on TextAlign, so the designer does not serialize the
            // default.
            base.TextAlign = HorizontalAlignment.Right;
        }

        /// <summary>
        /// Gets and sets an underlying <see cref="ValueSynchronizable"/> control.
        /// 
        /// usually this property is unnecessary, but if you inherit an NNumericUpDown to your class,
        /// you have to use this in your class to make the control to be capable of <see cref="IValueSynchronizable"/>
        /// operations.
        /// </summary>
        [Browsable(false)]
        public ValueSynchronizable ValueSynchronized
        {
            get { return this.valueSynchronizable; }
            set { this.valueSynchronizable = value; }
        }

        /// <summary>
        /// アップダウンボタンに対して文字配列が揃う方向を取得または設定します。
        /// 既定値は HorizontalAlignment.Right です。
        /// </summary>
        [DefaultValue(HorizontalAlignment.Right)]
        public new HorizontalAlignment TextAlign
        {
            get { return base.TextAlign; }
            set { base.TextAlign = value; }
        }

        /// <summary>
        /// Value プロパティ値が変更されたときに発生します。
        /// </summary>
        public new event ValueChangedEventHandler ValueChanged
        {
            add { valueSynchronizable.ValueChanged += value; }
            remove { valueSynchronizable.ValueChanged -= value; }
        }

        /// <summary>
        /// このコントロールに値が同期で入力されたときに発生します。
        /// </summary>
        public new event ValueChangedEventHandler Synchronized
        {
            add { valueSynchronizable.Synchronized += value; }
            remove { valueSynchronizable.Synchronized -= value; }
        }

        /// <summary>
        /// Dispatches ValueChanged and Synchronized Event.
        /// </summary>
        /// <remarks>
        /// A value strictly between Minimum and Maximum that is not a multiple of Increment is first rounded
        /// to a multiple of Increment and limited to Minimum/Maximum; the event is dispatched when the adjusted value is set.
        /// </remarks>
        /// <param name="e"></param>
        protected override void OnValueChanged(EventArgs e)
        {
            // Increment must be non-zero, because decimal % by zero throws DivideByZeroException.
            // Multiples are counted from zero, not from Minimum.
            decimal m = Value % Increment;

            // A value that equals Minimum or Maximum is kept even when it is not a multiple of
            // Increment, so the exact limits stay reachable.
            if (Minimum < Value && Value < Maximum && new decimal(0) != m)
            {
                // Math.Round on decimal rounds halves to even. With Increment 0.5, 1.3 gives 2.6,
                // then 3, then 1.5. 1.25 gives 2.5, then 2, then 1.0.
                decimal a = Math.Round(Value / Increment) * Increment;

                if (a < Minimum)
                {
                    Value = Minimum;
                }
                else if (a > Maximum)
                {
                    Value = Maximum;
                }
                else
                {
                    Value = a;
                }
                // Setting Value re-enters this method with a value that is a multiple or a limit,
                // and that pass dispatches. Returning here makes listeners see only the snapped
                // value, once.
                return;
            }

            // base.OnValueChanged is not called. Value listeners are reached only through valueSynchronizable.
            valueSynchronizable.DispatchValueChangedEvent();
        }

        private void ScrollValue(int direction, decimal scaleAdjustment)
        {
            // The result is clamped before it is assigned, since NumericUpDown throws
            // ArgumentOutOfRangeException for values outside Minimum..Maximum.
            decimal scrolled = Value + scaleAdjustment * direction;
            if (scrolled > Maximum)
            {
                scrolled = Maximum;
            }
            else if (scrolled < Minimum)
            {
                scrolled = Minimum;
            }

            Value = scrolled;
        }

        /// <summary>
        /// Value adjuster by mouse wheeling
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Only the sign of Delta is used, so every wheel message moves exactly one Increment
            // whatever its size.
            int direction = (e.Delta > 0) ? 1 : -1;
            ScrollValue(direction, Increment);
        }

        /// <summary>
        /// Catch mouse messages to dispatch NNumericUpDown's mouse wheel events.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // The wheel message is consumed here and base.WndProc never sees it, so the base wheel
            // scrolling does not also run. The low and high words of LParam are the screen cursor
            // coordinates, and the signed high word of WParam is the wheel delta.
            const int WM_MOUSEWHEEL = 0x0000020A;
            if (WM_MOUSEWHEEL == m.Msg)
            {
                OnMouseWheel(new MouseEventArgs(
                           MouseButtons,
                           0,
                           BraraTia.SoundFoundation.Core.Win32.Utility.LOWORD(m.LParam),
                           BraraTia.SoundFoundation.Core.Win32.Utility.HIWORD(m.LParam),
                           BraraTia.SoundFoundation.Core.Win32.Utility.SignedHIWORD(m.WParam)));
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Throws NullReferenceException when src is null.
        /// </summary>
        public static implicit operator ValueSynchronizable(NNumericUpDown src)
        {
            return src.ValueSynchronized;
        }

        #region IValueSynchronizable interface

        /// <summary>
        /// Assigning through the interface goes through Value, so synchronized values are snapped
        /// like typed ones.
        /// </summary>
        decimal IValueSynchronizable.Value { get { return this.Value; } set { this.Value = value; } }

        #endregion
    }
}
