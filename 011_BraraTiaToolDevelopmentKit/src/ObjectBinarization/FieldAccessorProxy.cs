using System;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// フィールドアクセサのラッパーを定義します。
    /// </summary>
    public class FieldAccessorProxy : AttributeTargetAccessorProxy, IFieldAccessor
    {
        /// <summary>
        /// Kept alongside the base field so field members can be forwarded without casting.
        /// </summary>
        private IFieldAccessor accessor;

        /// <summary>
        /// フィールドアクセサを指定して、
        /// <see cref="FieldAccessorProxy"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="accessor">フィールドアクセサ。</param>
        public FieldAccessorProxy(IFieldAccessor accessor) :
            base(accessor)
        {
            this.accessor = accessor;
        }

        /// <summary>
        /// <see cref="FieldAccessorProxy"/> クラスのインスタンスを初期化します。
        /// </summary>
        protected FieldAccessorProxy()
        {
        }

        #region プロパティ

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
        /// 固定長配列かどうかを取得します。
        /// </summary>
        public bool IsFixedArray
        {
            get { return this.accessor.IsFixedArray; }
        }

        /// <summary>
        /// 固定長配列の要素数を取得します。
        /// </summary>
        public uint FixedArrayLength
        {
            get { return this.accessor.FixedArrayLength; }
        }

        /// <summary>
        /// 可変長配列かどうかを取得します。
        /// </summary>
        public bool IsVariableArray
        {
            get { return this.accessor.IsVariableArray; }
        }

        /// <summary>
        /// ディクショナリ化するかどうかを取得します。
        /// </summary>
        public bool IsDictionarizable
        {
            get { return this.accessor.IsDictionarizable; }
        }

        /// <summary>
        /// ImageDataChunkの識別に使うメンバかどうかを取得します。
        /// </summary>
        public bool IsImageDataChunk
        {
            get { return this.accessor.IsImageDataChunk; }
        }

        /// <summary>
        /// フィールドの方情報を取得します。
        /// <see cref="IsVariableArray"/> == <c>true</c> または
        /// <see cref="IsFixedArray"/> == <c>true</c> の場合は配列の要素の型情報を取得します。
        /// </summary>
        public Type ElementType
        {
            get { return this.accessor.ElementType; }
        }

        /// <summary>
        /// フィールドの型を取得します。
        /// </summary>
        public Type FieldType
        {
            get { return this.accessor.FieldType; }
        }

        /// <summary>
        /// フィールドアクセサのクラスアクセサを取得します。
        /// <see cref="IsVariableArray"/> == <c>true</c> または
        /// <see cref="IsFixedArray"/> == <c>true</c> の場合は、配列の要素に対するクラスアクセサを取得します。
        /// プリミティブの場合は <c>null</c> を返却します。
        /// プリミティブは、<see cref="PrimitiveDictionary"/> で参照されているため本プロパティに割り当てられた <see cref="IClassAccessor"/> から取得します。
        /// </summary>
        public IClassAccessor ElementClassAccessor
        {
            // For arrays this is the element's accessor, and it is null for primitives.
            get { return this.accessor.ElementClassAccessor; }
        }

        /// <summary>
        /// フィールドメンバーへの参照情報を取得します。
        /// </summary>
        public MemberInfo FieldInfo
        {
            get { return this.accessor.FieldInfo; }
        }

        /// <summary>
        /// 名前。
        /// フィールドの名前をそのまま返します。
        /// </summary>
        /// <value>フィールド名。</value>
        public string Name
        {
            get { return this.accessor.Name; }
        }

        /// <summary>
        /// 定義順を取得します。
        /// </summary>
        public uint Order
        {
            get { return this.accessor.Order; }
        }

        /// <summary>
        /// フィールドのアライメントを取得します。
        /// </summary>
        public uint Align
        {
            get { return this.accessor.Align; }
        }
        #endregion

        /// <summary>
        /// オブジェクト型アクセサを設定、取得します。
        /// </summary>
        protected IFieldAccessor Accessor
        {
            // Only a setter exists; both fields are updated so they stay in step.
            set
            {
                base.Accessor = value;
                this.accessor = value;
            }
        }
    }
}
