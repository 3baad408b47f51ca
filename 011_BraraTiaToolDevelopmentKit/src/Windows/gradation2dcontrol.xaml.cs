/*
 * A user control for picking a color from a two-dimensional gradient. Dragging with the left
 * button over MouseCtrl turns the pointer position into a color: the two stops of ColorLayer's
 * gradient are mixed, and the result is scaled by height. The color is stored in the Color
 * dependency property, and each change is raised again as a bubbling ValueChanged routed event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BraraTia.ToolDevelopmentKit.Windows
{
	public partial class Gradation2DControl : UserControl
	{
		public static readonly DependencyProperty ValueProperty;
		public static readonly RoutedEvent ValueChangedEvent;

		static System.Windows.Media.Color _noValue;

		public Gradation2DControl()
			: base()
		{
			this.InitializeComponent();
		}

		public event RoutedPropertyChangedEventHandler<System.Windows.Media.Color> ValueChanged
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

		public System.Windows.Media.Color Color
		{
			get
			{
				return (System.Windows.Media.Color)GetValue(ValueProperty);
			}
			set
			{
				SetValue(ValueProperty, value);
			}
		}

		protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<System.Windows.Media.Color> args)
		{
			RaiseEvent(args);
		}

		static object CoerceValueProperty(DependencyObject d, object basevalue)
		{
			return basevalue;
		}

		static FrameworkPropertyMetadata GetValuePropertyMetadata()
		{
			return new FrameworkPropertyMetadata(
				_noValue,
				new PropertyChangedCallback(OnValuePropertyChanged),
				new CoerceValueCallback(CoerceValueProperty));
		}

		static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Gradation2DControl c = d as Gradation2DControl;
			var args =
				new RoutedPropertyChangedEventArgs<System.Windows.Media.Color>((System.Windows.Media.Color)e.OldValue, (System.Windows.Media.Color)e.NewValue, Gradation2DControl.ValueChangedEvent);

			c.OnValueChanged(args);
		}

		void Rectangle_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			// Mouse capture keeps MouseMove events arriving while the pointer is outside the
			// control, where positions get clamped. It also serves as the dragging flag that
			// MouseMove checks.
			MouseCtrl.CaptureMouse();

			SetColorFromGradation2D(e);
		}

		void Rectangle_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (!MouseCtrl.IsMouseCaptured)
			{
				return;
			}

			SetColorFromGradation2D(e);
		}

		void Rectangle_MouseUp(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			MouseCtrl.ReleaseMouseCapture();
		}

		/// <summary>
		/// Stop 1 is read as the top color and stop 0 as the bottom one, so the gradient must have
		/// at least two stops.
		/// </summary>
		void SetColorFromGradation2D(System.Windows.Input.MouseEventArgs e)
		{
			LinearGradientBrush gradation = (LinearGradientBrush)ColorLayer.Fill;

			GradientStop topColor = gradation.GradientStops[1];
			GradientStop bottomColor = gradation.GradientStops[0];

			int pointX = (int)e.GetPosition(MouseCtrl).X;
			int pointY = (int)e.GetPosition(MouseCtrl).Y;

			// The position is clamped to 0..100 and then divided by the actual size. Horizontal
			// position sets the mix between the stops; vertical position sets brightness, full at
			// the top and black at the bottom.
			pointX = IntUtility.Clamp(pointX, 0, 100);
			pointY = IntUtility.Clamp(pointY, 0, 100);

			float rate = 1f - (float)(pointY / MouseCtrl.ActualHeight);
			float hue = 1f - (float)(pointX / MouseCtrl.ActualWidth);
			hue = FloatUtility.Clamp(hue, 0f, 1f);
			rate = FloatUtility.Clamp(rate, 0f, 1f);

			// Example on a 100 by 100 control at (25, 50): rate is 0.5 and hue is 0.75. A channel
			// that is 255 at stop 1 and 0 at stop 0 becomes 0.5 * (-255 * 0.75 + 255) = 31.875,
			// which truncates to 31.
			float r = rate * ((bottomColor.Color.R - topColor.Color.R) * hue + topColor.Color.R);
			float g = rate * ((bottomColor.Color.G - topColor.Color.G) * hue + topColor.Color.G);
			float b = rate * ((bottomColor.Color.B - topColor.Color.B) * hue + topColor.Color.B);

			Color = System.Windows.Media.Color.FromArgb(255, (byte)r, (byte)g, (byte)b);
		}

		static Gradation2DControl()
		{
			ValueProperty =
				DependencyProperty.Register("Color", typeof(System.Windows.Media.Color), typeof(Gradation2DControl), GetValuePropertyMetadata());
			ValueChangedEvent =
				EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<System.Windows.Media.Color>), typeof(Gradation2DControl));
			_noValue = System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
		}
	}
}
