/*
 * Shows a float angle stored in radians as degrees and converts edited degrees back to radians
 * through MathUtility.
 */
namespace BraraTia.ToolDevelopmentKit.Windows.Data
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Globalization;

    [ValueConversion(typeof(float), typeof(float))]
    public class RadianToDegreeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            float degree;
            if (!(value is float))
            {
                return DependencyProperty.UnsetValue;
            }

            degree = MathUtility.ConvertRadianToDegrees((float)value);
            // Float rounding can leave a converted angle slightly off a whole degree. Any result
            // within 0.00001 of an integer is snapped to it, so 89.999995 displays as 90.
            if (Math.Abs(Math.Round(degree) - degree) < 0.00001)
            {
                degree = (float)Math.Round(degree);
            }
            return degree;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            float rad;
            if (value == null)
                return DependencyProperty.UnsetValue;

            // The value is parsed from its text, so strings and other numeric types are accepted.
            // No snapping is applied on the way back.
            if (!float.TryParse(value.ToString(), out rad))
                return DependencyProperty.UnsetValue;

            return MathUtility.ConvertDegreeToRadians(rad);
        }
    }
}
