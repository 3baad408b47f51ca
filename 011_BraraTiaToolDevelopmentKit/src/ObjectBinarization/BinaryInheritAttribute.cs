/*
 * Marks a class with a 32-bit signature and a category that are used to pick out derived classes.
 * The signature can be given as a number, as up to four ASCII characters packed into a uint, or
 * left at 0.
 */
using System;
using System.Text;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// 継承関係にある派生オブジェクトを探し出すための属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class BinaryInheritAttribute : Attribute
    {
        public enum Category
        {
            /// <summary>
            /// 通常のファイル
            /// </summary>
            Default,
            /// <summary>
            /// アニメーションファイル
            /// </summary>
            Animation,
            /// <summary>
            /// ToolDevelopmentKit が使用するファイル
            /// </summary>
            ToolDevelopmentKit,
            /// <summary>
            /// グラフィック描画が使用する
            /// </summary>
            Graphics,
        }

        private uint _signature;

        /// <summary>
        /// Constructors without a category leave this at Default, the enum's zero value.
        /// </summary>
        private Category _category;

        public BinaryInheritAttribute()
        {
            _signature = 0;
        }

        public BinaryInheritAttribute(Category category) : this()
        {
            _category = category;
        }

        public BinaryInheritAttribute(uint signature)
        {
            _signature = signature;
        }

        public BinaryInheritAttribute(uint signature, Category category) : this(signature)
        {
            _category = category;
        }

        public BinaryInheritAttribute(string signature)
        {
            // The text gets four spaces appended and is cut to four characters, so "AB" becomes
            // "AB  " and "ABCDEF" becomes "ABCD". A null signature becomes four spaces, because
            // concatenating null yields the other operand.
            var bytes = Encoding.ASCII.GetBytes((signature + "    ").Substring(0, 4));
            // The four bytes are read in the machine's byte order, so on a little-endian machine
            // the first character ends up in the lowest byte.
            _signature = BitConverter.ToUInt32(bytes, 0);
        }

        public BinaryInheritAttribute(string signature, Category category) : this(signature)
        {
            _category = category;
        }

        public uint Signature
        {
            get { return _signature; }
        }

        public Category BinaryCategory
        {
            get { return _category; }
        }
    }
}
