/*
 * Offers reflection helpers: extension methods that test whether a type is, implements or derives
 * from a given interface or type, a filtered search over the types of the loaded assemblies that
 * are not in the global assembly cache, and instance creation for plain and constructed generic
 * types. The type search builds its list once into a static field and reuses it on every later
 * call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// <see cref="Type"/> に関連するユーティリティクラスです。
    /// </summary>
    public static class TypeUtility
    {
        /// <summary>
        /// Filled on the first enumeration of EnumrateTypes and never refreshed, so assemblies
        /// loaded afterwards are not searched.
        /// </summary>
        private static List<Type> typeListCach = null;

        #region メソッド

        /// <summary>
        /// 指定したインターフェイスを実装しているかどうかを取得します。
        /// </summary>
        /// <param name="type"><see cref="Type"/>オブジェクト</param>
        /// <param name="interfaceType">インターフェイスの型情報</param>
        /// <returns>インターフェイスを実装している場合は <c>true</c>、それ以外は <c>false</c></returns>
        public static bool HasInterface(this Type type, Type interfaceType)
        {
            Ensure.Argument.NotNull(interfaceType);
            Ensure.Argument.True(interfaceType.IsInterface);
            // GetInterfaces also lists interfaces inherited through base types and other
            // interfaces, so indirect implementation counts, and this equality check covers
            // passing the interface itself.
            if (type == interfaceType)
            {
                return true;
            }

            foreach (Type i in type.GetInterfaces())
            {
                if (i == interfaceType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定した型は指定したインターフェイスまたは型を実装しているかどうかを継承関係含めて取得します。
        /// </summary>
        /// <param name="type"><see cref="Type"/>オブジェクト</param>
        /// <param name="target">インターフェイスまたは型情報</param>
        /// <returns>インターフェイスを実装している場合は <c>true</c>、それ以外は <c>false</c></returns>
        public static bool IsSupported(this Type type, Type target)
        {
            Ensure.Argument.NotNull(target);

            if (type == target)
            {
                return true;
            }

            if (target.IsInterface)
            {
                return type.HasInterface(target);
            }
            else
            {
                // IsSubclassOf is strict, so the earlier equality check is what lets a type
                // support itself.
                return type.IsSubclassOf(target);
            }
        }

        /// <summary>
        /// 指定した条件を満たした型情報の列挙子を生成します。
        /// </summary>
        /// <param name="isSearchTargetType">検索対象かどうかを取得する条件関数デリゲート</param>
        /// <returns>型情報の列挙子</returns>
        public static IEnumerable<Type> EnumrateTypes(Predicate<Type> isSearchTargetType)
        {
            // Because this method is an iterator, the cache is built on the first MoveNext of the
            // returned sequence, not when the method is called.
            if (typeListCach == null)
            {
                List<Type> types = new List<Type>();
                foreach (Assembly i in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // Assemblies loaded from the global assembly cache are left out of the list.
                    if (i.GlobalAssemblyCache)
                    {
                        continue;
                    }

                    types.AddRange(i.GetTypes());
                }

                typeListCach = types;
            }

            foreach (Type t in typeListCach)
            {
                // The predicate is called once for each cached type on every enumeration.
                if (!isSearchTargetType(t))
                {
                    continue;
                }

                yield return t;
            }
        }

        /// <summary>
        /// 指定した<see cref="Type"/>オブジェクトが表す型のインスタンスを生成します。
        /// </summary>
        /// <param name="type">生成する型</param>
        /// <returns>インスタンス</returns>
        public static object CreateInstance(this Type type)
        {
            // The type is looked up again by its full name in its own assembly, and its public
            // parameterless constructor is called.
            return type.Assembly.CreateInstance(type.FullName);
        }

        /// <summary>
        /// ジェネリックタイプから実行時に決まった型のジェネリック型のインスタンスを生成します。
        /// </summary>
        /// <param name="genericType">生成する型</param>
        /// <param name="genericTypeArguments">ジェネリック型の仮引数に指定する型</param>
        /// <returns>インスタンス</returns>
        public static object DynamicCreateGenericType(Type genericType, Type[] genericTypeArguments)
        {
            // genericType must be an open definition such as List<>; a constructed type such as
            // List<int> fails this check. Example: List<> with {int} yields a new List<int>.
            Ensure.Argument.True(genericType.IsGenericType && (genericType == genericType.GetGenericTypeDefinition()));
            int argLen = genericType.GetGenericArguments().Length;
            Ensure.Argument.True(argLen == genericTypeArguments.Length);
            Type rawType = genericType.GetGenericTypeDefinition();
            Type target = rawType.MakeGenericType(genericTypeArguments);
            // Activator needs a public parameterless constructor on the constructed type.
            return Activator.CreateInstance(target);
        }

        #endregion メソッド
    }
}
