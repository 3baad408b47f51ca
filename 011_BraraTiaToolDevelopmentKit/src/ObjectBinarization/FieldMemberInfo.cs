using System;
using System.Reflection;
using System.Globalization;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// Wraps a FieldInfo and forwards each member to it unchanged.
    /// </summary>
    public class FieldMemberInfo : IFieldInfo
    {
        /// <summary>
        /// フィールドに属性を提供する
        /// </summary>
        FieldInfo info;
        /// <summary>
        /// <see cref="FieldMemberInfo"></see>クラスのインスタンスを初期化します
        /// </summary>
        /// <param name="info">リフレクションによるFieldの情報</param>
        public FieldMemberInfo(FieldInfo info)
        {
            // A null FieldInfo is refused here, so every member below can call it without checks.
            Ensure.Argument.NotNull(info);
            this.info = info;
        }

        /// <summary>
        /// 型情報を取得する
        /// </summary>
        public MemberInfo MemberInfo
        {
            get { return this.info; }
        }

        /// <summary>
        /// フィールドの属性識別子。
        /// <b>FieldAttributes</b>列挙体のメンバーによって定義されます。
        /// </summary>
        public FieldAttributes Attributes
        {
            get { return this.info.Attributes; }
        }

        /// <summary>
        /// このフィールドを宣言するクラスまたはインターフェースを取得します。
        /// </summary>
        public Type DeclaringType
        {
            get { return this.info.DeclaringType; }
        }

        /// <summary>
        /// 設定または取得するフィールドの型。
        /// </summary>
        public Type FieldType
        {
            get { return this.info.FieldType; }
        }

        /// <summary>
        /// フィールドが特別な名前が付けられているかどうかを示す値を取得します。
        /// </summary>
        public bool IsSpecialName
        {
            get { return this.info.IsSpecialName; }
        }

        /// <summary>
        /// この <see cref="MemberInfo"/> オブジェクトの型を示す値を取得します。
        /// </summary>
        public MemberTypes MemberType
        {
            get { return this.info.MemberType; }
        }
        /// <summary>
        /// 現在のメンバーの名前を取得します。
        /// </summary>
        public string Name
        {
            get { return this.info.Name; }
        }
        /// <summary>
        /// オブジェクトを取得し、それに <see cref="MemberInfo"/> インスタンスを使用して <see cref="Type"/> オブジェクトを取得したクラスを取得します。
        /// </summary>
        public Type ReflectedType
        {
            get { return this.info.ReflectedType; }
        }
        /// <summary>
        /// 定義済み属性を配列として返します。
        /// </summary>
        /// <param name="inherit">継承チェーンを検索するかどうかを指定する値。<see langword="true"/> の場合は継承チェーンを検索し、<see langword="false"/> の場合は検索しません。</param>
        /// <returns>
        ///     定義済み属性を表すオブジェクト。定義済み属性がない場合は、長さが 0 の配列。
        /// </returns>
        public object[] GetCustomAttributes(bool inherit)
        {
            // Passes the inherit flag through unchanged; the result follows
            // FieldInfo.GetCustomAttributes.
            return this.info.GetCustomAttributes(inherit);
        }
        /// <summary>
        /// 定義済み属性を配列として返します。
        /// </summary>
        /// <param name="attributeType">検索する属性。</param>
        /// <param name="inherit">継承チェーンを検索するかどうかを指定する値。<see langword="true"/> の場合は継承チェーンを検索し、<see langword="false"/> の場合は検索しません。</param>
        /// <returns>
        ///     返された定義済み属性を表すオブジェクト。定義済み属性がない場合は、長さが 0 の配列。
        /// </returns>
        public object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            return this.info.GetCustomAttributes(attributeType, inherit);
        }
        /// <summary>
        /// 定義済み属性を配列として返します。
        /// </summary>
        /// <typeparam name="TAttribute">取得を行うアトリビュート</typeparam>
        /// <param name="inherit"> 
        /// 継承チェーンを検索するかどうかを指定する値。
        /// <see langword="true"/> の場合は継承チェーンを検索し、<see langword="false"/> の場合は検索しません。
        /// </param>
        /// <returns>
        ///     返された定義済み属性を表すオブジェクト。定義済み属性がない場合は、長さが 0 の配列。
        /// </returns>
        public TAttribute[] GetCustomAttributes<TAttribute>(bool inherit)
            where TAttribute : Attribute
        {
            // The framework returns an array typed by the requested attribute type, so this cast
            // holds for any Attribute subtype.
            return (TAttribute[])this.info.GetCustomAttributes(typeof(TAttribute),inherit);
        }
        /// <summary>
        /// フィールドの値を取得します。
        /// </summary>
        /// <param name="obj">フィールドの値を取得するオブジェクト。</param>
        /// <returns>フィールドの値を含むオブジェクト。</returns>
        public object GetValue(object obj)
        {
            // For a static field obj can be null; otherwise it must be an instance of the
            // declaring type or the call throws.
            return this.info.GetValue(obj);
        }
        /// <summary>
        /// <paramref name="attribute"/>に属性が定義がされているかを判定する
        /// </summary>
        /// <param name="attributeType">属性の型情報</param>
        /// <param name="inherit">継承を判定するか</param>
        /// <returns>属性の定義がされているかを示す</returns>
        public bool IsDefined(Type attributeType, bool inherit)
        {
            return this.info.IsDefined(attributeType, inherit);
        }
        /// <summary>
        /// 指定したオブジェクトに指定したフィールド値を設定します。
        /// </summary>
        /// <param name="obj">フィールド値を設定するオブジェクト。</param>
        /// <param name="value">フィールドに設定する値。</param>
        public void SetValue(object obj, object value)
        {
            // Writes straight through reflection, so readonly fields and type mismatches are
            // handled by FieldInfo, not here.
            this.info.SetValue(obj, value);
        }
        /// <summary>
        /// オブジェクトのフィールドに値を関連付けます。
        /// </summary>
        /// <param name="obj">フィールド値が設定されるオブジェクト。</param>
        /// <param name="value">フィールドに設定する値。</param>
        /// <param name="invokeAttr">バインド型とフィールド設定を制御するフラグのメンバーを含むビットマスク。</param>
        /// <param name="binder">型情報を使用して、<paramref name="value"/> を強制変換し、<paramref name="invokeAttr"/> により制御される <b>Field.SetValue</b> のメソッドを選択する <see langword="Binder"/> オブジェクト。<paramref name="binder"/> に <see langword="null"/> を指定すると、<paramref name="invokeAttr"/> が OverrideMember でない限り、<see langword="DefaultBinder"/> が使用されます。<paramref name="invokeAttr"/> が InvokeMethod の場合は、<paramref name="binder"/> に <see langword="null"/> を指定すると、InvokeMember メソッドが常にバインダを DefaultBinder として渡します。</param>
        /// <param name="culture">現在のカルチャを認識するピア。数値を適切な形式に変換するために使用されます (String から Double への変換など)。</param>
        public void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, CultureInfo culture)
        {
            // Binder and culture are passed through, so any conversion of value follows the
            // supplied binder.
            this.info.SetValue(obj, value, invokeAttr, binder, culture);
        }

        /// <summary>
        /// 現在の <see cref="T:System.Reflection.FieldInfo"/> オブジェクトを表す <see cref="T:System.String"/> を返します。
        /// </summary>
        /// <returns>現在の <see cref="T:System.Reflection.FieldInfo"/> オブジェクトを表す <see cref="T:System.String"/>。</returns>
        public override string ToString()
        {
            // Delegates to FieldInfo, so the text is its type and name, not anything added here.
            return this.info.ToString();
        }
    }
}
