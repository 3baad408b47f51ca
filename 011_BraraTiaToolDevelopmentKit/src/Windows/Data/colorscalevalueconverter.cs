/*
 * Scales one float color channel between a binding source and a view. In the two 8-bit modes the
 * value is multiplied by 255 on the way to the view and divided by 255 on the way back. The other
 * four listed modes pass it through, and any other mode gives UnsetValue. Each direction can be
 * rounded on its own.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace BraraTia.ToolDevelopmentKit.Windows.Data
{
	[ValueConversion(typeof(float), typeof(float))]
	public sealed class ColorScaleValueConverter : DependencyObject, IValueConverter
	{
		const float ByteScale = 255f;
		const float HueScale = 360f;

		public static readonly DependencyProperty ColorModeProperty;

		/// <summary>
		/// A negative count, such as the default -1, turns rounding off; 0 or more is the number of
		/// decimal places handed to Math.Round.
		/// </summary>
		int _convertDecimals = -1;
		int _convertBackDecimals = -1;

		static ColorScaleValueConverter()
		{
			ColorModeProperty = DependencyProperty.Register(
				"ColorMode",
				typeof(ColorMode),
				typeof(ColorScaleValueConverter),
				new FrameworkPropertyMetadata(ColorMode.RgbaPositive));
		}

		public int ConvertDecimals
		{
			get
			{
				return _convertDecimals;
			}
			set
			{
				_convertDecimals = value;
			}
		}

		public int ConvertBackDecimals
		{
			get
			{
				return _convertBackDecimals;
			}
			set
			{
				_convertBackDecimals = value;
			}
		}

		public ColorMode ColorMode
		{
			get
			{
				return (ColorMode)GetValue(ColorModeProperty);
			}
			set
			{
				SetValue(ColorModeProperty, value);
			}
		}

		#region IValueConverter members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (!(value is float))
			{
				return DependencyProperty.UnsetValue;
			}
			float color = (float)value;

			float real = color;

			ColorMode mode = this.ColorMode;
			switch (mode)
			{
			case ColorMode.Rgb:
			case ColorMode.Rgba:
			case ColorMode.RgbPositive:
			case ColorMode.RgbaPositive:
			break;
			case ColorMode.Rgb8:
			case ColorMode.Rgba8:
			{
				real = color * ByteScale;
			}
			break;
			default:
				return DependencyProperty.UnsetValue;
			}

			// Example in Rgba8 mode: 0.5 becomes 127.5, and with ConvertDecimals set to 0,
			// Math.Round gives 128, because it rounds midpoints to the even value.
			if (ConvertDecimals >= 0)
			{
				return System.Convert.ToSingle(System.Math.Round(real, ConvertDecimals));
			}

			return real;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				// The input is parsed with the current UI culture. Any failure here or further
				// down is caught and returns UnsetValue, so the binding leaves the source
				// unchanged. In Rgb8 mode, 128 comes back as about 0.502.
				float color = System.Convert.ToSingle(value, System.Threading.Thread.CurrentThread.CurrentUICulture);
				float real = color;
				ColorMode mode = ColorMode;
				switch (mode)
				{
				case ColorMode.Rgb:
				case ColorMode.Rgba:
				case ColorMode.RgbPositive:
				case ColorMode.RgbaPositive:
				break;
				case ColorMode.Rgb8:
				case ColorMode.Rgba8:
				{
					real = color / ByteScale;
				}
				break;
				default:
					return DependencyProperty.UnsetValue;
				}

				if (ConvertBackDecimals >= 0)
				{
					return System.Convert.ToSingle(System.Math.Round(real, ConvertBackDecimals));
				}

				return real;
			}
			catch
			{
				return DependencyProperty.UnsetValue;
			}
		}

		#endregion
	}
}
