using System;

namespace BraraTia.ToolDevelopmentKit.CommandLine
{
    /// <summary>
    /// コマンドラインパーサーで uname の値を受け持つプロパティ/フィールドが、
    /// そのクラスに含まれていることを表します。
    /// </summary>
    /// <remarks>
    /// このアノテーションはプロパティ/フィールドに適用され、
    /// 継承されます。
    /// </remarks>
    [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field,
        Inherited = true )]
    public class CommandLineNamelessAttribute : Attribute
    {
    }
}
