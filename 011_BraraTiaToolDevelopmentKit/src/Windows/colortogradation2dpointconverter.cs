/*
 * Places a marker on a 100 by 100 gradient square by returning a margin. The left offset shrinks
 * as min/max grows, and the top offset shrinks as the largest channel grows.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace BraraTia.ToolDevelopmentKit.Windows
{
	[ValueConversion(typeof(System.Windows.Media.Color), typeof(System.Windows.Thickness))]
	public class ColorToGradation2DPointConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			System.Windows.Media.Color c = (System.Windows.Media.Color)value;
			Thickness tn = new Thickness();
			byte max = Math.Max(c.R, Math.Max(c.G, c.B));
			byte min = Math.Min(c.R, Math.Min(c.G, c.B));
			const int width = 100;
			const int height = 100;

			tn.Left = width;
			if (max > 0)
			{
				// Example: 255, 128, 0 gives Left = 100 - 0 - 4 = 96 and Top = 100 - 100 - 4 = -4.
				// Black skips this division and lands at 96, 96.
				tn.Left -= (double)min / max * width;
			}

			tn.Left -= 4; // 半径分

			tn.Top = height;
			tn.Top -= (double)max / 255 * height;

			tn.Top -= 4; // 半径分

			return tn;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new Exception("Conversion not implemented.");
		}
	}
}
