/*
 * Wraps a reflection member or type and reads its custom attributes once, in the constructor,
 * using the given inherit flag. Every lookup then scans that cached array in order. Matching uses
 * IsInstanceOfType, so asking for a base attribute type also finds attributes derived from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.Reflection
{
    public abstract class AttributeProvider : IAttributeProvider
    {
        private readonly ICustomAttributeProvider _info;
        /// <summary>
        /// This array is filled once; to get attributes with the other inherit setting, create a
        /// new provider.
        /// </summary>
        private readonly object[] _attributes;

        protected AttributeProvider(ICustomAttributeProvider attrProvider, bool inherit)
        {
            Ensure.Argument.NotNull(attrProvider);
            _info = attrProvider;
            _attributes = attrProvider.GetCustomAttributes(inherit);
        }

        #region IAttributeProvider Members

        public ICustomAttributeProvider Info
        {
            get { return _info; }
        }

        public IEnumerable<Attribute> Attributes
        {
            // Cast is lazy, so each enumeration walks the cached array again, in the order
            // GetCustomAttributes returned it.
            get { return _attributes.Cast<Attribute>(); }
        }

        public bool HasAttribute(Type attrType)
        {
            Ensure.Argument.NotNull(attrType);

            return GetAttribute(attrType) != null;
        }

        public bool HasAttribute<TAttribute>() where TAttribute : Attribute
        {
            var attrType = typeof(TAttribute);
            return GetAttribute(attrType) != null;
        }

        public Attribute GetAttribute(Type attrType)
        {
            Ensure.Argument.NotNull(attrType);
            foreach (var obj in _attributes)
            {
                // The first match in array order wins; for example, asking for typeof(Attribute)
                // returns the first attribute present, whatever its concrete type.
                if (attrType.IsInstanceOfType(obj))
                {
                    return (Attribute)obj;
                }
            }
            return null;
        }

        public TAttribute GetAttribute<TAttribute>() where TAttribute : Attribute
        {
            var attrType = typeof(TAttribute);
            foreach (var obj in _attributes)
            {
                if (attrType.IsInstanceOfType(obj))
                {
                    return (TAttribute)obj;
                }
            }
            // With no match this gives null, because TAttribute is constrained to the class
            // Attribute.
            return default(TAttribute);
        }
        
        /// <summary>
        /// As an iterator, none of this body runs, the argument check included, until enumeration
        /// starts, and each enumeration rescans the array.
        /// </summary>
        public IEnumerable<Attribute> GetAttributes(Type attrType)
        {
            Ensure.Argument.NotNull(attrType);
            foreach (var obj in _attributes)
            {
                if (attrType.IsInstanceOfType(obj))
                {
                    yield return (Attribute)obj;
                }
            }
        }

        public IEnumerable<TAttribute> GetAttributes<TAttribute>() where TAttribute : Attribute
        {
            var attrType = typeof(TAttribute);
            foreach (var obj in _attributes)
            {
                if (attrType.IsInstanceOfType(obj))
                {
                    yield return (TAttribute)obj;
                }
            }
        }
        #endregion
    }
}
