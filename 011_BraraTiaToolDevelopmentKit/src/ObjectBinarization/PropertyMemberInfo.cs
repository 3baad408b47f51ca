/*
 * Wraps a reflected PropertyInfo behind IFieldInfo so a property can be handled through the same
 * interface as a field. Most members pass straight through to the PropertyInfo; Attributes
 * translates property flags into field flags, and the read and write methods add checks before
 * calling the property's accessors.
 */
using System;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class PropertyMemberInfo : IFieldInfo
    {
        PropertyInfo _PropertyInfo;

        public PropertyMemberInfo( PropertyInfo info )
        {
            Ensure.Argument.NotNull( info );

            _PropertyInfo = info;
        }

        public MemberInfo MemberInfo { get { return _PropertyInfo; } }
        public FieldAttributes Attributes
        {
            get
            {
                // PrivateScope is zero, so the result holds only the flags copied below:
                // SpecialName, HasDefault and RTSpecialName.
                FieldAttributes result = FieldAttributes.PrivateScope;
                if ( ( _PropertyInfo.Attributes & PropertyAttributes.SpecialName ) != 0 )
                {
                    result |= FieldAttributes.SpecialName;
                }
                if ( ( _PropertyInfo.Attributes & PropertyAttributes.HasDefault ) != 0 )
                {
                    result |= FieldAttributes.HasDefault;
                }
                if ( ( _PropertyInfo.Attributes & PropertyAttributes.RTSpecialName ) != 0 )
                {
                    result |= FieldAttributes.RTSpecialName;
                }

                return result;
            }
        }
        public Type DeclaringType { get { return _PropertyInfo.DeclaringType; } }
        public Type FieldType { get { return _PropertyInfo.PropertyType; } }
        public bool IsSpecialName { get { return _PropertyInfo.IsSpecialName; } }
        public MemberTypes MemberType { get { return _PropertyInfo.MemberType; } }
        public string Name { get { return _PropertyInfo.Name; } }
        public Type ReflectedType { get { return _PropertyInfo.ReflectedType; } }

        public object[] GetCustomAttributes( bool inherit )
        {
            return _PropertyInfo.GetCustomAttributes( inherit );
        }
        public object[] GetCustomAttributes( Type attributeType, bool inherit )
        {
            return _PropertyInfo.GetCustomAttributes( attributeType, inherit );
        }
        public TAttribute[] GetCustomAttributes<TAttribute>( bool inherit ) where TAttribute : Attribute
        {
            // as yields null instead of throwing if the returned array is not a TAttribute[].
            return _PropertyInfo.GetCustomAttributes( typeof( TAttribute ), inherit ) as TAttribute[];
        }
        public object GetValue( object obj )
        {
            // The property must be readable and obj non-null; any exception from the read,
            // including one thrown by the getter, becomes an ArgumentException with no message or
            // inner exception.
            Ensure.Argument.True( _PropertyInfo.CanRead );
            Ensure.Argument.NotNull( obj );

            try
            {
                // The null index argument reads a non-indexed property.
                return _PropertyInfo.GetValue( obj, null );
            }
            catch
            {
                throw new ArgumentException();
            }
        }
        public bool IsDefined( Type attributeType, bool inherit )
        {
            return _PropertyInfo.IsDefined( attributeType, inherit );
        }
        public void SetValue( object obj, object value )
        {
            // Only this overload checks CanWrite; the five-argument overload passes straight
            // through with a null index.
            Ensure.Argument.True( _PropertyInfo.CanWrite );

            _PropertyInfo.SetValue( obj, value, null );
        }
        public void SetValue( object obj, object value, BindingFlags invokeAttr, Binder binder, System.Globalization.CultureInfo culture )
        {
            _PropertyInfo.SetValue( obj, value, invokeAttr, binder, null, culture );
        }
        public override string ToString()
        {
            return _PropertyInfo.ToString();
        }
    }
}
