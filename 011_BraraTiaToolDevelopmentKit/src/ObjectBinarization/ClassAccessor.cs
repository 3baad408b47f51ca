/*
 * Builds and caches the reflection metadata that binary serialization needs for a type: its
 * element type, inheritance chain, serialized members and alignment. The constructor works in a
 * fixed order. It reads attributes first, because the inheritance, field and struct checks all
 * query them. It then links the base chain and resolves the element type, which field collection
 * relies on. Last, it sorts the fields by Order. Each new instance registers itself in a static
 * per-type map that GetAccessor reads and ClearCache empties, and alignment is computed lazily on
 * first access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class ClassAccessor : AttributeTargetAccessor, IClassAccessor
    {
        /// <summary>
        /// Per-type cache; only the first instance constructed for a type is stored, and later
        /// instances for the same type are not.
        /// </summary>
        static IDictionary<Type, ClassAccessor> s_ClassAccessorMap =
            new Dictionary<Type, ClassAccessor>();

        readonly Type m_ObjectType;
        readonly List<FieldAccessor> m_FieldList;

        /// <summary>
        /// Equals m_ObjectType except for non-string enumerable types, where it is the item type;
        /// the kind checks below are judged on this, not on the object type.
        /// </summary>
        Type m_ElementType;
        /// <summary>
        /// The single member marked as dictionary key, or null when no member carries that
        /// attribute.
        /// </summary>
        FieldAccessor m_DictionaryKey;
        /// <summary>
        /// Zero means not yet computed; CalculateAlign never yields zero, so the first Align read
        /// fixes the value.
        /// </summary>
        uint m_Align;
        IClassAccessor m_InheritFrom;

        /// <summary>
        /// Orders fields by ascending Order value, with equal values comparing as 0.
        /// </summary>
        static readonly Comparison<FieldAccessor> s_ComparisonFunction = delegate (FieldAccessor a, FieldAccessor b)
        {
            if (a.Order > b.Order) { return 1; }
            if (a.Order < b.Order) { return -1; }
            return 0;
        };

        public ClassAccessor(Type type)
        {
            Ensure.Argument.NotNull(type);

            // Registers this instance unless another accessor for the same type is already cached.
            if (!s_ClassAccessorMap.ContainsKey(type))
            {
                s_ClassAccessorMap.Add(type, this);
            }

            // Attributes are read before the Construct steps, since inheritance, struct and field
            // checks call HasAttribute.
            Attrs = type.GetCustomAttributes(true);

            m_ObjectType = type;
            m_FieldList = new List<FieldAccessor>();

            // Inheritance is linked first; element type must be set before ConstructFieldInfo,
            // which tests IsPrimitive and IsString on it.
            ConstructInheritInfo();
            ConstructElementType();
            ConstructFieldInfo();
            SortFieldInfo();
        }

        public bool IsPrimitive
        {
            get
            {
                // Uses the element type, so int[], List<int> and enum collections all count as
                // primitive.
                return m_ElementType.IsPrimitive
                    || m_ElementType.IsEnum;
            }
        }

        public bool IsString
        {
            get
            {
                return m_ElementType == typeof(string);
            }
        }

        public bool IsStruct
        {
            get
            {
                // Any value type that is neither primitive nor enum, such as decimal or a user
                // struct; a reference type counts too if its own attributes include
                // BinaryAsStruct.
                if (!IsPrimitive && !m_ElementType.IsClass && !m_ElementType.IsInterface)
                {
                    return true;
                }
                return this.HasAttribute<BinaryAsStructAttribute>();
            }
        }

        public bool IsClass
        {
            get
            {
                // Whatever is not primitive, struct or string, including object element types of
                // non-generic collections.
                if (IsPrimitive || IsStruct) { return false; }
                return !IsString;
            }
        }

        public bool IsEnum
        {
            get
            {
                return m_ElementType.IsEnum;
            }
        }

        public bool IsEnumerable
        {
            get
            {
                // String implements IEnumerable but is treated as a scalar, matching
                // ConstructElementType.
                if (m_ObjectType == typeof(string)) { return false; }
                return TypeUtility.HasInterface(m_ObjectType, typeof(System.Collections.IEnumerable));
            }
        }

        public Type ObjectType
        {
            get
            {
                return m_ObjectType;
            }
        }

        public Type ElementType
        {
            get
            {
                return m_ElementType;
            }
        }

        public string ClassName
        {
            get
            {
                // BinaryNameAttribute overrides the CLR type name.
                if (this.HasAttribute<BinaryNameAttribute>())
                {
                    return this.GetAttribute<BinaryNameAttribute>().Name;
                }
                return m_ObjectType.Name;
            }
        }

        public uint Align
        {
            get
            {
                if (m_Align == 0)
                {
                    m_Align = CalculateAlign();
                }
                return m_Align;
            }
        }

        public IClassAccessor InheritFrom
        {
            get
            {
                return m_InheritFrom;
            }
        }

        public bool IsInheritanceRoot
        {
            get
            {
                // True for the topmost marked type, whose base either lacks the attribute or was
                // not linked.
                return this.HasAttribute<BinaryInheritAttribute>()
                    && m_InheritFrom == null;
            }
        }

        public int FieldCount
        {
            get
            {
                return m_FieldList.Count;
            }
        }

        public bool IsInheritFrom(IClassAccessor accessor)
        {
            // IsSubclassOf is strict: false for the same type, true for any ancestor, not only the
            // direct base.
            return ObjectType.IsSubclassOf(accessor.ObjectType);
        }

        public IEnumerable<FieldAccessor> EnumerateFields()
        {
            foreach (var field in m_FieldList)
            {
                yield return field;
            }
        }

        public FieldAccessor GetDictionaryKey()
        {
            return m_DictionaryKey;
        }

        public FieldAccessor GetField(int index)
        {
            // Only the upper bound is checked; a negative index reaches the list indexer and
            // throws.
            if (index >= m_FieldList.Count) { return null; }
            return m_FieldList[index];
        }

        protected virtual void ConstructFieldInfo()
        {
            // Primitive and string element types have no members to serialize.
            if (IsPrimitive || IsString) { return; }

            // Search field
            var flags = BindingFlags.Public |
                BindingFlags.Instance |
                BindingFlags.DeclaredOnly;
            // DeclaredOnly excludes base-class members, so each accessor in an inheritance chain
            // holds only its own level's fields and properties.
            var fields = ObjectType.GetMembers(flags);

            // Create field accessor
            for (int i = 0; i < fields.Length; ++i)
            {
                var field = fields[i];
                FieldAccessor accessor = null;

                switch (field.MemberType)
                {
                    case MemberTypes.Field:
                        accessor = FieldAccessor.Create(field as FieldInfo);
                        break;
                    case MemberTypes.Property:
                        accessor = FieldAccessor.Create(field as PropertyInfo);
                        break;
                }

                // Members other than fields and properties, and any member FieldAccessor.Create
                // rejects with null, are skipped.
                if (accessor != null)
                {
                    AddFieldInfo(accessor);
                }
            }
        }

        protected void AddFieldInfo(FieldAccessor field)
        {
            if (field.HasAttribute<BinaryIgnoreMemberAttribute>()) { return; }

            // Caps the count so the index still fits the ushort DefinitionOrder.
            Ensure.Operation.True(m_FieldList.Count < 65535);
            // Records declaration position before SortFieldInfo reorders the list by Order.
            field.DefinitionOrder = (ushort)m_FieldList.Count;
            m_FieldList.Add(field);

            if (field.HasAttribute<BinaryDictionalKeyAttribute>())
            {
                // At most one dictionary key is allowed, and it must be a string.
                Ensure.Operation.ObjectNull(m_DictionaryKey);
                Ensure.Operation.True(field.ElementType == typeof(string));

                m_DictionaryKey = field;
            }
        }

        void ConstructElementType()
        {
            m_ElementType = m_ObjectType;
            if (m_ObjectType == typeof(string)) { return; }
            if (!TypeUtility.HasInterface(m_ObjectType, typeof(System.Collections.IEnumerable)))
            {
                return;
            }

            // Arrays give their item type directly, e.g. Foo[] yields Foo.
            m_ElementType = m_ObjectType.GetElementType();
            if (m_ElementType != null)
            {
                return;
            }

            // The first IEnumerable<T> found supplies T, e.g. Dictionary<K,V> yields
            // KeyValuePair<K,V>.
            var interfaces = m_ObjectType.GetInterfaces();
            for (int i = 0; i < interfaces.Length; ++i)
            {
                var @interface = interfaces[i];
                if (!@interface.IsGenericType) { continue; }
                if (@interface.GetGenericTypeDefinition() != typeof(IEnumerable<>)) { continue; }

                m_ElementType = @interface.GetGenericArguments()[0];
                return;
            }

            // Non-generic collections such as ArrayList fall back to object.
            m_ElementType = typeof(object);
        }

        void ConstructInheritInfo()
        {
            if (!this.HasAttribute<BinaryInheritAttribute>()) { return; }

            Type baseType = m_ObjectType.BaseType;
            // Uses the constructor rather than GetAccessor, so a new base accessor is built even
            // when one is cached; its constructor climbs further while the attribute keeps
            // appearing.
            ClassAccessor accessor = new ClassAccessor(baseType);
            // The base is linked only when it is marked as well; otherwise this type becomes an
            // inheritance root.
            if (accessor.HasAttribute<BinaryInheritAttribute>())
            {
                m_InheritFrom = accessor;
            }
        }

        void SortFieldInfo()
        {
            // List.Sort is not stable, so fields with equal Order may not keep declaration order;
            // DefinitionOrder still holds it.
            m_FieldList.Sort(s_ComparisonFunction);
        }

        uint CalculateAlign()
        {
            uint align = 1;

            // Inheritable types start at 4 bytes, and a linked base can raise that further.
            if (this.HasAttribute<BinaryInheritAttribute>())
            {
                align = 4;
            }

            if (InheritFrom != null)
            {
                if (InheritFrom.Align > align)
                {
                    align = InheritFrom.Align;
                }
            }

            foreach (var field in m_FieldList)
            {
                // Variable arrays, strings and class references each contribute a 4-byte
                // requirement regardless of content.
                if (field.IsVariableArray || field.IsString || field.IsClass)
                {
                    if (align < 4) { align = 4; }
                    continue;
                }

                // Fields matching neither group leave the alignment unchanged.
                if (field.IsPrimitive || field.IsStruct)
                {
                    if (align < field.Align) { align = field.Align; }
                    continue;
                }
            }

            BinaryAlignAttribute align_attr = this.GetAttribute<BinaryAlignAttribute>();
            if (align_attr != null)
            {
                // The attribute may only raise alignment; for fields byte and double (computed 8),
                // BinaryAlign(16) gives 16 and BinaryAlign(4) fails.
                Ensure.Operation.True(align <= align_attr.Align);

                align = (uint)align_attr.Align;
            }

            // Power-of-two check: 8 & 7 is 0 and passes, 12 & 11 is 8 and fails.
            Ensure.Operation.True((align & (align - 1)) == 0);

            return align;
        }

        public static ClassAccessor GetAccessor(Type type)
        {
            ClassAccessor accessor;
            // On a miss the constructor both builds the accessor and adds it to the map.
            if (!s_ClassAccessorMap.TryGetValue(type, out accessor))
            {
                accessor = new ClassAccessor(type);
            }
            return accessor;
        }

        public static void ClearCache()
        {
            // Afterwards each GetAccessor call rebuilds and re-registers its type.
            s_ClassAccessorMap.Clear();
        }
    }
}
