using System;
using System.Collections.Generic;
using System.Globalization;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    public static class XmlSerializeUtility
    {
        /// <summary>
        /// Parses whitespace-separated values (invariant culture) into a list. When allocator is
        /// given, it is called with the value count and the values go into the list it returns;
        /// otherwise destination is cleared and refilled.
        /// </summary>
        public static void SetCollectionByString<TValue>(
            string text, IList<TValue> destination, Func<int, IList<TValue>> allocator)
        {
            Ensure.Argument.NotNull(text);

            var tokens = text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (allocator != null)
            {
                destination = allocator(tokens.Length);
            }
            else
            {
                Ensure.Argument.NotNull(destination);
                destination.Clear();
            }

            for (int i = 0; i < tokens.Length; ++i)
            {
                var value = (TValue)Convert.ChangeType(tokens[i], typeof(TValue), CultureInfo.InvariantCulture);
                if (allocator != null)
                {
                    destination[i] = value;
                }
                else
                {
                    destination.Add(value);
                }
            }
        }
    }
}
