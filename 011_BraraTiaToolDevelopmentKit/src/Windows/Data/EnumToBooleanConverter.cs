/*
 * Maps an enum value to true when it equals the member named by ConverterParameter, and maps true
 * back to that member.
 */
namespace BraraTia.ToolDevelopmentKit.Windows.Data
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Globalization;

    [ValueConversion(typeof(Enum), typeof(bool))]
    public class EnumToBooleanConverter : IValueConverter
    {
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string valueStr = parameter as string;
            object enumValue = null;

            if (valueStr == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // A value that is not a single defined member of its enum, such as an unnamed
            // combination, gives UnsetValue. With value Mode.B, parameter "B" gives true and "A"
            // gives false.
            if (Enum.IsDefined(value.GetType(), value))
            {
                enumValue = Enum.Parse(value.GetType(), valueStr);
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }

            return enumValue == null ? DependencyProperty.UnsetValue : enumValue.Equals(value);

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string conversionValue = parameter as string;
            
            if (conversionValue == null)
            {
                return DependencyProperty.UnsetValue;
            }
            // False returns Binding.DoNothing, leaving the source untouched, so only a binding
            // switched to true writes its member back.
            if (value is bool && !(bool)value)
            {
                return Binding.DoNothing;
            }
            return Enum.Parse(targetType, conversionValue);
        }
    }
}
