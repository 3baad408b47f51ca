/*
 * Exposes an IColor as bindable 8-bit R, G, B and A values, a hue and a media color. Each setter
 * builds a new color from the current one, changes one part and assigns it to ColorInternal.
 * ColorInternal writes it into the shared source through Set and raises notifications for every
 * exposed property, since one edit can change them all.
 */
using System;
using System.Windows.Media;

namespace BraraTia.ToolDevelopmentKit.Windows
{
	public class ColorPickerViewModel : BraraTia.ToolDevelopmentKit.ViewModels.WorkspaceViewModel
	{
		public ColorPickerViewModel(IColor source)
		{
			Ensure.Argument.NotNull(source);
			_source = source;
		}

		public int R
		{
			get
			{
				return ColorUtilityRgba8.GetR(ColorInternal);
			}

			set
			{
				if (ColorUtilityRgba8.GetR(ColorInternal) == value)
				{
					return;
				}

				// The value is cast to byte, so callers must keep it within 0 to 255. The copy
				// means the source changes only through ColorInternal.
				RgbaColor c = new RgbaColor(ColorInternal);
				ColorUtilityRgba8.SetR(c, (byte)value);
				ColorInternal = c;
			}
		}

		public int G
		{
			get
			{
				return ColorUtilityRgba8.GetG(ColorInternal);
			}

			set
			{
				if (ColorUtilityRgba8.GetG(ColorInternal) == value)
				{
					return;
				}

				RgbaColor c = new RgbaColor(ColorInternal);
				ColorUtilityRgba8.SetG(c, (byte)value);
				ColorInternal = c;
			}
		}

		public int B
		{
			get
			{
				return ColorUtilityRgba8.GetB(ColorInternal);
			}

			set
			{
				if (ColorUtilityRgba8.GetB(ColorInternal) == value)
				{
					return;
				}

				RgbaColor c = new RgbaColor(ColorInternal);
				ColorUtilityRgba8.SetB(c, (byte)value);
				ColorInternal = c;
			}
		}

		public int A
		{
			get
			{
				return ColorUtilityRgba8.GetA(ColorInternal);
			}

			set
			{
				if (ColorUtilityRgba8.GetA(ColorInternal) == value)
				{
					return;
				}

				RgbaColor c = new RgbaColor(ColorInternal);
				ColorUtilityRgba8.SetA(c, (byte)value);
				ColorInternal = c;
			}
		}

		public int H
		{
			get
			{
				// Hue is shown multiplied by 255 and truncated to an int. The setter divides by
				// 255 and applies the result through an HsvaColor built from the current color.
				return (int)(ColorInternal.H * 255.0f);
			}

			set
			{
				HsvaColor c = new HsvaColor(ColorInternal);
				c.H = value / 255.0f;
				ColorInternal = c;
			}
		}

		public System.Windows.Media.Color Color
		{
			get
			{
				return System.Windows.Media.Color.FromRgb((byte)R, (byte)G, (byte)B);
			}

			set
			{
				// Alpha is left as it is. Each channel assignment is its own update, with its own
				// round of notifications.
				R = value.R;
				G = value.G;
				B = value.B;
			}
		}

		protected virtual IColor ColorInternal
		{
			get
			{
				return _source;
			}

			set
			{
				if (_source.Equals(value))
				{
					return;
				}

				_source.Set(value);
				OnPropertyChanged("ColorInternal");
				OnPropertyChanged("R");
				OnPropertyChanged("G");
				OnPropertyChanged("B");
				OnPropertyChanged("A");
				OnPropertyChanged("H");
				OnPropertyChanged("Color");
			}
		}

		readonly IColor _source;
	}
}
