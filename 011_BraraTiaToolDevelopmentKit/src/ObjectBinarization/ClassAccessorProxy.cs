using System;
using System.Collections.Generic;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// オブジェクト型アクセサのラッパーを定義します。
    /// </summary>
    public class ClassAccessorProxy : AttributeTargetAccessorProxy, IClassAccessor
    {
        /// <summary>
        /// Kept alongside the base field so class members can be forwarded without casting.
        /// </summary>
        private IClassAccessor accessor;

        /// <summary>
        /// オブジェクト型アクセサを指定して、
        /// <see cref="ClassAccessorProxy"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="accessor">オブジェクト型アクセサ。</param>
        public ClassAccessorProxy(IClassAccessor accessor) :
            base(accessor)
        {
            this.accessor = accessor;
        }

        /// <summary>
        /// <see cref="ClassAccessorProxy"/> クラスのインスタンスを初期化します。
        /// </summary>
        protected ClassAccessorProxy()
        {
        }

        /// <summary>
        /// プリミティブかどうかを取得します。
        /// </summary>
        public bool IsPrimitive
        {
            get { return this.accessor.IsPrimitive; }
        }

        /// <summary>
        /// 文字列かどうかを取得します。
        /// </summary>
        public bool IsString
        {
            get { return this.accessor.IsString; }
        }

        /// <summary>
        /// 構造体かどうかを取得します。
        /// </summary>
        public bool IsStruct
        {
            get { return this.accessor.IsStruct; }
        }

        /// <summary>
        /// クラスかどうかを取得します。
        /// </summary>
        public bool IsClass
        {
            get { return this.accessor.IsClass; }
        }

        /// <summary>
        /// 列挙下かどうかを取得します。
        /// </summary>
        public bool IsEnum
        {
            get { return this.accessor.IsEnum; }
        }

        /// <summary>
        /// 列挙可能かどうか。
        /// </summary>
        public bool IsEnumerable
        {
            get { return this.accessor.IsEnumerable; }
        }

        /// <summary>
        /// リンカに渡す辞書キーの <see cref="FieldInfo"/> を取得します。
        /// </summary>
        /// <returns>辞書キー。</returns>
        public FieldAccessor GetDictionaryKey()
        {
            return this.accessor.GetDictionaryKey();
        }

        /// <summary>
        /// オブジェクトが所有する型を取得します。
        /// </summary>
        public Type ObjectType
        {
            get { return this.accessor.ObjectType; }
        }

        /// <summary>
        /// クラスアクセサが表現する型を取得します。
        /// </summary>
        public Type ElementType
        {
            get { return this.accessor.ElementType; }
        }

        /// <summary>
        /// 構造体のアライメントを取得します。
        /// </summary>
        public uint Align
        {
            get { return this.accessor.Align; }
        }

        /// <summary>
        /// 継承に使用する型 (親) を設定、取得します。
        /// </summary>
        public IClassAccessor InheritFrom
        {
            get { return this.accessor.InheritFrom; }
        }

        /// <summary>
        /// 継承ルートの原点であるかどうかを取得します。
        /// </summary>
        public bool IsInheritanceRoot
        {
            get { return this.accessor.IsInheritanceRoot; }
        }

        /// <summary>
        /// 直接定義されているフィールド数を取得します。
        /// </summary>
        public int FieldCount
        {
            get { return this.accessor.FieldCount; }
        }

        /// <summary>
        /// リンカ情報を取得する際の名前。
        /// クラス名をそのまま返します。
        /// </summary>
        /// <value>クラス名。</value>
        public string ClassName
        {
            get { return this.accessor.ClassName; }
        }

        /// <summary>
        /// このオブジェクトが継承するクラスを判定します。
        /// オブジェクトの型が指定したクラスかを判定するのではなく、<typeaparamref name="TClass"/> の子クラスであるかを判定します。
        /// 例）$IsInheritFrom(Shape)$
        /// </summary>
        /// <param name="accessor">判定対象の親クラスアクセサ。</param>
        /// <returns>親クラスである場合は <c>true</c>、そうでない場合は <c>false</c>。</returns>
        public bool IsInheritFrom(IClassAccessor accessor)
        {
            // Forwards only; what counts as inheriting is up to the wrapped accessor.
            return this.accessor.IsInheritFrom(accessor);
        }

        /// <summary>
        /// クラスアクセサが管理している全変数を列挙します。
        /// </summary>
        public IEnumerable<FieldAccessor> EnumerateFields()
        {
            return this.accessor.EnumerateFields();
        }

        /// <summary>
        /// クラスアクセサが管理しているフィールドを指定した順番で取得します。
        /// </summary>
        /// <param name="index">フィールドの番号。</param>
        /// <returns>フィールド アクセサ。</returns>
        public FieldAccessor GetField(int index)
        {
            return this.accessor.GetField(index);
        }

        /// <summary>
        /// オブジェクト型アクセサを設定、取得します。
        /// </summary>
        protected IClassAccessor Accessor
        {
            get { return this.accessor; }
            // Both fields must change together; setting just one would split attribute and class
            // answers between two accessors.
            set
            {
                base.Accessor = value;
                this.accessor = value;
            }
        }
    }
}
