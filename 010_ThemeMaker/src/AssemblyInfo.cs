using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;

// アセンブリに関する全般的な情報は、以下の属性セットを介して
// 制御されます。アセンブリに関連する情報を変更するには、
// これらの属性値を変更してください。
[assembly: AssemblyTitle("ThemeMaker")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("")]
[assembly: AssemblyCopyright("Copyright ©  2013")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersion("1.4.0.16979")]
[assembly: AssemblyFileVersion("1.3.0.0")]

[assembly: ComVisible(false)]


[assembly: ThemeInfo(
    ResourceDictionaryLocation.None,
    ResourceDictionaryLocation.SourceAssembly)]
