/*
 * Holds a short alternative name for a property, field or enum member, fixed in the constructor
 * and exposed read-only through ShortName. ParseEnum in CommandLineUtil reads this attribute from
 * enum fields and accepts its ShortName as an exact spelling of that enumerator, besides the
 * member name itself.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.CommandLine
{
    /// <summary>
    /// プロパティ/フィールドには、
    /// コマンドラインパーサーでつけられる短い名前が含まれています。
    /// </summary>
    [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field,
        Inherited = true )]
    public class CommandLineShortNameAttribute : Attribute
    {
        /// <summary>
        /// CommandLineShortNameAttribute クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="shortName">短い名前</param>
        public CommandLineShortNameAttribute( string shortName )
        {
            Ensure.Argument.NotNull( shortName );
            Ensure.Argument.StringNotEmpty( shortName );

            m_ShortName = shortName;
        }

        /// <summary>
        /// 短い名前を取得します。
        /// </summary>
        public string ShortName
        {
            get { return m_ShortName; }
        }

        /// <summary>
        /// 短い名前を格納するフィールドです。
        /// </summary>
        private string m_ShortName;
    }
}
