/*
 * Converts between the library's IColor and a WPF media color, one channel at a time through
 * ColorUtilityRgba8. The way back builds a new RgbaColor.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace BraraTia.ToolDevelopmentKit.Windows.Data
{
	[ValueConversion(typeof(IColor), typeof(System.Windows.Media.Color))]
	public class ColorToMediaColorConverter : IValueConverter
	{
		int _decimals;

		public int Decimals
		{
			get
			{
				return _decimals;
			}
			set
			{
				_decimals = value;
			}
		}

		#region IValueConverter members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Anything that is not an IColor, null included, yields UnsetValue.
			var cs = value as IColor;
			if (cs == null)
			{
				return DependencyProperty.UnsetValue;
			}

			System.Windows.Media.Color c = new System.Windows.Media.Color();

			c.R = ColorUtilityRgba8.GetR(cs);
			c.G = ColorUtilityRgba8.GetG(cs);
			c.B = ColorUtilityRgba8.GetB(cs);
			c.A = ColorUtilityRgba8.GetA(cs);

			return c;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A value that is not a media color gives UnsetValue instead of throwing.
			if (!(value is System.Windows.Media.Color))
			{
				return DependencyProperty.UnsetValue;
			}

			var c = (System.Windows.Media.Color)value;

			RgbaColor cs = new RgbaColor();

			ColorUtilityRgba8.SetR(cs, c.R);
			ColorUtilityRgba8.SetG(cs, c.G);
			ColorUtilityRgba8.SetB(cs, c.B);
			ColorUtilityRgba8.SetA(cs, c.A);

			// Rounding happens only when Decimals is above zero, so the default 0 leaves the
			// channels exactly as ColorUtilityRgba8 set them. Each rounded result is converted
			// back to float before it is stored.
			if (Decimals > 0)
			{
				cs.R = System.Convert.ToSingle(System.Math.Round(cs.R, Decimals));
				cs.G = System.Convert.ToSingle(System.Math.Round(cs.G, Decimals));
				cs.B = System.Convert.ToSingle(System.Math.Round(cs.B, Decimals));
				cs.A = System.Convert.ToSingle(System.Math.Round(cs.A, Decimals));
			}

			return cs;
		}

		#endregion
	}
}
