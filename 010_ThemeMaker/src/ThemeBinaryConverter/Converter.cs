/*
 * Turns a theme YAML file into binary theme output. Run checks that the YAML and
 * ctr_compress32.exe exist, builds YamlData and then ThemeData, and has ThemeData fill three
 * fixed-size byte buffers and report how many bytes of each it used. Those used bytes are written
 * as body.dat, info.dat and icon.ctpk in the output folder, and info and icon are skipped when
 * empty. The compressor then runs with -lex on body.dat and, if present, icon.ctpk, one at a time,
 * and both uncompressed files are deleted afterwards. The static root path set at the start of Run
 * is what GetFullPath resolves relative names against.
 */
using System;
using System.IO;

using System.Diagnostics;

namespace ThemeBinaryConverter
{
    internal class Converter
    {
        /// <summary>
        /// Absolute folder of the input YAML, set by Run and read by the static GetFullPath, so it
        /// keeps the last Run's value for every later call.
        /// </summary>
        static string mRootDirPath = "";

        /// <summary>
        /// Byte capacities of the buffers Run hands to exportBinary: 1536000 is 1500 KiB, 409600 is
        /// 400 KiB and 102400 is 100 KiB. Only the used length reported for each buffer is written
        /// out.
        /// </summary>
        private const int BODY_BIN_BUFFER_SIZE_MAX = 1536000;
        private const int INFO_BIN_BUFFER_SIZE_MAX = 409600;
        private const int ICON_BIN_BUFFER_SIZE_MAX = 102400;

        /// <summary>
        /// Rooted paths pass through unchanged; relative ones are joined to the input YAML's
        /// directory.
        /// </summary>
        public static string GetFullPath(string filename)
        {
            // Example: with the root at D:\theme, "C:\img\a.tga" comes back as it is, while
            // "img\a.tga" becomes "D:\theme\img\a.tga".
            if (Path.IsPathRooted(filename))
            {
                return filename;
            }
            return Path.Combine(mRootDirPath, filename);
        }

        public void Run(string inputFilePath, string outputDirectoryPath)
        {
            string cyupPath = "";
            
            Console.WriteLine("Exec Theme binary convert.");
            // Set before YamlData and ThemeData are built, so any GetFullPath call made while
            // loading resolves against this YAML's folder.
            mRootDirPath = System.IO.Path.GetFullPath(System.IO.Path.GetDirectoryName(inputFilePath));
            Console.WriteLine(ThemeMaker.App.tmakeRootPath);
            //ctr_compressのアプリを使用して圧縮します。
            cyupPath = Path.Combine(ThemeMaker.App.tmakeRootPath, "tools", "ctr_compress", "ctr_compress32.exe");

            // If the YAML or the compressor is missing, these checks throw FileNotFoundException
            // before any output is written.
            CheckFileExist(inputFilePath);
            CheckFileExist(cyupPath);

            YamlData yamlData = new YamlData(inputFilePath);
            // output
            byte[] mainArcBin = new byte[BODY_BIN_BUFFER_SIZE_MAX];
            byte[] infoArcBin = new byte[INFO_BIN_BUFFER_SIZE_MAX];
            byte[] targetArcBin = new byte[ICON_BIN_BUFFER_SIZE_MAX];
            ThemeData theme = new ThemeData(yamlData);
            int mainArcBinSize;
            int infoArcBinSize;
            int targetArcBinSize = 0;
            theme.exportBinary(mainArcBin, out mainArcBinSize, infoArcBin, out infoArcBinSize, targetArcBin, out targetArcBinSize, outputDirectoryPath);
            Console.WriteLine(theme.dump());

            // output (static)
            Directory.CreateDirectory(outputDirectoryPath);
            string bodyarcPath = outputDirectoryPath + @"/body.dat";
            string infoarcPath = outputDirectoryPath + @"/info.dat";
            string iconarcPath = outputDirectoryPath + @"/icon.ctpk";
            FileStream bodyFs = new FileStream(bodyarcPath, FileMode.Create, FileAccess.Write);
            bodyFs.Write(mainArcBin, 0, mainArcBinSize);
            bodyFs.Close();
            // info.dat is written only when there is info, and is kept as it is (not compressed).
            if (infoArcBinSize != 0)
            {
                FileStream infoFs = new FileStream(infoarcPath, FileMode.Create, FileAccess.Write);
                infoFs.Write(infoArcBin, 0, infoArcBinSize);
                infoFs.Close();
            }
            if (targetArcBinSize != 0)
            {
                FileStream iconFs = new FileStream(iconarcPath, FileMode.Create, FileAccess.Write);
                iconFs.Write(targetArcBin, 0, targetArcBinSize);
                iconFs.Close();
            }

            // The compressor runs directly, with no shell and no window. WaitForExit blocks until
            // each run ends, so a file is not deleted while it is still being compressed.
            ProcessStartInfo pComp = new ProcessStartInfo();
            //プロセスのウィンドウのタイトルを付けるのならfalse
            pComp.CreateNoWindow = true;
            pComp.UseShellExecute = false;
            pComp.FileName = cyupPath;
            //圧縮を行います。
            pComp.Arguments = "-lex \"" + bodyarcPath + "\"";
            Process proc = new Process();
            proc.StartInfo = pComp;
            proc.Start();
            proc.WaitForExit();

            if (targetArcBinSize != 0)
            {
                //アイコン情報があれば
                //圧縮を行います。
                pComp.Arguments = "-lex \"" + iconarcPath + "\"";
                proc = new Process();
                proc.StartInfo = pComp;
                proc.Start();
                proc.WaitForExit();
            }

            // Once compression has finished, the uncompressed body.dat and icon.ctpk are removed,
            // while info.dat stays as written.
            if (File.Exists(bodyarcPath))
            {
                File.Delete(bodyarcPath);
            }

            if (File.Exists(iconarcPath))
            {
                File.Delete(iconarcPath);
            }
        }

        public void Run(string[] args)
        {
            string inputFilePath = "";
            inputFilePath = GetFilepath(args);
            if (inputFilePath == "")
            {
                Console.WriteLine("No yaml file.");
                return;
            }

            //release出力先(ThemeMaker作成フォルダ)
            string outputDirectoryPath = Path.Combine(Path.GetDirectoryName(inputFilePath), "output");
            Run(inputFilePath, outputDirectoryPath);
        }

        /// <summary>
        /// Exactly one argument is accepted; any other count prints usage and yields "", which
        /// Run(string[]) treats as no input. A given path is made absolute against the current
        /// directory.
        /// </summary>
        private string GetFilepath(string[] args)
        {
            string inputFilePath = "";
            int argc = args.Length;
            if (argc != 1)
            {
                PrintUsage();
            }
            else
            {
                inputFilePath = args[0];
            }
            if (inputFilePath != "")
            {
                inputFilePath = System.IO.Path.GetFullPath(inputFilePath);
            }
            Console.WriteLine("InputFile : " + inputFilePath);
            return inputFilePath;
        }

        private void PrintUsage()
        {
            Console.WriteLine("--");
            Console.WriteLine("Theme Binary Converter ver 0.0.1");
            Console.WriteLine("Copyright 2013 Cyletec, Inc. All Rights Reserved.");
            Console.WriteLine("");
            Console.WriteLine("Usage:");
            Console.WriteLine("  ThemeBinaryConverter.exe <yaml_file_name>");
            Console.WriteLine("");
        }

        private void CheckFileExist(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("", path);
            }
        }
    }
}
