using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BraraTia.SoundFoundation.Legacies.FileFormat
{
    /// <summary>
    /// Reads a legacy text file into an object. ';' starts a comment. "@ListName" starts a section
    /// whose entries are added to that list of the root object. An entry is
    /// "Label: Name=Value, Name=Value"; the label may be left out ("SE_A" alone is an entry with a
    /// label only). In a list of strings each line is one item. An entry that ends with "{" opens a
    /// block, closed by "}", whose entries are added to the entry itself when it is a list, else to
    /// its list property. A "Type=Kind" field picks the class of the entry through kinds.
    /// An entry's Index is its place in its list unless a field gives it.
    /// </summary>
    internal static class LegacyTextReader
    {
        public static void Read(string filePath, object root, Func<string, Type> kinds)
        {
            IList list = null;
            var blocks = new System.Collections.Generic.Stack<IList>();
            int lineNumber = 0;

            foreach (string text in File.ReadAllLines(filePath, Encoding.Default))
            {
                lineNumber++;
                string line = text.Split(';')[0].Trim();
                if (line.Length == 0) { continue; }

                try
                {
                    if (line[0] == '@')
                    {
                        list = (IList)LegacyValueBinder.GetProperty(root, line.Substring(1).Trim()).GetValue(root, null);
                        blocks.Clear();
                    }
                    else if (line == "}")
                    {
                        list = blocks.Pop();
                    }
                    else if (list == null)
                    {
                        throw new FormatException("entry outside a section.");
                    }
                    else if (list.GetType().GetProperty("Item").PropertyType == typeof(string))
                    {
                        list.Add(line);
                    }
                    else
                    {
                        bool opens = line.EndsWith("{");
                        object item = ReadEntry(opens ? line.Substring(0, line.Length - 1) : line, list, kinds);
                        list.Add(item);

                        if (opens)
                        {
                            blocks.Push(list);
                            list = item as IList ?? GetListProperty(item);
                        }
                    }
                }
                catch (Exception exception)
                {
                    throw new FormatException(string.Format("{0}({1}): {2}", filePath, lineNumber, exception.Message), exception);
                }
            }

            if (blocks.Count > 0)
            {
                throw new FormatException(string.Format("{0}: '}}' is missing.", filePath));
            }
        }

        private static object ReadEntry(string line, IList list, Func<string, Type> kinds)
        {
            int colon = line.IndexOf(':');
            string head = (colon < 0 ? line : line.Substring(0, colon)).Trim();
            string[] fields = colon < 0 ? new string[0] : line.Substring(colon + 1).Split(',').Select(f => f.Trim()).Where(f => f.Length > 0).ToArray();
            Type type = list.GetType().GetProperty("Item").PropertyType;

            foreach (string field in fields)
            {
                string[] pair = field.Split('=');
                if (pair.Length == 2 && pair[0].Trim() == "Type")
                {
                    type = kinds == null ? null : kinds(pair[1].Trim());
                    if (type == null) { throw new FormatException("unknown type '" + pair[1].Trim() + "'."); }
                }
            }

            object item = Activator.CreateInstance(type);

            PropertyInfo index = type.GetProperty("Index");
            if (index != null) { index.SetValue(item, list.Count, null); }

            if (head.Length > 0)
            {
                LegacyValueBinder.Set(item, type.GetProperty("Label") != null ? "Label" : "Name", head);
            }

            foreach (string field in fields)
            {
                string[] pair = field.Split('=');
                if (pair.Length != 2) { throw new FormatException("'" + field.Trim() + "' is not Name=Value."); }
                if (pair[0].Trim() != "Type") { LegacyValueBinder.Set(item, pair[0].Trim(), pair[1]); }
            }

            return item;
        }

        private static IList GetListProperty(object item)
        {
            foreach (PropertyInfo property in item.GetType().GetProperties())
            {
                if (typeof(IList).IsAssignableFrom(property.PropertyType)) { return (IList)property.GetValue(item, null); }
            }
            throw new FormatException(item.GetType().Name + " holds no entries.");
        }
    }
}
