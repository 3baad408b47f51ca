/*
 * Describes one field or property for binarization. It wraps the member, reads its custom
 * attributes once, and works out the element type. For a non-enumerable member that is the member
 * type itself; for an enumerable member other than string it is the array element type, else the T
 * of its first IEnumerable<T> interface, else object. Type questions such as IsPrimitive, IsStruct
 * and IsClass, as well as alignment, are answered from that element type and the member's
 * attributes. Create caches one instance per MemberInfo in a static table, so every caller gets
 * the same object, including its DefinitionOrder and its lazily computed Align.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class FieldAccessor : AttributeTargetAccessor, IFieldAccessor
    {
        #region フィールド

        /// <summary>
        /// Holds either a FieldMemberInfo or a PropertyMemberInfo, so fields and properties are
        /// read the same way.
        /// </summary>
        private readonly IFieldInfo _member;
        private readonly System.Type _memberType;
        private readonly System.Type _elementType;
        /// <summary>
        /// Comes from BinaryOrderAttribute, or from BinaryOrderAttribute.DefaultOrder when that
        /// attribute is absent. It forms the high 16 bits of Order.
        /// </summary>
        private readonly ushort _baseOrder;
        private IClassAccessor _elementClassAccessor;
        private ushort _definitionOrder;
        private uint _align;

        #endregion

        private FieldAccessor(FieldInfo member) : this(new FieldMemberInfo(member)) { }

        private FieldAccessor(PropertyInfo member) : this(new PropertyMemberInfo(member)) { }

        private FieldAccessor(IFieldInfo member)
        {
            Ensure.Argument.NotNull(member);

            _member = member;
            // Passing true includes inherited attributes. Attrs is filled before the order and
            // fixed-array attribute lookups that follow.
            Attrs = _member.GetCustomAttributes(true);
            _memberType = _member.FieldType;
            _elementType = null;

            var orderAttr = GetAttribute<BinaryOrderAttribute>();
            var baseOrder = (orderAttr == null) ? BinaryOrderAttribute.DefaultOrder : orderAttr.Order;

            _baseOrder = baseOrder;

            if (!IsEnumerable)
            {
                // A non-enumerable member that carries BinaryFixedArrayAttribute fails this check.
                Ensure.Operation.True(!HasAttribute<BinaryFixedArrayAttribute>());
                _elementType = _memberType;
            }
            else
            {
                _elementType = _memberType.GetElementType();
                if (_elementType == null)
                {
                    // A collection that is not an array, such as List<int>, takes the T of its
                    // first generic IEnumerable<T> interface, here int. A type that implements
                    // only the non-generic IEnumerable falls back to object.
                    var interfaces = _memberType.GetInterfaces();

                    for (var i = 0; i < interfaces.Length; i++)
                    {
                        var interfaceType = interfaces[i];

                        if (!interfaceType.IsGenericType) continue;
                        if (interfaceType.GetGenericTypeDefinition() != typeof(IEnumerable<>)) continue;

                        _elementType = interfaceType.GetGenericArguments()[0];
                        break;
                    }

                    if (_elementType == null)
                    {
                        _elementType = typeof(object);
                    }
                }
            }

            _elementClassAccessor = ClassAccessor.GetAccessor(_elementType);
        }

        #region プロパティ

        /// <summary>
        /// フィールドの値型が基本型の場合はtrue、基本型でない場合はfalseを返します。
        /// </summary>
        public bool IsPrimitive
        {
            get
            {
                // 属性"BinaryPrimitive"が指定されていたらプリミティブとして扱う
                return (_elementType.IsEnum
                        || _elementType.IsPrimitive
                        || HasAttribute<BinaryPrimitiveAttribute>());
            }
        }

        /// <summary>
        /// フィールドの値型が文字列の場合はtrue、文字列でない場合はfalseを返します。
        /// </summary>
        public bool IsString
        {
            get { return _elementType == typeof(string); }
        }

        /// <summary>
        /// フィールドの値型が構造体の場合はtrue、構造体でない場合はfalseを返します。
        /// </summary>
        public bool IsStruct
        {
            get
            {
                // Classes, interfaces, primitives and enums defer to the element's class accessor.
                // Any other value type, such as a user struct or decimal, counts as a struct.
                return (_elementType.IsClass || _elementType.IsInterface || IsPrimitive)
                    ? _elementClassAccessor.IsStruct // クラスによって判定
                    : true; // 型
            }

        }

        /// <summary>
        /// フィールドの値型がクラスの場合はtrue、クラスでない場合はfalseを返します。
        /// </summary>
        public bool IsClass
        {
            get
            {
                // Whatever IsStruct reports, a string element never counts as a class.
                return (IsStruct || IsPrimitive) ? false : !IsString;
            }
        }

        /// <summary>
        /// フィールドの値型が列挙型の場合はtrue、列挙型でない場合はfalseを返します。
        /// </summary>
        public bool IsEnum
        {
            get { return _elementType.IsEnum; }
        }

        /// <summary>
        /// フィールドの型が列挙可能（文字列を除く）の場合はtrue、そうでない場合はfalseを返します。
        /// </summary>
        public bool IsEnumerable
        {
            // A string implements IEnumerable but is excluded here, so it stays a single value
            // rather than becoming an array of chars.
            get { return (_memberType == typeof(string)) ? false : TypeUtility.HasInterface(_memberType, typeof(IEnumerable)); }
        }

        /// <summary>
        /// フィールドが固定長配列fixedのとき true。
        /// </summary>
        public bool IsFixedArray
        {
            get { return HasAttribute<BinaryFixedArrayAttribute>(); }
        }

        /// <summary>
        /// 固定長配列の長さ（固定長配列でない場合は0）
        /// </summary>
        public uint FixedArrayLength
        {
            get
            {
                var fixedAttr = GetAttribute<BinaryFixedArrayAttribute>();

                return (fixedAttr != null) ? fixedAttr.Count : 0;
            }
        }

        /// <summary>
        /// 可変長配列になる場合は true。
        /// </summary>
        public bool IsVariableArray
        {
            get { return IsEnumerable && !IsFixedArray; }
        }

        public bool IsDictionarizable
        {
            get { return HasAttribute<BinaryDictionarizableAttribute>(); }
        }

        public bool IsImageDataChunk
        {
            get { return HasAttribute<BinaryImageDataAttribute>(); }
        }

        public System.Type ElementType
        {
            get { return _elementType; }
        }

        public IClassAccessor ElementClassAccessor
        {
            get { return _elementClassAccessor; }
        }

        public System.Type FieldType
        {
            get { return _memberType; }
        }

        public string Name
        {
            get
            {
                return (HasAttribute<BinaryNameAttribute>()) ? GetAttribute<BinaryNameAttribute>().Name
                                                                  : _member.Name;
            }
        }

        public MemberInfo FieldInfo
        {
            get { return _member.MemberInfo; }
        }

        public uint Order
        {
            // Attribute order sits in the high 16 bits and definition order in the low 16 bits, so
            // sorting by Order sorts by attribute order first. For example, base order 2 with
            // definition order 5 gives 0x20005.
            get { return ((uint)_baseOrder << 16) + _definitionOrder; }
        }

        public uint Align
        {
            get
            {
                // Align is computed on first read and then cached. A result of 0 is not cached, so
                // it is recomputed on every read.
                if (_align == 0)
                {
                    _align = CalcAlign();
                }

                return _align;
            }
        }

        public ushort DefinitionOrder
        {
            // This property is write-only and fills the low 16 bits of Order. Because instances
            // are shared through Create, setting it affects every holder of this member's
            // accessor.
            set { _definitionOrder = value; }
        }

        #endregion

        private static readonly IDictionary<MemberInfo, FieldAccessor> Fas =
            new Dictionary<MemberInfo, FieldAccessor>();

        public static FieldAccessor Create(MemberInfo memberInfo)
        {
            FieldAccessor result;

            // A member already seen returns its cached accessor. Members that are neither
            // properties nor fields return null and are not cached.
            if (Fas.ContainsKey(memberInfo)) return Fas[memberInfo];

            if (memberInfo is PropertyInfo)
            {
                var pInfo = memberInfo as PropertyInfo;

                result = new FieldAccessor(pInfo);
            }
            else if (memberInfo is FieldInfo)
            {
                var fInfo = memberInfo as FieldInfo;

                result = new FieldAccessor(fInfo);
            }
            else
            {
                return null;
            }

            Fas.Add(memberInfo, result);

            return result;
        }

        public IPrimitiveConverter GetElementConverter()
        {
            return null;
        }

        /// <summary>
        /// 親オブジェクトから値を取得
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public object GetValue(object parentObject)
        {
            return _member.GetValue(parentObject);
        }

        /// <summary>
        /// 親オブジェクトから繰り返し値を取得（foreach)する
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public IEnumerable<object> GetEnumerateValues(object parentObject)
        {
            // Because this is an iterator, the member is read lazily, on the first MoveNext of the
            // returned sequence.
            object enumerableObject = _member.GetValue(parentObject);

            // A null member value yields an empty sequence. A non-enumerable value yields itself
            // once, so callers can treat scalars and collections alike.
            if (enumerableObject == null) yield break;

            if (IsEnumerable)
            {
                foreach (var element in (IEnumerable)enumerableObject)
                {
                    yield return element;
                }
            }
            else
            {
                yield return enumerableObject;
            }
        }

        /// <summary>
        /// アライメントを計算する
        /// </summary>
        /// <returns></returns>
        private uint CalcAlign()
        {
            uint align = 1;

            if (IsPrimitive)
            {
                // A primitive must get a converter from PrimitiveConverterFactory, and its
                // PrimitiveAlign is used. Classes and structs take their class accessor's Align,
                // and anything else stays at 1.
                var converter = PrimitiveConverterFactory.Instance.GetConverter(this);
                Ensure.Operation.ObjectNotNull(converter);
                align = converter.PrimitiveAlign;
            }
            else if (IsClass || IsStruct)
            {
                // クラスからアライメントを取る。
                var accessor = ClassAccessor.GetAccessor(ElementType);
                align = accessor.Align;
            }

            // アライメントを持っていたらそれを優先する。
            var attr1 = GetAttribute<BinaryAlignAttribute>();

            // An explicit BinaryAlignAttribute replaces whatever was computed above.
            if (attr1 != null) align = (uint)attr1.Align;

            return align;
        }
    }
}
