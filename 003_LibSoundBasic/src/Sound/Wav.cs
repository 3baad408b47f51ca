/*
 * Parses an AIFF container. GetAiffInfo checks the FORM/AIFF header, then walks the chunk list and
 * records each chunk's offset and size in an AiffChunkInfo, so later code can seek to a chunk by
 * its ID. AiffInstChunk decodes the fields of an instrument chunk from a buffer that starts at
 * that chunk's 8-byte header. All multi-byte values are read big-endian.
 */
using System.Windows.Forms;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectSound;

namespace LibSoundBasic.Sound
{
    public class AiffInstChunk
    {
        private byte mBaseNote;
        private byte mDetune;
        private byte mLowNote;
        private byte mHighNote;
        private byte mLowvelocity;
        private byte mHighvelocity;
        private short mGain;
        private bool mFlag;
        public byte baseNote { get { return mBaseNote; } }
        public byte detune { get { return mDetune; } }
        public byte lowNote { get { return mLowNote; } }
        public byte highNote { get { return mHighNote; } }
        public byte lowvelocity { get { return mLowvelocity; } }
        public byte highvelocity { get { return mHighvelocity; } }
        public short gain { get { return mGain; } }
        public bool flag { get { return mFlag; } }
        /// <summary>
        /// The buffer must begin at the chunk's 4-byte ID and 4-byte size, so the data fields start
        /// at offset 8. The buffer needs at least 16 bytes, because gain fills bytes 14 and 15.
        /// </summary>
        public AiffInstChunk(byte[] buffer)
        {
            mFlag = false;
            mBaseNote = (byte)Utility.ConvertByteArrayToLong(buffer, 8, 1, Utility.EndianType.BIG_ENDIAN);
            mDetune = (byte)Utility.ConvertByteArrayToLong(buffer, 9, 1, Utility.EndianType.BIG_ENDIAN);
            mLowNote = (byte)Utility.ConvertByteArrayToLong(buffer, 10, 1, Utility.EndianType.BIG_ENDIAN);
            mHighNote = (byte)Utility.ConvertByteArrayToLong(buffer, 11, 1, Utility.EndianType.BIG_ENDIAN);
            mLowvelocity = (byte)Utility.ConvertByteArrayToLong(buffer, 12, 1, Utility.EndianType.BIG_ENDIAN);
            mHighvelocity = (byte)Utility.ConvertByteArrayToLong(buffer, 13, 1, Utility.EndianType.BIG_ENDIAN);
            mGain = (short)Utility.ConvertByteArrayToLong(buffer, 14, 2, Utility.EndianType.BIG_ENDIAN);
            // flag becomes true only when every field has been read.
            mFlag = true;
        }
    }

    class AiffRead
    {
        private struct CommonChunk
        {
            public ushort channels;
            public uint sampleFrames;
            public ushort sampleSize;
            public uint sampleRate;
            public void init()
            {
                channels = 0;
                sampleFrames = 0;
                sampleSize = 0;
                sampleRate = 0;
            }
        }

        /// <summary>
        /// Reads from the start of the stream and returns false on a bad FORM or AIFF tag, leaving
        /// aiffChunkInfo only partly filled. On success it rewinds the stream.
        /// </summary>
        public static bool GetAiffInfo(FileStream fs, out AiffChunkInfo aiffChunkInfo)
        {
            int nAddr = 0;
            string strHeadChunck;
            int intCunkSize = 0;
            long nFileSize = 0;
            aiffChunkInfo = new AiffChunkInfo();
            // チャンクヘッダーの部分を読み込む
            byte[] by = new byte[8]; // ファイルを読み込むためのバッファ
            fs.Read(by, 0, 8);
            strHeadChunck = Utility.ConvertBytesToString(by, 0, 4, Utility.EndianType.BIG_ENDIAN);
            // The FORM size counts the bytes after this 8-byte header, so the data ends at offset
            // nFileSize + 8.
            intCunkSize = (int)Utility.ConvertByteArrayToLong(by, 4, 4, Utility.EndianType.BIG_ENDIAN);
            if (strHeadChunck != "FORM")
            {
                // ファイルが不正
                return false;
            }
            aiffChunkInfo.AddChunk(strHeadChunck);
            aiffChunkInfo.RefChunk("FORM").pos = nAddr;
            aiffChunkInfo.RefChunk("FORM").size = intCunkSize;
            nAddr += 8;
            nFileSize = intCunkSize;

            // AIFFチェック
            by = new byte[4];
            fs.Seek(nAddr, SeekOrigin.Begin);
            fs.Read(by, 0, 4);
            strHeadChunck = Utility.ConvertBytesToString(by, 0, 4, Utility.EndianType.BIG_ENDIAN);
            if (strHeadChunck != "AIFF")
            {
                // ファイルが不正
                return false;
            }
            aiffChunkInfo.AddChunk(strHeadChunck);
            aiffChunkInfo.RefChunk("AIFF").pos = nAddr;
            // "AIFF" is just a 4-byte form type with no size field, so it gets size 0.
            aiffChunkInfo.RefChunk("AIFF").size = 0;
            nAddr += 4;

            by = new byte[8]; // ファイルを読み込むためのバッファ
            // チャンクを読み込んでゆく
            while ((nFileSize + 8 - nAddr) > 0)
            {
                // Chunks are padded to even offsets. For example, a chunk at 12 with size 5 gives
                // a next address of 25, which is bumped to 26.
                if (nAddr % 2 == 1)
                {
                    nAddr++;
                }
                fs.Seek(nAddr, SeekOrigin.Begin);
                if (fs.Read(by, 0, 8) < 8)
                {
                    break;
                }
                strHeadChunck = Utility.ConvertBytesToString(by, 0, 4, Utility.EndianType.BIG_ENDIAN);
                intCunkSize = (int)Utility.ConvertByteArrayToLong(by, 4, 4, Utility.EndianType.BIG_ENDIAN);
                // Rejects sizes that would overflow nAddr after adding the 8-byte header and one
                // possible padding byte.
                if (intCunkSize < 0 || intCunkSize > int.MaxValue - 9 - nAddr)
                {
                    break;
                }

                // チャンクを登録
                if (aiffChunkInfo.AddChunk(strHeadChunck))
                {
                    aiffChunkInfo.RefChunk(strHeadChunck).pos = nAddr;
                    aiffChunkInfo.RefChunk(strHeadChunck).size = intCunkSize;
                }
                // Moves past this chunk's header and data to the next chunk's header.
                nAddr += intCunkSize + 8;
            }

            // Rewinds so callers can seek to the recorded positions from a known start.
            fs.Seek(0, SeekOrigin.Begin);

            return true;
        }

    }
}
