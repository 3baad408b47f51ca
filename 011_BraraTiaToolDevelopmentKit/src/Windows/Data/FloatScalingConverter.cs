/*
 * Multiplies a float by the factor given as ConverterParameter and divides the factor back out in
 * ConvertBack. The factor is 1 whenever the parameter is missing or not a number.
 */
namespace BraraTia.ToolDevelopmentKit.Windows.Data
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Globalization;

    [ValueConversion(typeof(float), typeof(float))]
    public class FloatScalingConverter : IValueConverter
    {
        private const float DefaultScale = 1.0f;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            float factor;
            if (!(value is float))
            {
                return DependencyProperty.UnsetValue;
            }

            // float.TryParse here uses the current culture, not the culture argument. With
            // parameter "100", a value of 0.5 converts to 50.
            if (parameter == null || !float.TryParse(parameter.ToString(), out factor))
            {
                factor = DefaultScale;
            }
            return (float)(value) * factor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            float factor;
            float result;
            if (value == null)
                return DependencyProperty.UnsetValue;

            if (parameter == null || !float.TryParse(parameter.ToString(), out factor))
            {
                factor = DefaultScale;
            }
            // Dividing by a zero factor would give infinity or NaN, so UnsetValue is returned
            // instead.
            if (factor == 0.0f)
                return DependencyProperty.UnsetValue;

            // The value is parsed from its text, so strings and boxed numbers both convert back.
            // "50" with parameter "100" gives 0.5.
            if (float.TryParse(value.ToString(), out result))
            {
                return result / factor;
            }
            return DependencyProperty.UnsetValue;
        }
    }
}
