/*
 * Wraps one PropertyInfo the same way FieldAccessor wraps a field, and adds index arguments for
 * indexed properties and accessor checks for abstract, virtual and override. Each overload without
 * an index passes null, which suits ordinary properties that take no index.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public class PropertyAccessor : MemberAccessor, IPropertyAccessor
    {
        private Type _elementValueType;

        public PropertyAccessor(PropertyInfo propertyInfo)
            : base(propertyInfo)
        {
            // Dictionary<string, int> has no array element type and is not IEnumerable<> itself,
            // so the interface search yields KeyValuePair<string, int>; string would give char,
            // which the check below replaces with string.
            _elementValueType = ValueType.GetElementTypeEx() ?? ValueType;

            if (ValueType == typeof(string))
                _elementValueType = ValueType;
        }

        public new PropertyInfo Info
        {
            get { return base.Info as PropertyInfo; }
        }

        public Type ValueType
        {
            get { return Info.PropertyType; }
        }

        public Type ElementValueType
        {
            get { return _elementValueType; }
        }

        public bool IsEnumerable
        {
            get
            {
                if (ValueType == typeof(string)) return false;
                return ValueType.IsEnumerable();
            }
        }

        public bool IsAbstract
        {
            // GetGetMethod() with no arguments returns public accessors only. The public getter
            // decides if there is one, otherwise the public setter does, and a property with
            // neither public accessor reports false. IsVirtual and IsOverride follow the same
            // order.
            get
            {
                var getMethod = Info.GetGetMethod();
                if (getMethod != null)
                    return getMethod.IsAbstract;

                var setMethod = Info.GetSetMethod();
                if (setMethod != null)
                    return setMethod.IsAbstract;

                return false;
            }
        }

        public bool IsVirtual
        {
            get
            {
                var getMethod = Info.GetGetMethod();
                if (getMethod != null)
                    return getMethod.IsVirtual;

                var setMethod = Info.GetSetMethod();
                if (setMethod != null)
                    return setMethod.IsVirtual;

                return false;
            }
        }

        public bool IsOverride
        {
            get
            {
                var getMethod = Info.GetGetMethod();
                if (getMethod != null)
                    return getMethod.IsOverride();

                var setMethod = Info.GetSetMethod();
                if (setMethod != null)
                    return setMethod.IsOverride();

                return false;
            }
        }

        public object GetValue(object obj)
        {
            return GetValue(obj, null);
        }

        /// <summary>
        /// index must match the indexer's parameters, or be null for a property that takes no
        /// index.
        /// </summary>
        public object GetValue(object obj, object[] index)
        {
            Ensure.Argument.NotNull(obj);
            return Info.GetValue(obj, index);
        }

        public IEnumerable<object> ExtractValues(object obj)
        {
            return ExtractValues(obj, null);
        }

        /// <summary>
        /// Runs lazily like FieldAccessor.ExtractValues: the null check and the read wait for first
        /// enumeration. A null value yields an empty sequence, a non-enumerable value yields
        /// itself, and a collection yields its elements.
        /// </summary>
        public IEnumerable<object> ExtractValues(object obj, object[] index)
        {
            Ensure.Argument.NotNull(obj);
            var value = GetValue(obj, index);
            if (value == null)
                yield break;
            if (IsEnumerable == false)
            {
                yield return value;
                yield break;
            }
            foreach (var child in value as System.Collections.IEnumerable)
            {
                yield return child;
            }
        }

        public void SetValue(object obj, object value)
        {
            SetValue(obj, value, null);
        }

        public void SetValue(object obj, object value, object[] index)
        {
            Ensure.Argument.NotNull(obj);
            Info.SetValue(obj, value, index);
        }
    }
}
