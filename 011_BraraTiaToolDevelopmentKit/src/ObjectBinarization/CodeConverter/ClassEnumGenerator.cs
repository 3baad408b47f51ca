/*
 * Turns the .NET enum type held by a ClassAccessor into C source for a typedef enum. GetCodeString
 * joins three parts in order: a fixed opening, one enumerator line per enum member, and a closing
 * that names the typedef after ClassName unchanged. Each enumerator name is the class name and the
 * member name, both converted by NameAdjustment and joined by an underscore. Values are written in
 * hex, or in decimal when negative.
 */
using System;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization.CodeConverter
{
    public class ClassEnumGenerator : ICodeGenerator
    {
        #region フィールド

        private readonly ClassAccessor _classAccessor;

        #endregion

        /// <summary>
        /// ClassEnumGenerator クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="classAccessor"></param>
        public ClassEnumGenerator(ClassAccessor classAccessor)
        {
            _classAccessor = classAccessor;
        }

        /// <summary>
        /// オブジェクトのソース文字列を取得
        /// </summary>
        /// <returns>オブジェクトのソース文字列</returns>
        public string GetCodeString()
        {
            var codeString = string.Empty;

            codeString += BuildFrontDeclaration();
            codeString += BuildEnumInformation();
            codeString += BuildBackDeclaration();

            return codeString;
        }

        /// <summary>
        /// An underscore is inserted only where an upper-case letter follows a lower-case one. So
        /// "BlendMode" gives "BLEND_MODE", while "HTTPServer" gives "HTTPSERVER" and "Item2Name"
        /// gives "ITEM2NAME", because a digit or other character resets the lower-case flag.
        /// </summary>
        private static string NameAdjustment(string target)
        {
            // 名前を大文字のアンダーバー区切りに変換する

            var result = string.Empty;
            var previousIsLower = false;

            for (int i = 0; i < target.Length; i++)
            {
                var value = target[i];

                if (char.IsUpper(value))
                {
                    // 小文字の後の大文字なら単語の区切りとしてアンダーバーを追加する
                    if (previousIsLower)
                    {
                        result += "_";
                    }
                    result += value;
                    previousIsLower = false;
                }
                else if (char.IsLower(value))
                {
                    // 小文字は大文字にして追加
                    result += char.ToUpper(value);
                    previousIsLower = true;
                }
                else
                {
                    // 単語でなければ、そのまま追加
                    result += value;
                    previousIsLower = false;
                }
            }

            return result;
        }

        /// <summary>
        /// 固定の前方部を生成。
        /// </summary>
        /// <returns>オブジェクトのソース文字列</returns>
        private string BuildFrontDeclaration()
        {
            var codeString = string.Empty;

            codeString += ("typedef enum\n");
            codeString += ("{\n");

            return codeString;
        }

        /// <summary>
        /// 固定の後方部を生成。
        /// </summary>
        /// <returns>オブジェクトのソース文字列</returns>
        private string BuildBackDeclaration()
        {
            var codeString = string.Empty;

            // The typedef name is ClassName as written, not the upper-case form used for the
            // enumerators.
            codeString += "} ";
            codeString += _classAccessor.ClassName;
            codeString += (";\n\n");

            return codeString;
        }

        /// <summary>
        /// 列挙子の定義を生成。
        /// </summary>
        /// <returns>オブジェクトのソース文字列</returns>
        private string BuildEnumInformation()
        {
            int value = 0;
            uint bitsValue = 0;
            var codeString = string.Empty;

            string className = NameAdjustment(_classAccessor.ClassName);

            // 列挙型の情報取得
            string[] names = Enum.GetNames(_classAccessor.ElementType);
            Array values = Enum.GetValues(_classAccessor.ElementType);
            Type resultType = Enum.GetUnderlyingType(_classAccessor.ElementType);

            // 符号のある型かどうか
            bool isSigned = false;

            // Only sbyte, short and int count as signed. Long, ulong and the unsigned types take
            // the hex branch below, where Convert.ToUInt32 throws OverflowException for any value
            // outside 0..uint.MaxValue.
            if (resultType == typeof(System.SByte) || resultType == typeof(System.Int16) ||
                resultType == typeof(System.Int32))
            {
                isSigned = true;
            }

            // 評価
            for (int i = 0; i < names.Length; i++)
            {
                codeString += ("    ");
                // With class "BlendMode" and member "AddColor", the line starts "
                // BLEND_MODE_ADD_COLOR = ".
                codeString += className + "_" + NameAdjustment(names[i]);
                codeString += " = ";

                if (isSigned)
                {
                    // For an int-based enum, -1 is written as "-1" and 255 as "0xFF".
                    value = Convert.ToInt32(values.GetValue(i));

                    // 負の値は10進数、それ以外は16進数で表示
                    if (value < 0)
                    {
                        codeString += value;
                    }
                    else
                    {
                        codeString += string.Format("0x{0:X}", value);
                    }
                }
                else
                {
                    // 16進数で表示
                    bitsValue = Convert.ToUInt32(values.GetValue(i));

                    codeString += string.Format("0x{0:X}", bitsValue);
                }

                // Every enumerator except the last gets a comma. An enum with no members leaves
                // the braces empty.
                if (i != names.Length - 1)
                {
                    codeString += (",");
                }
                codeString += ("\n");
            }

            return codeString;
        }
    }
}
