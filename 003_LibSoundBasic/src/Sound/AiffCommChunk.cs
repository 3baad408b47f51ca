/*
 * Decodes the fixed fields of an AIFF COMM chunk body from a byte buffer. The fields are a
 * big-endian channel count, frame count and sample width, then the sample rate stored as a 10-byte
 * extended float. That is 18 bytes in all, which SoundInfo checks before building one.
 */
namespace LibSoundBasic.Sound
{
    /// <summary>
    /// Commチャンクの情報を格納するクラス
    /// </summary>
    public class AiffCommChunk
    {
        private ushort mChannel;
        private long mSampleNum;
        private long mSamplingRate;
        private ushort mBitsWidth;

        private bool mFlag;

        /// <summary>
        /// 読み込んだチャンネル数を返す
        /// </summary>
        public ushort channel { get { return mChannel; } }
        /// <summary>
        /// 読み込んだサンプル数を返す
        /// </summary>
        public long sampleNum { get { return mSampleNum; } }
        /// <summary>
        /// サンプリング周波数を返す
        /// </summary>
        public long samplingRate { get { return mSamplingRate; } }
        /// <summary>
        /// 量子化ビット数を返す
        /// </summary>
        public ushort bitsWidth { get { return mBitsWidth; } }
        /// <summary>
        /// 読み込みの成功、失敗を返す
        /// </summary>
        public bool flag { get { return mFlag; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="buffer">
        /// Commチャンクから取得したバイナリデータの保管されているバッファ
        /// </param>
        public AiffCommChunk(ref byte[] buffer)
        {
            // The flag is raised only at the end, after all four fields have been read.
            mFlag = false;

            // 2バイトのチャンネル数を読み込む
            int ofs = 0;
            // Offsets advance by 2, 4, 2 and 10 bytes, and ofs tracks the read position.
            this.mChannel = (ushort)Utility.ConvertByteArrayToLong(
                buffer, ofs, 2, Utility.EndianType.BIG_ENDIAN);
            ofs += 2;

            // 4バイトのサンプルフレーム数を読み込む
            this.mSampleNum = Utility.ConvertByteArrayToLong(
                buffer, ofs, 4, Utility.EndianType.BIG_ENDIAN);
            // This count is in sample frames, where one frame holds one sample for every channel.
            ofs += 4;

            // 2バイトの1サンプルのビットレート
            this.mBitsWidth = (ushort)Utility.ConvertByteArrayToLong(
                buffer, ofs, 2, Utility.EndianType.BIG_ENDIAN);
            ofs += 2;

            // 10バイトの浮動小数点数として記録されたデータ
            this.mSamplingRate = Utility.Convert80bitDoubleToInt(buffer, ofs);
            ofs += 10;

            // Set last, after every field has been filled.
            this.mFlag = true;
        }
    }
}
