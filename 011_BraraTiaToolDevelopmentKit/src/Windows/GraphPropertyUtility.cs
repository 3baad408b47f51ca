/*
 * Reads and writes object properties by name through reflection, either one level deep or along a
 * chain of names. The chained versions walk the path with the single-name GetProperty. They return
 * null, or do nothing, as soon as a link is missing or null. The single-name versions look the
 * property up on the runtime type of source.
 */
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    public class GraphPropertyUtility
    {
        public static object GetProperty(object source, params string[] names)
        {
            object ret = source;
            object temp = null;
            if(names == null)
            {
                return null;
            }
            // Each step resolves name on the previous result. An empty names array skips the loop
            // and returns null rather than source.
            for(int i=0 ; i < names.Length ; i++)
            {
                var name = names[i];
                temp = GetProperty(ret, name);
                if(temp == null)
                {
                    return null;
                }
                ret = temp;
            }
            return temp;
        }

        public static void SetProperty(object source, object value, params string[] names)
        {
            object parent = source;
            object temp = null;
            if(names == null)
            {
                return;
            }
            for(int i=0 ; i < names.Length ; i++)
            {
                // Only the last name is assigned; the earlier names are read to reach its owner,
                // so SetProperty(o, 5, "A", "B") sets o.A.B to 5.
                if(i == names.Length-1)
                {
                    SetProperty(parent, value, names[i]);
                    return;
                }
                temp = GetProperty(parent, names[i]);
                if(temp == null)
                {
                    return;
                }
                parent = temp;
            }
        }

        public static object GetProperty(object source, string property)
        {
            if( source == null )
            {
                return null;
            }
            if( property == null )
            {
                return null;
            }
            // Type.GetProperty with only a name finds public properties of the runtime type, so a
            // non-public or misspelled name yields null.
            PropertyInfo propertyInfo = source.GetType().GetProperty(property);
            if(propertyInfo == null)
            {
                return null;
            }

            return propertyInfo.GetValue(source, null);
        }
        public static void SetProperty(object source, object value, string property)
        {
            if( source == null )
            {
                return;
            }
            if( property == null )
            {
                return;
            }
            PropertyInfo propertyInfo = source.GetType().GetProperty(property);
            if(propertyInfo == null)
            {
                return;
            }

            propertyInfo.SetValue(source, value, null);
        }
    }
}
