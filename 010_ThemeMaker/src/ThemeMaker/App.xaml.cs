/*
 * Decides at startup, from the command line, whether to open the editor window or run the
 * YAML-to-binary converter. A system-wide named mutex keeps a single editor instance, but
 * converter runs are let through even while the editor holds it. The converter path ends the
 * application as soon as conversion returns.
 */
using System;
using System.Windows;
using System.Threading;
using ThemeMaker.Views;
using ThemeBinaryConverter;
using System.Diagnostics;

namespace ThemeMaker
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        // シングルタンスマネージャ用のミューテックス
        private static Mutex mutex = new Mutex(false, "ThemeMaker");
        public static uint VERSION = 5;
        // 可読バージョン
        public static uint READABLE_FORMAT_VERSION_MAX = 1;
        public static string THEME_EXT_NAME = ".yaml";
        public static string tmakeRootPath;

        private enum eBootMode
        {
            None,
            Normal,
            BinaryConverter,
            Max,
        }




        private void Application_Startup(object sender, StartupEventArgs e)
        {
            eBootMode mode = eBootMode.Normal;
            string[] yamlPathArray = new string[1];
            foreach (string arg in e.Args)
            {
                if(arg == "-c" || arg == "--convert")
                {
                    // バイナリコンバータモードで起動する
                    mode = eBootMode.BinaryConverter;
                }
                // ファイル参照
                else if (arg != "")
                {
                    // A path counts only after -c or --convert, and each later one overwrites the
                    // slot, so "a.yaml -c b.yaml c.yaml" converts only c.yaml; with no path after
                    // the switch, the converter receives a null entry.
                    if(mode == eBootMode.BinaryConverter)
                    {
                        yamlPathArray[0] = arg;
                    }
                }
            }
            // シングルタスク制御にかかるか、
            // バイナリコンバータモードの場合は、起動を許可する
            if (mutex.WaitOne(0, false) || mode != eBootMode.Normal)
            {
                tmakeRootPath = Environment.GetEnvironmentVariable("TMAKE_ROOT");
                tmakeRootPath = AppDomain.CurrentDomain.BaseDirectory;
                // The kept value is the program's base directory with its last character, normally
                // the trailing separator, dropped: "C:\Tools\ThemeMaker\" becomes
                // "C:\Tools\ThemeMaker".
                tmakeRootPath = tmakeRootPath.Substring(0, tmakeRootPath.Length - 1);
                if (mode == eBootMode.BinaryConverter)
                {
                    ThemeBinaryConverter.Program converter = new ThemeBinaryConverter.Program();
                    converter.ConvertMain(yamlPathArray);
                }

                if (mode == eBootMode.Normal)
                {
                    // 測定開始
                    Stopwatch sw = new Stopwatch();
                    // Only the RootWindow constructor is timed; Show is outside the measurement.
                    sw.Start();
                    // メインウィンドウ作成
                    var window = new RootWindow();
                    // 測定終了
                    sw.Stop();
                    // ミリ秒表示
                    Console.WriteLine("MainListPrototype 作成時間(ms) = {0}", sw.ElapsedMilliseconds);
                    window.Show();
                }
                else 
                {
                    // Reached after conversion, because converter mode never shows a window.
                    Shutdown();
                }
            }
            else
            {
                MessageBox.Show("Theme Maker は既に起動しています。");
                Shutdown();
            }
        }
    }
}
