/*
 * Gives a class, struct, field or property a name to use instead of its own. FieldAccessor.Name
 * returns this name in place of the member name.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// フィールドの名前を指定
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field,
        Inherited = true)]
    public class BinaryNameAttribute : Attribute
    {
        #region フィールド

        private readonly string _name;

        #endregion

        #region プロパティ

        public string Name
        {
            get { return _name; }
        }

        #endregion

        #region 初期化

        /// <summary>
        /// <see cref="BinaryNameAttribute"/> クラスのインスタンスを初期化します。
        /// </summary>
        public BinaryNameAttribute(string name)
        {
            // A null name is passed to the Ensure.Argument.NotNull check before it is stored.
            Ensure.Argument.NotNull(name);

            _name = name;
        }

        #endregion
    }
}
