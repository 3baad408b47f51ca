using System.IO;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary {

    /// <summary>Defines methods to handle input and output of binary format data.</summary>
    internal class CacheOutputItem : IOutputItem {

        #region Construction

        /// <summary>Construct an instance about an output item.</summary>
        /// <param name="outputTarget"></param>
        /// <param name="dependentOutputItem"></param>
        public CacheOutputItem(IOutput outputTarget, IDependentOutputItem dependentOutputItem) {
            Ensure.Argument.NotNull(outputTarget);
            Ensure.Argument.NotNull(dependentOutputItem);

            _outputTarget = outputTarget;
            _dependentOutputItem = dependentOutputItem;
        }

        #endregion

        #region Public Properties.

        /// <summary>
        ///   インスタンス化時に指定された出力対象が更新されているかどうかを取得します。
        /// </summary>
        public bool IsDirty {
            // Dirtiness comes from the owning output target, not from this item, so items sharing
            // one target always report the same flag.
            get { return _outputTarget.IsDirty; }
        }

        /// <summary>
        ///   インスタンス化時に指定されたインスタンスの参照を取得します。
        /// </summary>
        public IDependentOutputItem OutputItem {
            get { return _dependentOutputItem; }
        }

        /// <summary>
        ///   インスタンス化時に指定された <see cref="IDependentOutputItem"/>
        ///   の <see cref="IDependentOutputItem.AbsoluteFilePath"/> を取得します。
        /// </summary>
        public string Path {
            get { return _dependentOutputItem.AbsoluteFilePath; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///   値を読み込む動作を操作を行うためのストリームを開き、そのストリームを返します。
        /// </summary>
        /// <returns>開いたストリーム。</returns>
        /// <exception cref="IOException"></exception>
        public Stream OpenRead() {
            // FileShare.Read lets other readers open the file at the same time but keeps writers
            // out; a missing file throws instead of creating one.
            return File.Open(_dependentOutputItem.AbsoluteFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        ///   値を書き込む動作を操作を行うためのストリームを開き、そのストリームを返します。
        /// </summary>
        /// <returns>開いたストリーム。</returns>
        /// <exception cref="IOException"></exception>
        public Stream OpenWrite() {
            string filePath = _dependentOutputItem.AbsoluteFilePath;
            // The parent folder is created first so a fresh output path does not fail;
            // CreateDirectory leaves an existing folder untouched.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));
            // FileMode.Create truncates an existing file, so the old contents are fully replaced.
            // With no share mode given, the file is opened unshared.
            return File.Open(filePath, FileMode.Create, FileAccess.Write);
        }

        #endregion

        #region Private Data Members

        /// <summary>
        ///   内部で利用される <see cref="IOutput"/> の参照を保持します。
        /// </summary>
        private IOutput _outputTarget;

        /// <summary>
        ///   キャッシュOutputで利用する <see cref="IDependentOutputItem"/> の参照を保持します。
        /// </summary>
        private IDependentOutputItem _dependentOutputItem;

        #endregion

    }

}
