/*
 * Wraps a media color in a new SolidColorBrush, and reads the color back out of a brush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace BraraTia.ToolDevelopmentKit.Windows
{
	[ValueConversion(typeof(double), typeof(byte))]
	public class ColorToBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Both directions cast directly, so a value of any other type throws instead of giving
			// UnsetValue.
			return new SolidColorBrush((System.Windows.Media.Color)value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ((SolidColorBrush)value).Color;
		}
	}
}
