/*
 * Pairs one object with the class accessor describing its type, so that the fields of that
 * instance can be read through FieldObjectAccessor. Depending on the constructor, the accessor is
 * reused from or added to a shared ClassAccessorCollection, supplied by the caller, or built fresh
 * by ClassAccessor.GetAccessor. Field enumeration and lookup bind each FieldAccessor to the held
 * object. GetDictionaryKeyString walks the InheritFrom chain to find a key field and reads its
 * value from the object.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// クラスオブジェクトに対するアクセサを定義します。
    /// </summary>
    public class ClassObjectAccessor : IClassObjectAccessor
    {
        private readonly object obj;
        private readonly Type objType;
        private readonly IClassAccessor accessor;

        /// <summary>
        /// オブジェクトとオブジェクトのクラスアクセサを指定して、
        /// <see cref="ClassObjectAccessor"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="obj">任意のオブジェクト。</param>
        /// <param name="collection">オブジェクト型アクセサを管理するコレクション。</param>
        public ClassObjectAccessor(object obj, ClassAccessorCollection collection)
        {
            Ensure.Argument.NotNull(obj);
            Ensure.Argument.NotNull(collection);

            this.obj = obj;
            this.objType = obj.GetType();

            IClassAccessor cached = null;
            // The lookup uses the runtime type, so an instance of a derived class never reuses the
            // entry of its base class.
            if (collection.TryGetValue(this.objType, out cached))
            {
                this.accessor = cached;
                return;
            }

            // ClassAccessorをメモリに登録している
            this.accessor = ClassAccessor.GetAccessor(this.objType);
            // On a miss the new accessor is added to the caller's collection, so later accessors
            // built with that collection reuse it; only this type is added, not the types of its
            // fields.
            collection.Add(this.objType, this.TypeInfo);
        }

        /// <summary>
        /// オブジェクトとオブジェクトのクラスアクセサを指定して、
        /// <see cref="ClassObjectAccessor"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="obj">任意のオブジェクト。</param>
        /// <param name="classAccessor">\<paramref name="obj"/>に対応するオブジェクト型アクセサ。</param>
        public ClassObjectAccessor(object obj, IClassAccessor classAccessor)
        {
            Ensure.Argument.NotNull(obj);
            Ensure.Argument.NotNull(classAccessor);
            // IsInstanceOfType accepts subclasses, so an accessor for Shape may be passed with a
            // Circle instance; objType still records Circle.
            Ensure.Argument.True(classAccessor.ElementType.IsInstanceOfType(obj));

            this.obj = obj;
            this.objType = obj.GetType();
            this.accessor = classAccessor;
        }

        /// <summary>
        /// オブジェクトを指定して、
        /// <see cref="ClassObjectAccessor"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <remarks>
        /// 常に全ての要素に対してオブジェクト型アクセサを取得するため、大きなクラスまたは制作するデータ量が多くなるクラスでは
        /// 他のコンストラクタで行うことが望ましい。
        /// </remarks>
        /// <param name="obj">任意のオブジェクト。</param>
        public ClassObjectAccessor(object obj)
        {
            Ensure.Argument.NotNull(obj);

            this.obj = obj;
            this.objType = obj.GetType();
            // This constructor builds a new accessor on every call and shares nothing with a
            // collection.
            this.accessor = ClassAccessor.GetAccessor(this.objType);
        }

        /// <summary>
        /// オブジェクトを取得します。
        /// </summary>
        public object Value
        {
            get { return this.obj; }
        }

        /// <summary>
        /// オブジェクト型アクセサを取得します。
        /// </summary>
        public IClassAccessor TypeInfo
        {
            get { return this.accessor; }
        }

        /// <summary>
        /// オブジェクトのフィールド操作を列挙します。
        /// このオブジェクトが表す型が、<see cref="IClassAccessor.InheritFrom"/> / <see cref="BinaryInheritAttribute"/> 
        /// を持つ場合でも、定義順に従って列挙を行います。
        /// </summary>
        /// <returns>フィールドアクセッサの列挙子。</returns>
        public IEnumerable<FieldObjectAccessor> EnumerateFieldObjects()
        {
            // Execution is deferred: nothing is created until the result is enumerated, and each
            // pass creates new FieldObjectAccessor objects over the same obj.
            foreach (var field in this.TypeInfo.EnumerateFields())
            {
                yield return new FieldObjectAccessor(this.obj, field);
            }
        }

        /// <summary>
        /// 指定したインデクスのフィールド操作を取得します。
        /// </summary>
        /// <param name="index">フィールドのインデクス。直接定義されているフィールドに対して指定します。</param>
        /// <returns>フィールドアクセッサ。指定されたインデクスのフィールドがない場合は <c>null</c> を返却します。</returns>
        public FieldObjectAccessor GetFieldObject(int index)
        {
            var field = this.TypeInfo.GetField(index);
            // When TypeInfo.GetField gives null for the index, this method returns null as well
            // instead of building an accessor.
            if (field == null)
            {
                return null;
            }

            return new FieldObjectAccessor(this.obj, field);
        }

        /// <summary>
        /// このクラスのディクショナリのキー(文字列)を取得します。
        /// ディクショナリキーが指定されていない場合は <c>null</c> を返却します。
        /// 継承時はルートに近い辞書キーを採用します。
        /// </summary>
        public string GetDictionaryKeyString()
        {
            FieldAccessor field = null;
            IClassAccessor classAsscessor = this.TypeInfo;

            // The search starts at the object's own accessor and climbs InheritFrom, and the first
            // level with a key wins: if both Derived and Base define one, Derived's key is used.
            // The loop ends when InheritFrom is null.
            while (classAsscessor != null)
            {
                if (classAsscessor.GetDictionaryKey() != null)
                {
                    field = classAsscessor.GetDictionaryKey();
                    break;
                }
                else
                {
                    classAsscessor = classAsscessor.InheritFrom;
                }
            }

            if (field == null)
            {
                return null;
            }
            // The field value is cast to string: a null value gives null, and a value of another
            // type throws InvalidCastException.
            return (string)field.GetValue(this.obj);
        }
    }
}
