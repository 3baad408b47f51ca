/*
 * Maps a color to the fully bright hue it lies on: the largest channel becomes 255, the smallest
 * becomes 0, and the middle one is stretched between them.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace BraraTia.ToolDevelopmentKit.Windows
{
	[ValueConversion(typeof(System.Windows.Media.Color), typeof(System.Windows.Media.Color))]
	public class ColorToGradation2DColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			System.Windows.Media.Color c = (System.Windows.Media.Color)value;
			byte[] col = new byte[] { c.R, c.G, c.B };
			byte max = Math.Max(col[0], Math.Max(col[1], col[2]));
			byte min = Math.Min(col[0], Math.Min(col[1], col[2]));
			byte[] rgb = new byte[3];

			for (int i = 0; i < 3; i++)
			{
				// max and min do not change inside the loop, so a gray input, where they are
				// equal, returns pure red on the first pass. Example: 200, 100, 50 gives 255, then
				// 255*50/150 = 85, then 0.
				if (max != min)
				{
					if (col[i] != max)
					{
						if (col[i] != min)
						{
							rgb[i] = (byte)(255 * (col[i] - min) / (max - min));
						}
						else
						{
							rgb[i] = 0;
						}
					}
					else
					{
						rgb[i] = 255;
					}
				}
				else
				{
					return System.Windows.Media.Color.FromRgb(255, 0, 0);
				}
			}

			return System.Windows.Media.Color.FromRgb(rgb[0], rgb[1], rgb[2]);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new Exception("Conversion not implemented.");
		}
	}
}
