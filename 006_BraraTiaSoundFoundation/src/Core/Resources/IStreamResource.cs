/*
 * Abstracts a resource read and written as a stream and identified by a string key. FileResource
 * implements it over a file path and checks the file's existence and read-only attribute on each
 * CanRead or CanWrite call.
 */
using System.IO;

namespace BraraTia.SoundFoundation.Core.Resources
{
    /// <summary>ストリームとして読み書きするリソースです。Key はリソースを識別します。</summary>
    public interface IStreamResource
    {
        string Key { get; }

        bool CanRead { get; }

        bool CanWrite { get; }

        Stream OpenRead();

        Stream OpenWrite();
    }

    /// <summary>ファイルのリソースです。Key はファイルパスです。</summary>
    public class FileResource : IStreamResource
    {
        public FileResource(string filePath)
        {
            if (filePath == null) { throw new System.ArgumentNullException("filePath"); }
            this.Key = filePath;
            // Taken once here; a missing file gives DateTime.MinValue, and later writes do not
            // update it.
            this.LastWriteTime = File.Exists(filePath) ? File.GetLastWriteTime(filePath) : System.DateTime.MinValue;
        }

        /// <summary>リソースを作成した時点のファイルの最終更新日時です。</summary>
        public System.DateTime LastWriteTime { get; private set; }

        public string Key { get; private set; }

        public string FilePath { get { return this.Key; } }

        public bool CanRead { get { return File.Exists(this.Key); } }

        public bool CanWrite
        {
            get { return !File.Exists(this.Key) || (File.GetAttributes(this.Key) & FileAttributes.ReadOnly) == 0; }
        }

        public Stream OpenRead()
        {
            return File.Open(this.Key, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public Stream OpenWrite()
        {
            // FileMode.Create creates the file or truncates an existing one, and FileShare.None
            // keeps other opens out while the stream is open.
            return File.Open(this.Key, FileMode.Create, FileAccess.Write, FileShare.None);
        }
    }
}
