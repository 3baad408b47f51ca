namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// CTR用のファイル拡張子クラスです。
    /// </summary>
    public class SoundFileExtensionsCtr
    {
        //---------------------------------
        // バイナリ拡張子
        //---------------------------------
        /// <summary>
        /// バンクバイナリファイルの拡張子です。
        /// </summary>
        public const string BankBinaryFile = "bcbnk";

        /// <summary>
        /// シーケンスサウンドバイナリファイルの拡張子です。
        /// </summary>
        public const string SequenceSoundBinaryFile = "bcseq";

        /// <summary>
        /// サウンドアーカイブバイナリファイルの拡張子です。
        /// </summary>
        public const string SoundArchiveBinaryFile = "bcsar";

        /// <summary>
        /// ストリームサウンドバイナリファイルの拡張子です。
        /// </summary>
        public const string StreamSoundBinaryFile = "bcstm";

        /// <summary>
        /// ウェーブアーカイブバイナリファイルの拡張子です。
        /// </summary>
        public const string WaveArchiveBinaryFile = "bcwar";

        /// <summary>
        /// ウェーブバイナリファイルの拡張子です。
        /// </summary>
        public const string WaveBinaryFile = "bcwav";

        /// <summary>
        /// ウェーブサウンドバイナリファイルの拡張子です。
        /// </summary>
        public const string WaveSoundBinaryFile = "bcwsd";

        //---------------------------------
        // SoundEditor拡張子
        //---------------------------------
        /// <summary>
        /// サウンドプロジェクトファイルの拡張子です。
        /// </summary>
        public const string SoundProjectFile = "cspj";

        /// <summary>
        /// サウンドセットファイルの拡張子です。
        /// </summary>
        public const string SoundSetFile = "csst";

        /// <summary>
        /// バンクファイルの拡張子です。
        /// </summary>
        public const string BankFile = "cbnk";

        /// <summary>
        /// テキストシーケンスサウンドファイルの拡張子です。
        /// </summary>
        public const string TextSequenceSoundFile = "cseq";

        /// <summary>
        /// バンクインクルードファイルの拡張子です。
        /// </summary>
        public const string BankIncludeFile = "cinl";

        /// <summary>
        /// SoundIDのヘッダファイルの拡張子です。
        /// </summary>
        public const string SoundIDCppHeaderFile = "csid";
    }
}
