using System;
using System.Globalization;
using System.Reflection;

namespace BraraTia.SoundFoundation.Legacies.FileFormat
{
    /// <summary>
    /// Sets a property of a legacy file object from a name and a text read from the file.
    /// Names are the property names (case ignored); enum values are their names or numbers.
    /// A name that is not a writable property is a format error.
    /// </summary>
    internal static class LegacyValueBinder
    {
        public static PropertyInfo GetProperty(object target, string name)
        {
            PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property == null)
            {
                throw new FormatException(string.Format("unknown item '{0}' in {1}.", name, target.GetType().Name));
            }
            return property;
        }

        public static void Set(object target, string name, string text)
        {
            PropertyInfo property = GetProperty(target, name);
            Type type = property.PropertyType;
            object value;

            if (type == typeof(string)) { value = text; }
            else if (type == typeof(string[])) { value = text.Split('|'); }
            else if (type.IsEnum) { value = Enum.Parse(type, text.Trim(), true); }
            else { value = Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture); }

            property.SetValue(target, value, null);
        }
    }
}
