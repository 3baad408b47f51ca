/*
 * Wraps one FieldInfo for reading and writing through reflection. GetValue and SetValue go
 * straight through the field, while ExtractValues turns the field's value into a sequence of
 * objects. The element type is worked out once in the constructor and cached, with string treated
 * as one value and not as a sequence of characters.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public class FieldAccessor : MemberAccessor, IFieldAccessor
    {
        private Type _elementValueType;

        public FieldAccessor(FieldInfo fieldInfo)
            : base(fieldInfo)
        {
            // As in PropertyAccessor: a List<int> field gives int, a non-enumerable field or a
            // string keeps the field type itself.
            _elementValueType = ValueType.GetElementTypeEx() ?? ValueType;
            if (ValueType == typeof(string))
                _elementValueType = ValueType;
        }

        public new FieldInfo Info
        {
            get { return base.Info as FieldInfo; }
        }

        public Type ValueType
        {
            get { return Info.FieldType; }
        }

        public Type ElementValueType
        {
            get { return _elementValueType; }
        }

        public bool IsEnumerable
        {
            // Strings implement IEnumerable but are excluded here, so ExtractValues yields a
            // string field whole.
            get
            {
                if (ValueType == typeof(string)) return false;
                return ValueType.IsEnumerable();
            }
        }

        public object GetValue(object obj)
        {
            Ensure.Argument.NotNull(obj);
            return Info.GetValue(obj);
        }

        /// <summary>
        /// An iterator, so nothing runs, not even the null check, until the result is first
        /// enumerated. A null value yields nothing, a non-enumerable value yields itself once, and
        /// a collection yields each of its elements.
        /// </summary>
        public IEnumerable<object> ExtractValues(object obj)
        {
            Ensure.Argument.NotNull(obj);
            var value = GetValue(obj);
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
            Ensure.Argument.NotNull(obj);
            Info.SetValue(obj, value);
        }
    }
}
