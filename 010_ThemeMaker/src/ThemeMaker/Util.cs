using System;
using System.IO;

namespace ThemeMaker
{
    /// <summary>
    /// File helpers of the theme maker; the file and process work is handed on to Mo.Common.
    /// </summary>
    static class Util
    {
        public static bool IsExistFile(string filePath)
        {
            return Mo.Common.IsExistFile(filePath);
        }

        public static bool IsExistDirectory(string directoryPath)
        {
            return Mo.Common.IsExistFolder(directoryPath);
        }

        public static void DeleteFile(string filePath)
        {
            Mo.Common.DeleteFile(filePath);
        }

        public static void deleteDirectory(string directoryPath)
        {
            if (Directory.Exists(directoryPath))
            {
                Directory.Delete(directoryPath, true);
            }
        }

        public static void Execute(string command, string arg, bool isWait)
        {
            Mo.Common.Execute(command, arg, isWait);
        }

        /// <summary>
        /// A path relative to directoryName (which ends with a separator) becomes absolute; an
        /// empty path stays empty.
        /// </summary>
        public static string getAbsoluteFilePath(string filePath, string directoryName)
        {
            if (filePath == "")
            {
                return "";
            }
            return Path.GetFullPath(Path.Combine(directoryName, filePath));
        }

        /// <summary>
        /// The path as seen from directoryName (which ends with a separator); an empty path stays
        /// empty.
        /// </summary>
        public static string getRelativeFilePath(string filePath, string directoryName)
        {
            if (filePath == "")
            {
                return "";
            }
            Uri relative = new Uri(directoryName).MakeRelativeUri(new Uri(filePath));
            return Uri.UnescapeDataString(relative.ToString()).Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
