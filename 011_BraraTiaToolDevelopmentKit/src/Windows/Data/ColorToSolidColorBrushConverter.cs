/*
 * Converts an IColor into a WPF SolidColorBrush, with the binding's ConverterParameter choosing
 * the view. "Alpha" shows the alpha channel as an opaque gray and "Rgb" shows the color fully
 * opaque. Anything else, including no parameter, keeps all four channels. ConvertBack rebuilds an
 * RgbaColor from the brush's four channels and ignores the parameter.
 */
namespace BraraTia.ToolDevelopmentKit.Windows.Data
{
    using System;
    using System.Windows;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;

    [ValueConversion(typeof(IColor), typeof(SolidColorBrush))]
    public class ColorToSolidColorBrushConverter : IValueConverter
    {
        private const string RgbParameter = "Rgb";
        private const string AlphaParameter = "Alpha";

        /// <summary>
        /// Copies the alpha byte into red, green and blue and makes the result opaque. An alpha of
        /// 128 gives the brush color (128, 128, 128, 255), a mid gray.
        /// </summary>
        private static Color GetColorAsABBB(IColor color)
        {
            return new System.Windows.Media.Color
            {
                R = ColorUtilityRgba8.GetA(color),
                G = ColorUtilityRgba8.GetA(color),
                B = ColorUtilityRgba8.GetA(color),
                A = byte.MaxValue,
            };
        }

        private static Color GetColorAsRGBA(IColor color)
        {
            return new System.Windows.Media.Color
            {
                R = ColorUtilityRgba8.GetR(color),
                G = ColorUtilityRgba8.GetG(color),
                B = ColorUtilityRgba8.GetB(color),
                A = ColorUtilityRgba8.GetA(color),
            };
        }

        private static Color GetColorAsRGB(IColor color)
        {
            return new System.Windows.Media.Color
            {
                R = ColorUtilityRgba8.GetR(color),
                G = ColorUtilityRgba8.GetG(color),
                B = ColorUtilityRgba8.GetB(color),
                A = byte.MaxValue,
            };
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            System.Windows.Media.Color color;


            IColor conversionColor = value as IColor;
            if (conversionColor == null)
            {
                // UnsetValue tells the binding that no conversion happened, so it uses its
                // fallback value or the target's default.
                return DependencyProperty.UnsetValue;
            }

            // A non-string parameter becomes null here and falls through to the default RGBA case.
            switch (parameter as string)
            {
                case AlphaParameter:
                    color = GetColorAsABBB(conversionColor);
                    break;
                case RgbParameter:
                    color = GetColorAsRGB(conversionColor);
                    break;
                default:
                    color = GetColorAsRGBA(conversionColor);
                    break;
            }
            return new SolidColorBrush(color);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush solidColorBrush = value as SolidColorBrush;
            if (solidColorBrush == null)
            {
                return DependencyProperty.UnsetValue;
            }
            // Because the parameter is ignored, a brush produced in Alpha mode converts back to a
            // gray color with alpha 255, not to the original color.
            RgbaColor result = new RgbaColor();
            ColorUtilityRgba8.SetR(result, solidColorBrush.Color.R);
            ColorUtilityRgba8.SetG(result, solidColorBrush.Color.G);
            ColorUtilityRgba8.SetB(result, solidColorBrush.Color.B);
            ColorUtilityRgba8.SetA(result, solidColorBrush.Color.A);
            return result;
        }
    }
}
