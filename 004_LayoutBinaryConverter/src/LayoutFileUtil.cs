/*
 * Static file helpers for the converter: mapping extensions to SurfaceKind, expanding input paths,
 * naming outputs, preparing a temp directory and merging it into an output tree, and writing
 * binary blocks. The offset writers share one pattern: they remember a position, write bodies
 * after it, then seek back to fill in uint offsets before returning to the end, so the stream must
 * be seekable. MergeDirectories compares files byte by byte, so identical outputs are left
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

public class LayoutFileUtil
{
    /// <summary>
    /// Matches any character outside ASCII letters, digits, space and the listed punctuation, so a
    /// directory separator or colon also makes IsValidFileName false.
    /// </summary>
    private static readonly Regex sm_FileNamePatern = new Regex(@"[^0-9A-Za-z !#$%&'()+.=\[\]^_@`{}~-]");

    public static SurfaceKind GetLayoutKind(String filePath)
    {
        // Lower-casing makes ".CLYT" match too; a path without an extension yields "" and falls
        // through to Unknown.
        string extension = Path.GetExtension(filePath).ToLowerInvariant();
        switch (extension)
        {
            case ".clyt":
                return SurfaceKind.BinaryLayout;

            case ".clan":
                return SurfaceKind.Animation;

            case ".clpa":
                return SurfaceKind.PaneAnimation;

            case ".clvi":
                return SurfaceKind.VisibilityAnimation;

            case ".clvc":
                return SurfaceKind.AreaAnimation;

            case ".clmc":
                return SurfaceKind.MaterialAnimation;

            case ".clts":
                return SurfaceKind.ArchiveBinaryLayoutTag;

            case ".cltp":
                return SurfaceKind.ArchiveAnimationTag;
        }
        return SurfaceKind.Unknown;
    }

    public static string ToLayoutFileName(string filePath)
    {
        return Path.ChangeExtension(filePath, ".clyt");
    }

    public static bool EndsWithSeparator(string path)
    {
        if ((path == null) || (path.Length < 1))
        {
            return false;
        }
        // Only DirectorySeparatorChar counts, so a trailing AltDirectorySeparatorChar is not
        // treated as a directory marker.
        return path[path.Length - 1] == Path.DirectorySeparatorChar;
    }

    public static string GetParentDirectory(string path)
    {
        // The appended '*' acts as a dummy file name: "C:\in\" gives "C:\in", while "C:\in" gives
        // "C:\".
        return Path.GetDirectoryName(path + '*');
    }

    public static string[] ExpandInputPaths(string path, out bool useAllFile)
    {
        // A trailing separator demands an existing directory; without one, the path may be a
        // directory or an existing file.
        if (EndsWithSeparator(path))
        {
            path = GetParentDirectory(path);
            if (!Directory.Exists(path))
            {
                throw new ConverterException2(string.Format("not found input directory. - {0}", path));
            }
            useAllFile = true;
        }
        else if (Directory.Exists(path))
        {
            useAllFile = true;
        }
        else
        {
            if (!File.Exists(path))
            {
                throw new ConverterException2(string.Format("not found input directory/file. - {0}", path));
            }
            useAllFile = false;
        }
        if (useAllFile)
        {
            // Lists only the files directly in the directory, with no recursion.
            return Directory.GetFiles(path);
        }

        return new string[]{path};
    }

    /// <summary>
    /// Example: outputDir "out", prefix "p", path "x\menu.clyt", nameOrNull "A" gives
    /// "out\p_menu_A.bclyt". A null prefix adds nothing. The path must have an extension, because
    /// Insert(1, "b") on an empty extension throws.
    /// </summary>
    public static string BuildOutputPath(string outputDir, string prefix, string path, string nameOrNull)
    {
        if (prefix != null)
        {
            prefix = prefix + "_";
        }
        if (nameOrNull != null)
        {
            nameOrNull = "_" + nameOrNull;
        }
        else
        {
            nameOrNull = string.Empty;
        }
        return Path.Combine(outputDir, prefix + Path.GetFileNameWithoutExtension(path) + nameOrNull + Path.GetExtension(path).Insert(1, "b"));
    }

    public static bool IsValidFileName(string path)
    {
        return !sm_FileNamePatern.IsMatch(path);
    }

    public static string CreateTempDirectory()
    {
        string path = System.Environment.GetCommandLineArgs()[0];
        // The name comes from the running executable's file name plus "_temp", inside the system
        // temp folder.
        string tempFile = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(path) + "_temp");
        DirectoryInfo dirTemp = new DirectoryInfo(tempFile);
        if (dirTemp.Exists)
        {
            // Removes leftovers recursively so each run starts with an empty directory.
            dirTemp.Delete(true);
        }
        dirTemp.Create();

        return tempFile;
    }

    public static string ResolveRelativePath(string basePath, string uri)
    {
        // basePath must be absolute for the Uri constructor. Resolution replaces the last segment:
        // base "C:\a\b.clyt" with "tex\x.tga" gives "C:\a\tex\x.tga".
        Uri baseUri = new Uri(basePath);
        Uri target = new Uri(baseUri, uri);
        return target.LocalPath;
    }

    public static void MergeDirectories(string modify_dir, string base_dir)
    {
        // Only first-level subdirectories of base_dir and the files directly in them are handled.
        // Files are moved, not copied, into same-named subdirectories of modify_dir.
        DirectoryInfo[] dirInfo = new DirectoryInfo(base_dir).GetDirectories();

        for (int i = 0; i < dirInfo.Length; i++)
        {
            FileInfo[] fileInfo = dirInfo[i].GetFiles();
            for (int j = 0; j < fileInfo.Length; j++)
            {
                FileInfo info1 = fileInfo[j];

                String o_path = Path.Combine(modify_dir, dirInfo[i].Name);
                String path = Path.Combine(o_path, info1.Name);

                if (File.Exists(path))
                {
                    // An identical target is kept, and the source copy then stays in base_dir.
                    if (!LayoutFileUtil.isEqualsContent(info1.FullName, path))
                    {
                        // File.Move fails when the destination exists, so the old file is renamed
                        // aside first and deleted only after the new one is in place.
                        String tmp_file = path + "_temp";
                        File.Move(path, tmp_file);
                        File.Move(info1.FullName, path);
                        File.Delete(tmp_file);
                    }
                }
                else
                {
                    DirectoryInfo outDir = new DirectoryInfo(Path.GetDirectoryName(path));
                    if (!outDir.Exists)
                    {
                        outDir.Create();
                    }
                    File.Move(info1.FullName, path);
                }
            }
        }
    }

    /// <summary>
    /// ファイルの中身を比較する
    /// </summary>
    /// <param name="f1">ファイル1</param>
    /// <param name="f2">ファイル2</param>
    /// <returns>ファイルの中身が同じならTrue</returns>
    static bool isEqualsContent(String f1, String f2)
    {
        FileInfo fi1 = new FileInfo(f1);
        FileInfo fi2 = new FileInfo(f2);

        // Both files are read in matching 8 KB chunks.
        const int BYTES_TO_READ = 8192;//8KB
        byte[] first = new byte[BYTES_TO_READ];
        byte[] second = new byte[BYTES_TO_READ];

        //ファイルサイズが違うときは，すぐにFalseを返す
        if (!fi1.Exists || !fi2.Exists || fi1.Length != fi2.Length)
        {
            return false;
        }

        using (FileStream fs1 = new FileStream(fi1.FullName, FileMode.Open, FileAccess.Read))
        using (FileStream fs2 = new FileStream(fi2.FullName, FileMode.Open, FileAccess.Read))
        {
            while (true)
            {
                int read1 = fs1.Read(first, 0, first.Length);
                int read2 = fs2.Read(second, 0, second.Length);

                //ファイルの終わりかどうか調べる
                if (read1 != read2)
                {
                    // Any difference in bytes returned per read is reported as unequal; true
                    // requires both streams to reach the end on the same iteration.
                    return false;
                }
                else if (read1 == 0)
                {
                    return true;
                }

                //バッファの内容が等しいか調べる
                for (int i = 0; i < read1; i++)
                {
                    if (first[i] != second[i])
                    {
                        return false;
                    }
                }
            }
        }
    }

    public static string FindFirstLayoutName(string path)
    {
        // Returns the first match in the order Directory.GetFiles gives, without the extension;
        // the order is not sorted here.
        string[] files = Directory.GetFiles(Path.GetDirectoryName(path), "*.clyt");
        if (files.Length == 0)
        {
            return null;
        }
        return Path.GetFileNameWithoutExtension(files[0]);
    }

    public static void AlignStream(Stream stream, int alignment)
    {
        long position = stream.Position;
        // alignment must be a power of two. Example: position 13 with alignment 4 gives 16, so
        // three zero bytes are written; an aligned position writes nothing.
        long size = (position + (alignment - 1)) & ~(alignment - 1);
        for (long i = position; i < size; i++)
        {
            stream.WriteByte(0);
        }
    }

    public static void WriteBlock(Stream stream, StringTable data)
    {
        // Writes only the padded string bytes; the offsets are written separately through
        // WriteOffsets.
        stream.Write(data.Data, 0, data.Data.Length);
    }

    public static void WriteOffsets(Stream stream, uint[] data)
    {
        // The writer is flushed but not disposed, so the caller's stream stays open. BinaryWriter
        // writes each uint little-endian.
        BinaryWriter writer = new BinaryWriter(stream);
        foreach (uint d in data)
        {
            writer.Write(d);
        }
        writer.Flush();
    }

    /// <summary>
    /// Produces a table of objects.Count uint offsets followed by the bodies, each offset measured
    /// from bodyFirstPosiotion. Example: position 100, bodyFirstPosiotion 80, three items: it skips
    /// 12 bytes to 112, so the first offset is 32. body then advances the stream for the next one.
    /// Count must equal the number of enumerated items.
    /// </summary>
    public static void WriteItemsWithOffsets<T>(Action<T> body, Stream stream, ICollection<T> objects, long bodyFirstPosiotion)
    {
        long tailPosition = stream.Position;

        // Reserves the table by seeking past it; the gap is filled once all bodies are written.
        stream.Seek(Marshal.SizeOf(typeof(uint)) * objects.Count, SeekOrigin.Current);

        uint[] offsets = new uint[objects.Count];
        int offsetIndex = 0;
        foreach (var obj in objects)
        {
            offsets[offsetIndex] = (uint)(stream.Position - bodyFirstPosiotion);
            offsets[offsetIndex] = (uint)LayoutUtil.NormalizeEndian(offsets[offsetIndex]);
            offsetIndex++;

            body(obj);
        }
        long nextbodyPosition = stream.Position;
        stream.Seek(tailPosition, SeekOrigin.Begin);
        WriteOffsets(stream, offsets);
        // Leaves the stream after the last body so the caller continues from there.
        stream.Seek(nextbodyPosition, SeekOrigin.Begin);
    }

    public static void WriteOffsetPlaceholder(Stream stream, OffsetCallback refResolveDelegate, long bodyPosition)
    {
        long tailPosition = stream.Position;
        stream.Position = bodyPosition;

        // The callback runs with the stream at bodyPosition and receives the distance to the
        // former position; for example, tail 200 and body 40 give 160. It is expected to write the
        // field there, after which the position is restored.
        refResolveDelegate( (uint) (tailPosition - bodyPosition) );
        stream.Position = tailPosition;
    }

    public delegate void OffsetCallback(uint offset);

    public static string CreateNamedDirectory(string tempDir, uint tag)
    {
        // The tag becomes a four-character ASCII folder name, and the folder is created only when
        // missing.
        DirectoryInfo tempSubDir = new DirectoryInfo(Path.Combine(tempDir, LayoutUtil.ToAsciiTag(tag)));
        if (!tempSubDir.Exists)
        {
            tempSubDir.Create();
        }
        return tempSubDir.FullName;
    }
}
