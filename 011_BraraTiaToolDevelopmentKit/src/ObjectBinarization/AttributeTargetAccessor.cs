/*
 * Answers attribute queries against an array of attribute objects that a subclass supplies through
 * a constructor or the Attrs setter. Each lookup walks the array in stored order and tests
 * elements with IsInstanceOfType, so an attribute derived from the requested type also matches.
 * Single lookups return the first match or null, and the plural forms lazily yield every match.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public abstract class AttributeTargetAccessor : IAttributeTargetAccessor
    {
        object[] arr;

        /// <summary>
        /// Leaves the array null, so a subclass must assign Attrs before any lookup, or the foreach
        /// throws.
        /// </summary>
        protected AttributeTargetAccessor()
        {
            this.arr = null;
        }

        protected AttributeTargetAccessor(object[] attrs)
        {
            this.arr = attrs;
        }

        protected object[] Attrs { set { this.arr = value; } }

        public bool HasAttribute(Type attrType)
        {
            Ensure.Argument.NotNull(attrType);
            return this.GetAttribute(attrType) != null;
        }

        /// <summary>
        /// This skips the null check because typeof never yields null.
        /// </summary>
        public bool HasAttribute<TAttribute>() where TAttribute : Attribute
        {
            return this.GetAttribute(typeof(TAttribute)) != null;
        }

        public Attribute GetAttribute(Type attrType)
        {
            Ensure.Argument.NotNull(attrType);
            foreach (var attr in this.arr)
            {
                // Null elements never match, because IsInstanceOfType returns false for null.
                if (attrType.IsInstanceOfType(attr))
                {
                    return (Attribute)attr;
                }
            }
            return null;
        }

        public TAttribute GetAttribute<TAttribute>() where TAttribute : Attribute
        {
            var attrType = typeof(TAttribute);
            foreach (var attr in this.arr)
            {
                if (attrType.IsInstanceOfType(attr))
                {
                    return (TAttribute)attr;
                }
            }
            return null;
        }

        public IEnumerable<Attribute> GetAttributes(Type attrType)
        {
            // Because this is an iterator, the check runs only when enumeration starts, not when
            // GetAttributes is called.
            Ensure.Argument.NotNull(attrType);
            foreach (var attr in this.arr)
            {
                if (attrType.IsInstanceOfType(attr))
                {
                    yield return (Attribute)attr;
                }
            }
        }

        public IEnumerable<TAttribute> GetAttributes<TAttribute>() where TAttribute : Attribute
        {
            var attrType = typeof(TAttribute);
            foreach (var attr in this.arr)
            {
                if (attrType.IsInstanceOfType(attr))
                {
                    yield return (TAttribute)attr;
                }
            }
        }
    }
}
