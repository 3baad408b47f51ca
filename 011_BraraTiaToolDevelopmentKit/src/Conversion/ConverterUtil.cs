/*
 * Reflection helpers that find attributes, properties and list element types, and that fill a
 * Converter's TypeConverters table with handlers keyed by TypeCouple (source type, destination
 * type). Registration starts from one type, or from each type XmlUtility enumerates, and walks a
 * type graph. Collection types are replaced by their element type, property types and types named
 * in XmlElement or XmlArrayItem attributes are followed, and base types are climbed. A List<Type>
 * shared across one walk records visited types so cycles end. For each CoupledTypeAttribute on a
 * visited type, entries for both directions are added, the forward handler under (coupled, type)
 * and the backward one under (type, coupled).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BraraTia.ToolDevelopmentKit.Xml;

namespace BraraTia.ToolDevelopmentKit.Conversion
{
    /// <summary>
    /// Ordered pair: (A, B) and (B, A) are different keys.
    /// </summary>
    public class TypeCouple
    {
        public Type SrcType { get; set; }
        public Type DstType { get; set; }

        public TypeCouple( Type srcType, Type dstType )
        {
            SrcType = srcType;
            DstType = dstType;
        }

        /// <summary>
        /// Builds a new pair with the two types swapped; this instance is left unchanged.
        /// </summary>
        public TypeCouple Reverse( )
        {
            return new TypeCouple( DstType, SrcType );
        }

        /// <summary>
        /// Value equality on both types, so a dictionary built with this comparer treats two
        /// separately created couples of the same types as one key.
        /// </summary>
        public class TypeCoupleComparer : IEqualityComparer<TypeCouple>
        {
            #region IEqualityComparer<TypeCouple> メンバ

            public bool Equals( TypeCouple x, TypeCouple y )
            {
                return ( x.SrcType == y.SrcType && x.DstType == y.DstType );
            }

            public int GetHashCode( TypeCouple obj )
            {
                // XOR makes the hash symmetric, so a couple and its Reverse share a hash while
                // Equals still tells them apart; a couple of a type with itself always hashes to
                // 0.
                return ( obj.SrcType.GetHashCode( ) ^ obj.DstType.GetHashCode( ) );
            }

            #endregion
        }
    }

    public class ConverterUtil
    {
        /// <summary>
        /// Instance properties of any visibility; static ones are left out. GetProperties uses
        /// these flags.
        /// </summary>
        public const BindingFlags PropartyBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// CLR primitives such as int, bool and double, plus string and any enum; decimal and
        /// DateTime do not count, since IsPrimitive is false for them.
        /// </summary>
        public static bool IsPrimitiveType( Type type )
        {
            return type.IsPrimitive || type == typeof( string ) || type.IsEnum;
        }

        public static bool IsIEnumerable( Type type )
        {
            // string implements IEnumerable over its chars but is treated as a scalar here.
            if ( type == typeof( string ) )
            {
                return false;
            }

            return TypeUtility.HasInterface( type, typeof( System.Collections.IEnumerable ) );
        }

        /// <summary>
        /// Returns the first attribute of the requested type, including ones inherited from base
        /// types, or null when there is none; the plural variant returns all of them.
        /// </summary>
        public static TAttributeType FindTypeAttribute< TAttributeType >( Type type ) where TAttributeType : class
        {
            object[ ] attrs = type.GetCustomAttributes( true );
            return Array.Find( attrs, ( attr ) => attr is TAttributeType ) as TAttributeType;
        }

        public static TAttributeType[ ] FindTypeAttributes< TAttributeType >( Type type ) where TAttributeType : class
        {
            return FindAttributes< TAttributeType >( type.GetCustomAttributes( true ) );
        }

        public static TAttributeType FindPropertyAttribute< TAttributeType >( PropertyInfo propInfo ) where TAttributeType : class
        {
            object[ ] attrs = propInfo.GetCustomAttributes( true );
            return Array.Find( attrs, ( attr ) => attr is TAttributeType ) as TAttributeType;
        }

        public static TAttributeType[ ] FindPropertyAttributes< TAttributeType >( PropertyInfo propInfo ) where TAttributeType : class
        {
            return FindAttributes< TAttributeType >( propInfo.GetCustomAttributes( true ) );
        }

        /// <summary>
        /// Finds the base-class property this property overrides: GetBaseDefinition gives the
        /// method each accessor overrides, and the public properties of that method's declaring
        /// type are searched for the one owning it. Returns null when no accessor overrides
        /// anything or no public property owns the base accessor.
        /// </summary>
        public static PropertyInfo GetBasePropertyInfo( PropertyInfo propertyInfo )
        {
            var accessMethodInfos = propertyInfo.GetAccessors( true );
            foreach ( var method in accessMethodInfos )
            {
                var baseMethodInfo = method.GetBaseDefinition( );
                // An accessor that is its own base definition is not an override, so it gives no
                // base to look for.
                if ( method == baseMethodInfo )
                {
                    continue;
                }

                Type baseType = baseMethodInfo.DeclaringType;
                var properties = baseType.GetProperties( );
                foreach ( var prop in properties )
                {
                    var accessors = prop.GetAccessors( true );
                    if ( Array.Exists( accessors, ( accessor ) => accessor == baseMethodInfo ) )
                    {
                        return prop;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the first public or non-public instance property with the given name whose type
        /// can hold a dstPropType value. For example, a property "object X" matches dstPropType
        /// string, but "string X" does not match object; null when nothing matches.
        /// </summary>
        public static PropertyInfo FindSetPropertyFromType( Type searchedType, Type dstPropType, String dstPropName )
        {
            Predicate<PropertyInfo> pred = delegate( PropertyInfo info )
            {
                var infoType = info.PropertyType;
                if ( info.Name == dstPropName )
                {
                    return infoType.IsAssignableFrom( dstPropType );
                }
                return false;
            };
            return Array.Find( searchedType.GetProperties( BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance ), pred );
        }

        /// <summary>
        /// Walks the type and then each base type, asking whether any of its interfaces counts as a
        /// list; returns false once the chain ends at null.
        /// </summary>
        public static bool CheckTypeImplementsList( Type type )
        {
            while ( type != null )
            {
                if ( Array.Exists( type.GetInterfaces( ), CheckInterfaceImplemntsList ) )
                {
                    return true;
                }
                type = type.BaseType;
            }
            return false;
        }

        /// <summary>
        /// Three cases count as a list: a closed IList&lt;T&gt;, an array type, or a type with an
        /// interface named like IList&lt;&gt;, which is "IList`1". The name lookup ignores the
        /// generic argument.
        /// </summary>
        public static bool CheckInterfaceImplemntsList( Type interfaceType )
        {
            if ( interfaceType.IsGenericType )
            {
                if ( interfaceType.GetGenericTypeDefinition( ) == typeof( IList<> ) )
                {
                    return true;
                }
            }

            if ( interfaceType.IsArray )
            {
                return true;
            }

            if ( interfaceType.GetInterface( typeof( IList<> ).Name ) != null )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same three cases as CheckInterfaceImplemntsList, but returns the element type. int[]
        /// gives int, IList&lt;Foo&gt; gives Foo, and List&lt;string&gt; gives string through its
        /// IList`1 interface; any other type gives null.
        /// </summary>
        public static Type GetIListElementType( Type type )
        {
            if ( type.IsGenericType )
            {
                if ( type.GetGenericTypeDefinition( ) == typeof( IList<> ) )
                {
                    return type.GetGenericArguments( )[ 0 ];
                }
            }

            if ( type.IsArray )
            {
                return type.GetElementType( );
            }

            Type interfaceType = type.GetInterface( typeof( IList<> ).Name );
            if ( interfaceType != null )
            {
                return interfaceType.GetGenericArguments( )[ 0 ];
            }

            return null;
        }

        /// <summary>
        /// Climbs from an override to the property it overrides, through GetBasePropertyInfo, until
        /// one can be read; null if the chain runs out first. GetWritableProperty does the same for
        /// setters.
        /// </summary>
        public static PropertyInfo GetReadableProperty( PropertyInfo property )
        {
            while ( property != null && !property.CanRead )
            {
                property = GetBasePropertyInfo( property );
            }
            return property;
        }

        public static PropertyInfo GetWritableProperty( PropertyInfo property )
        {
            while ( property != null && !property.CanWrite )
            {
                property = GetBasePropertyInfo( property );
            }
            return property;
        }

        /// <summary>
        /// Lazily yields the instance properties, public and non-public, of the object's runtime
        /// type.
        /// </summary>
        public static IEnumerable< PropertyInfo > EnumerateProperties( object targetObject )
        {
            return EnumerateProperties( targetObject.GetType( ) );
        }

        public static IEnumerable< PropertyInfo > EnumerateProperties( Type type )
        {
            foreach ( var info in GetProperties( type ) )
            {
                yield return info;
            }
        }

        public static PropertyInfo[ ] GetProperties( Type type )
        {
            return type.GetProperties( PropartyBindingFlags );
        }

        /// <summary>
        /// Takes the name from the property's NamedPropertyAttribute, or returns null when the
        /// property has none.
        /// </summary>
        public static string GetNamedPropaertyName( PropertyInfo propertyInfo )
        {
            NamedPropertyAttribute namedProperty = ConverterUtil.FindPropertyAttribute< NamedPropertyAttribute >( propertyInfo );
            return namedProperty == null ? null : namedProperty.Name;
        }

        /// <summary>
        /// Each concrete type gets its own fresh visited list, so a base type shared by several
        /// types is visited again for each. Repeated couples are then skipped by the ContainsKey
        /// check in the pair overload.
        /// </summary>
        public static Converter BuildXmlConverter( )
        {
            Converter converter = new Converter( );
            foreach ( var type in XmlUtility.EnumerateXmlConcreteTypes( ) )
            {
                RegisterTypeConverter( converter, type );
            }
            return converter;
        }

        public static void RegisterTypeConverterRecursively( Converter converter, Type type )
        {
            var map = new List< Type >( );
            RegisterTypeConverterRecursively( converter, type, map );
        }

        /// <summary>
        /// Registers only the type and its base chain, not its property types;
        /// RegisterTypeConverterRecursively follows properties too.
        /// </summary>
        public static void RegisterTypeConverter( Converter converter, Type type )
        {
            var map = new List< Type >( );
            RegisterTypeConverter( converter, type, map );
        }

        /// <summary>
        /// All argument checks run before any Add; the last one requires that the converter has no
        /// converter yet for the source type.
        /// </summary>
        public static void RegisterTypeConverter( TypeCouple couple, ConvertHandler handler, Converter converter )
        {
            Ensure.Argument.NotNull( couple );
            Ensure.Argument.NotNull( couple.SrcType );
            Ensure.Argument.NotNull( couple.DstType );
            Ensure.Argument.True( !converter.HasConverterFor( couple.SrcType ) );

            converter.TypeConverters.Add( couple, handler );

            // The reverse couple reuses the same handler, so that handler has to cope with both
            // directions.
            var reverse = couple.Reverse( );
            converter.TypeConverters.Add( reverse, handler );
        }

        /// <summary>
        /// Copies the matches into a typed array, and Array.Copy casts each element from object to
        /// TAttribute. No match gives an empty array, never null.
        /// </summary>
        private static TAttribute[ ] FindAttributes< TAttribute >( object[ ] attributes ) where TAttribute : class
        {
            object[ ] found = Array.FindAll( attributes, ( attr ) => attr is TAttribute );
            if ( found.Length == 0 )
            {
                return new TAttribute[ 0 ];
            }

            var attrs = new TAttribute[ found.Length ];
            Array.Copy( found, attrs, found.Length );
            return attrs;
        }

        /// <summary>
        /// Stops at primitives and at visited types. A list type is not registered itself; its
        /// element type is walked instead, e.g. List&lt;Item&gt; leads to Item. Every non-primitive
        /// type then has its property types walked, and for each property also the types named in
        /// XmlElement or XmlArrayItem attributes, so types that appear only in those attributes get
        /// registered.
        /// </summary>
        private static void RegisterTypeConverterRecursively( Converter converter, Type type, List< Type > registerd )
        {
            if ( IsPrimitiveType( type ) )
            {
                return;
            }

            if ( registerd.Contains( type ) )
            {
                return;
            }

            Type elementType = GetIListElementType( type );
            if ( elementType != null )
            {
                RegisterTypeConverterRecursively( converter, elementType, registerd );
            }
            else
            {
                RegisterTypeConverter( converter, type, registerd );
            }

            foreach ( var prop in EnumerateProperties( type ) )
            {
                RegisterTypeConverterRecursively( converter, prop.PropertyType, registerd );

                var xmlElements = FindPropertyAttributes< System.Xml.Serialization.XmlElementAttribute >( prop );
                foreach ( var element in xmlElements )
                {
                    if ( element.Type != null )
                    {
                        RegisterTypeConverterRecursively( converter, element.Type, registerd );
                    }
                }

                var arrayItems = FindPropertyAttributes< System.Xml.Serialization.XmlArrayItemAttribute >( prop );
                foreach ( var element in arrayItems )
                {
                    if ( element.Type != null )
                    {
                        RegisterTypeConverterRecursively( converter, element.Type, registerd );
                    }
                }
            }
        }

        /// <summary>
        /// The Ensure check at the top requires an unvisited type; both callers check Contains
        /// before calling.
        /// </summary>
        private static void RegisterTypeConverter( Converter converter, Type type, List< Type > registerd )
        {
            Ensure.Operation.True( !registerd.Contains( type ) );

            if ( IsPrimitiveType( type ) )
            {
                // プリミティブ型に関しては変換してはいけない
                return;
            }

            // Marked visited before the coupled and base-type steps, so later calls in the same
            // walk see it and the precondition above holds.
            registerd.Add( type );

            var attributes = FindTypeAttributes< CoupledTypeAttribute >( type );
            // A type without CoupledTypeAttribute returns here, so its base types are not climbed
            // from it.
            if ( ArrayUtility.IsNullOrEmpty( attributes ) )
            {
                return;
            }

            foreach ( var attr in attributes )
            {
                var types = attr.CoupledTypes;
                foreach ( var t in types )
                {
                    var coupledType = t;
                    RegisterTypeConverter( converter, type, coupledType, attr );
                    // In DerivedType mode, the type is also coupled with each non-interface type
                    // that TypeUtility.IsSupported accepts for the coupled type. Other modes
                    // register only the explicit pair.
                    switch ( attr.CoupledTypeAutoMode )
                    {
                        case CoupledTypeAutoMode.DerivedType:
                            {
                                foreach ( var subType in TypeUtility.EnumrateTypes( ( candidate ) => ( candidate.IsInterface == false && TypeUtility.IsSupported( candidate, coupledType ) ) ) )
                                {
                                    RegisterTypeConverter( converter, type, subType, attr );
                                }
                                break;
                            }
                    }
                }
            }

            // Climbs to the base type unless it was already visited, so CoupledTypeAttributes
            // declared on base classes are registered too.
            if ( type.BaseType != null && !registerd.Contains( type.BaseType ) )
            {
                RegisterTypeConverter( converter, type.BaseType, registerd );
            }
        }

        /// <summary>
        /// For type A coupled with B, (B, A) gets the forward handler and (A, B) the backward one.
        /// When A equals B, only (A, A) is added, with the forward handler.
        /// </summary>
        private static void RegisterTypeConverter( Converter converter, Type type, Type coupledType, CoupledTypeAttribute attr )
        {
            TypeCouple couple;
            couple = new TypeCouple( type, coupledType );

            // If (A, B) is already present, nothing is added, which makes registering the same
            // pair again, e.g. from another walk's fresh visited list, a no-op.
            if ( converter.TypeConverters.ContainsKey( couple ) )
            {
                return;
            }

            converter.TypeConverters.Add( couple.Reverse( ), attr.ForwardConvertHandler );
            if ( type == coupledType )
            {
                return;
            }

            converter.TypeConverters.Add( couple, attr.BackwardConvertHandler );
        }
    }
}
