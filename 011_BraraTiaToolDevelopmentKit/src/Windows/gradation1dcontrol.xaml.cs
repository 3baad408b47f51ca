/*
 * A user control with a decimal Value dependency property that coercion keeps between 0 and 255.
 * Each change of the effective value is raised again as a bubbling ValueChanged routed event
 * carrying the old and new values.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BraraTia.ToolDevelopmentKit.Windows
{
	public partial class Gradation1DControl : UserControl
	{
		public static readonly DependencyProperty ValueProperty;
		public static readonly RoutedEvent ValueChangedEvent;

		const decimal MinValue = 0m;
		const decimal MaxValue = 255m;

		public Gradation1DControl()
			: base()
		{
			this.InitializeComponent();
		}

		public event RoutedPropertyChangedEventHandler<decimal> ValueChanged
		{
			add
			{
				AddHandler(ValueChangedEvent, value);
			}
			remove
			{
				RemoveHandler(ValueChangedEvent, value);
			}
		}

		public decimal Value
		{
			get
			{
				return (decimal)GetValue(ValueProperty);
			}
			set
			{
				SetValue(ValueProperty, value);
			}
		}

		protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<decimal> args)
		{
			RaiseEvent(args);
		}

		static FrameworkPropertyMetadata GetValuePropertyMetadata()
		{
			return new FrameworkPropertyMetadata(
				0m,
				new PropertyChangedCallback(OnValuePropertyChanged),
				new CoerceValueCallback(CoerceValueProperty));
		}

		/// <summary>
		/// Coercion clamps instead of rejecting: 300 becomes 255 and -5 becomes 0.
		/// </summary>
		static object CoerceValueProperty(DependencyObject d, object basevalue)
		{
			decimal value = (decimal)basevalue;

			value = Math.Max(MinValue, Math.Min(MaxValue, value));

			return value;
		}

		/// <summary>
		/// Runs only after the coerced value has changed. d is the control the property belongs to,
		/// so the cast finds a Gradation1DControl.
		/// </summary>
		static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Gradation1DControl c = d as Gradation1DControl;
			var args =
				new RoutedPropertyChangedEventArgs<decimal>((decimal)e.OldValue, (decimal)e.NewValue, Gradation1DControl.ValueChangedEvent);

			c.OnValueChanged(args);
		}

		/// <summary>
		/// ValueChangedEvent is registered after the property, which is fine because the change
		/// callback reads it only when a value changes at run time.
		/// </summary>
		static Gradation1DControl()
		{
			ValueProperty =
				DependencyProperty.Register("Value", typeof(decimal), typeof(Gradation1DControl), GetValuePropertyMetadata());

			ValueChangedEvent =
				EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<decimal>), typeof(Gradation1DControl));
		}
	}
}
