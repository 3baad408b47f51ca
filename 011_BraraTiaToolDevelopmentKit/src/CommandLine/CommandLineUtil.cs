/*
 * Helpers for command-line tools: one maps an argument string onto an enumerator, and the other
 * expands "@file" arguments into the tokens stored in that file. ParseEnum looks enumerators up by
 * name, lowercased name or CommandLineShortNameAttribute. ExpandParameterFiles hands each file
 * name, without its '@', to getArgFromFile, which reads the whole file and splits it on
 * whitespace.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.ToolDevelopmentKit.CommandLine
{
    /// <summary>
    /// コマンドラインツールを作成におけるユーティリティメソッド集です。
    /// </summary>
    public class CommandLineUtil
    {
        /// <summary>
        /// 文字列から enum 値を返します。
        /// 列挙子名および列挙子に CommandLineShortNameAttribute 属性が付加されている場合、
        /// 対応する列挙子を返します。
        /// </summary>
        /// <param name="enumType">列挙型</param>
        /// <param name="valueString">取得する値の文字列</param>
        /// <returns>提示された文字列の表す列挙型の列挙子</returns>
        /// <exception cref="ArgumentNullException"><paramref name="enumType" />が null の場合、または<paramref name="valueString" />が null の場合にスローされます。</exception>
        public static object ParseEnum( Type enumType, string valueString )
        {
            Ensure.Argument.NotNull( enumType );
            Ensure.Argument.NotNull( valueString );
            Ensure.Argument.True( enumType.IsEnum );

            // An empty string yields null, the same result as a string that matches no enumerator,
            // so callers must check for null.
            if ( valueString == string.Empty )
            {
                return null;
            }


            object value = null;
            // GetValues and GetNames list enumerators in the same order, so index i pairs a name
            // with its value.
            System.Array enums = Enum.GetValues( enumType );
            string[] enumNames = Enum.GetNames( enumType );


            // Each enumerator in turn gets three tests: the exact name, the name lowercased, then
            // the short name; the first enumerator that passes any test wins. Example: for a
            // member Debug with short name "d", the inputs "Debug", "debug" and "d" match, while
            // "DEBUG" does not.
            for ( int i = 0; i < enumNames.Length; ++i )
            {
                string name = enumNames[i];
                Enum enm = (Enum)enums.GetValue( i );

                if ( name == valueString )
                {
                    value = enm;
                    break;
                }

                if ( name.ToLower() == valueString )
                {
                    value = enm;
                    break;
                }

                FieldInfo fi = enumType.GetField( name );
                object[] shortName = fi.GetCustomAttributes(
                    typeof( CommandLineShortNameAttribute ), false );

                if ( shortName.Length <= 0 )
                {
                    continue;
                }

                string shortNameString = ( (CommandLineShortNameAttribute)shortName[0] ).ShortName;
                if ( shortNameString == valueString )
                {
                    value = enm;
                    break;
                }
            }

            return value;
        }

        /// <summary>
        /// 指定した文字列配列の要素が参照するパラメータファイルを、その文字列で置き換えた配列を返します。
        /// </summary>
        /// <param name="args">文字列配列</param>
        /// <returns>置き換えた文字列配列</returns>
        public static string[ ] ExpandParameterFiles( string[ ] args )
        {
            List<string> listArg = new List<string>();
            foreach ( string arg in args )
            {
                // Only arguments given directly are expanded; tokens read from a file are added as
                // they are, so an '@' token inside a file is not followed.
                if ( !arg.StartsWith( "@" ) )
                {
                    listArg.Add( arg );
                    continue;
                }


                // Example: {"-v", "@opts.txt"} with opts.txt holding "a b", a line break and "c"
                // gives {"-v", "a", "b", "c"}.
                IEnumerable<string> argList = getArgFromFile( arg.Substring( 1 ) );
                listArg.AddRange( argList );
            }
            
            return listArg.ToArray( );
        }

        private static IEnumerable<string> getArgFromFile( string fileName )
        {
            using ( TextReader reader = new StreamReader( fileName ) )
            {
                // A '\r' is also a separator, so lines with CRLF endings split the same way as
                // lines with LF endings.
                char[] separators = { ' ', '\n', '\t', '\r' };
                string[ ] args = reader.ReadToEnd().Split( separators, StringSplitOptions.RemoveEmptyEntries );
                return args;
            }
        }
    }
}
