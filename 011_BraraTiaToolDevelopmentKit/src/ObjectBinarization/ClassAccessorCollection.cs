/*
 * Builds and edits a map from each type to its class accessor, used to collect the types that a
 * binarized object graph needs. GatherClassAccessor walks a type, the element types of its fields
 * and, when the parent is marked with BinaryInheritAttribute, its parent. It adds each type that
 * is not a primitive or a string once. RegistClassAccessor adds a single type without walking.
 * Concat and Subtract merge or remove whole collections by key, and GetClassEnumerator yields just
 * the accessors.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// <see cref="IClassAccessor"/> を管理するディクショナリを定義します。
    /// </summary>
    public class ClassAccessorCollection : Dictionary<Type, IClassAccessor>
    {
        /// <summary>
        /// <see cref="ClassAccessorCollection"/> クラスのインスタンスを初期化します。
        /// </summary>
        public ClassAccessorCollection()
        {
        }

        /// <summary>
        /// 指定した型から辞書に登録する <see cref="ClassAccessorCollection"/> を作成します。
        /// </summary>
        /// <param name="type">バイナリ化する型。</param>
        /// <returns><see cref="ClassAccessorCollection"/> クラスのインスタンス。</returns>
        public static ClassAccessorCollection CreateGatheredClassAccessor(Type type)
        {
            Ensure.Argument.NotNull(type);
            // The fresh collection is filled by one recursive gather, so it holds type and every
            // type reachable from it through fields and marked parents.
            ClassAccessorCollection collection = new ClassAccessorCollection();
            collection.GatherClassAccessor(type);
            return collection;
        }

        /// <summary>
        /// 指定した型から辞書に登録する <see cref="IClassAccessor"/> を取得します。
        /// </summary>
        /// <param name="type">型。</param>
        public void GatherClassAccessor(Type type)
        {
            Ensure.Argument.NotNull(type);

            // This check comes first, so a type already gathered stops the recursion, including
            // one reached again through a cycle of fields.
            if (this.ContainsKey(type))
            {
                return;
            }

            // object and Type are left out even though they are not primitives, and their fields
            // are never walked.
            if (type == typeof(object))
            {
                return;
            }

            if (type == typeof(Type))
            {
                return;
            }

            // The accessor is created before the primitive and string tests because those flags
            // come from it.
            var typeInfo = ClassAccessor.GetAccessor(type);

            if (typeInfo.IsPrimitive)
            {
                return;
            }

            if (typeInfo.IsString)
            {
                return;
            }

            if (ContainsKey(type))
            {
                return;
            }

            // Adding the type before visiting its fields is what ends recursion for
            // self-referencing types: for a class Node with a field Node next, the second visit to
            // Node finds the key at the first check and returns.
            this.Add(type, typeInfo);
            // For class A with fields B b and int n, A is added, then B and the types of B's
            // fields; int is skipped when its accessor reports IsPrimitive.
            foreach (var field in typeInfo.EnumerateFields())
            {
               //設計上ここでエラーは発生し得ないと思いますが、さらにとりこぼしがないように、GatherClassAccessorに変更
                this.GatherClassAccessor(field.ElementType);
            }

            if (typeInfo.InheritFrom == null)
            {
                return;
            }
            // The parent is walked only when its accessor carries BinaryInheritAttribute;
            // otherwise the base type stays out, while this type's own fields are still walked.
            if (typeInfo.InheritFrom.HasAttribute<BinaryInheritAttribute>())
            {
                this.GatherClassAccessor(typeInfo.InheritFrom.ElementType);
            }
        }

        /// <summary>
        /// 指定した型から辞書に登録する <see cref="IClassAccessor"/> を取得します。
        /// </summary>
        /// <param name="type">型。</param>
        public void RegistClassAccessor(Type type)
        {
            Ensure.Argument.NotNull(type);

            // Unlike GatherClassAccessor, object and Type are not excluded here, and fields and
            // parents are not visited.
            if (this.ContainsKey(type))
            {
                return;
            }

            var typeInfo = ClassAccessor.GetAccessor(type);

            if (typeInfo.IsPrimitive)
            {
                return;
            }

            if (typeInfo.IsString)
            {
                return;
            }

            if (ContainsKey(type))
            {
                return;
            }

            this.Add(type, typeInfo);
        }

        /// <summary>
        /// 他の <see cref="ClassAccessorCollection"/> と結合を行います。
        /// </summary>
        /// <param name="collection">結合する辞書オブジェクト。</param>
        public void Concat(ClassAccessorCollection collection)
        {
            foreach (var pair in collection)
            {
                // On a duplicate key this collection's accessor is kept and the incoming one is
                // dropped.
                if (this.ContainsKey(pair.Key))
                {
                    continue;
                }

                this.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// 他の <see cref="ClassAccessorCollection"/> と差分を行います。
        /// </summary>
        /// <param name="collection">除外する辞書オブジェクト。</param>
        public void Subtract(ClassAccessorCollection collection)
        {
            foreach (var pair in collection)
            {
                // Only keys are compared, not accessors; keys missing here are ignored, so
                // subtracting an unrelated collection changes nothing.
                if (!this.ContainsKey(pair.Key))
                {
                    continue;
                }

                this.Remove(pair.Key);
            }
        }

        /// <summary>
        /// <see cref="IClassAccessor"/> の列挙子を取得します。
        /// </summary>
        /// <returns><see cref="IClassAccessor"/> の列挙子。</returns>
        public IEnumerator<IClassAccessor> GetClassEnumerator()
        {
            // Values are yielded lazily in dictionary order, so changing the collection during
            // enumeration makes the Dictionary enumerator throw.
            foreach (var pair in this)
            {
                yield return pair.Value;
            }
        }
    }
}
