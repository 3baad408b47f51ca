using System.IO;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary {

    /// <summary>Defines methods to handle input and output of binary format data.</summary>
    internal class FileOutputItem : IOutputItem {

        /// <summary>Delegate for the dirty flag confirmation method.</summary>
        /// <param name="filePath">File path.</param>
        public delegate bool IsDirtyHandler(string filePath);

        #region Construction

        /// <summary>Default constructor.</summary>
        public FileOutputItem() {
            // No dirty handler is set here, so IsDirty is always true.
            _outputPath = string.Empty;
        }

        /// <summary>Construct an instance about an output data.</summary>
        /// <param name="filePath">File path.</param>
        public FileOutputItem(string filePath) {
            Ensure.Argument.NotNull(filePath);
            Ensure.Argument.StringNotEmpty(filePath);

            _outputPath = filePath;
        }

        /// <summary>Construct an instance about an output data.</summary>
        /// <param name="filePath">Output path.</param>
        /// <param name="isDirtyHandler">Dirty flag confirmation method.</param>
        public FileOutputItem(string filePath, IsDirtyHandler isDirtyHandler) {
            Ensure.Argument.NotNull(filePath);
            Ensure.Argument.StringNotEmpty(filePath);
            // This overload requires a handler; use the path-only constructor for an item that
            // always reports dirty.
            Ensure.Argument.NotNull(isDirtyHandler);

            _outputPath = filePath;
            _isDirtyHandler = isDirtyHandler;
        }

        #endregion

        #region Public Properties.

        /// <summary>Gets the value for checking whether the data has been updated.</summary>
        public bool IsDirty {
            get {
                // Without a handler, the item is always treated as updated.
                if (null == _isDirtyHandler) {
                    return true;
                } else {
                    // The handler receives only the stored path, so freshness is decided from the
                    // path alone.
                    return _isDirtyHandler(_outputPath);
                }
            }
        }

        /// <summary>Gets the output destination path.</summary>
        public string Path {
            get { return _outputPath; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///   値を読み込む動作を操作を行うためのストリームを開き、そのストリームを返します。
        /// </summary>
        /// <returns>開いたストリーム。</returns>
        /// <exception cref="IOException"></exception>
        public Stream OpenRead() {
            // Other readers may share the file, but writers are kept out; a missing file throws.
            return File.Open(_outputPath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        ///   値を書き込む動作を操作を行うためのストリームを開き、そのストリームを返します。
        /// </summary>
        /// <returns>開いたストリーム。</returns>
        /// <exception cref="IOException"></exception>
        public Stream OpenWrite() {
            // The parent folder is created first; FileMode.Create then truncates any existing file
            // rather than appending to it.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_outputPath));
            return File.Open(_outputPath, FileMode.Create, FileAccess.Write);
        }

        #endregion

        #region Private Data Members

        /// <summary>File path.</summary>
        private string _outputPath;

        /// <summary>Dirty flag confirmation method.</summary>
        private IsDirtyHandler _isDirtyHandler;

        #endregion

    }

}
