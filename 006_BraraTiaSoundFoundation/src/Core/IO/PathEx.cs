/*
 * Computes a relative path through System.Uri on the two absolute paths, then turns the result
 * back into a file-system path.
 */
using System;
using System.IO;

namespace BraraTia.SoundFoundation.Core.IO
{
    /// <summary>パスの補助関数です。</summary>
    public static class PathEx
    {
        /// <summary>
        /// basePath のディレクトリから見た path の相対パスを返します。例: "/a/b/c.wav" と "/a/d" で "../b/c.wav"。
        /// ルートが異なるときは path の絶対パスを返します。
        /// </summary>
        public static string MakeRelative(string path, string basePath)
        {
            if (path == null) { throw new ArgumentNullException("path"); }
            if (basePath == null) { throw new ArgumentNullException("basePath"); }

            string full = Path.GetFullPath(path);
            string baseFull = Path.GetFullPath(basePath);
            // Uri resolves against the parent of a last segment that has no trailing separator, so
            // "/a/d" would act as "/a/" without this.
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }

            Uri relative = new Uri(baseFull).MakeRelativeUri(new Uri(full));
            if (relative.IsAbsoluteUri) { return full; }
            // Uri escapes characters such as spaces as %20; unescaping and mapping '/' to the
            // platform separator restores a path.
            return Uri.UnescapeDataString(relative.ToString()).Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
