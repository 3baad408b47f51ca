/*
 * Parses the bodies of WAV fmt, cue, label-list and smpl chunks from byte arrays into read-only
 * objects, reading every multi-byte field little-endian through Utility.ConvertByteArrayToLong.
 * Each class does all of its work in its constructor. Each exposes a flag that is set as the last
 * step, so callers must check flag before trusting the other properties. WaveCueChunk and
 * WaveLabelChunk are used in pairs, as GetCueInfo does: a cue entry is read by index, and its id
 * is then used to search the list data for the labl subchunk carrying the same id. FmtChunkData is
 * a plain field holder, filled separately by the reader's AnalyzeFmtChunk.
 */
using System;

namespace LibSoundBasic.Sound
{
    /// <summary>
    /// FMTチャンク格納用データ
    /// </summary>
    public struct FmtChunkData
    {
        public UInt16 tag;              // フォーマットID
        public UInt16 channel;		// チャンネル数
        public UInt32 samplingRate;		// サンプリングレート
        public UInt32 bytePerSecond;        // データ速度
        public UInt16 blockAlign;           // ブロックサイズ
        public UInt16 bit;                  // サンプルあたりのビット数
        /// <summary>
        /// Filled by AnalyzeFmtChunk from offset 16 only when tag is not 1; it stays 0 for tag 1.
        /// </summary>
        public UInt16 appendSize;           // 拡張部分のサイズ
    };

    /// <summary>
    /// Decodes an fmt chunk body whose format tag starts at index 0. Only format tag 1 is decoded,
    /// and any other tag leaves the object with flag false.
    /// </summary>
    public class WaveFmtChunk
    {
        #region member variable

        private UInt16 mFormat;
        private UInt16 mChannel;
        private Int64 mSamplingRate;
        private Int64 mBytePerSecond;
        private UInt16 mBlockAlign;
        private UInt16 mBitsWidth;
        private UInt16 mExtendedSize;
        /// <summary>
        /// Holds the bytes that follow the extension size field. It is an empty array when there is
        /// no extension and null when the tag is not 1.
        /// </summary>
        private byte[] mExtended;
        /// <summary>
        /// Becomes true only when a tag-1 body has been read to its end.
        /// </summary>
        private bool mFlag;

        #endregion

        #region property domain

        public UInt16 format        { get { return mFormat;         } }
        public UInt16 channel       { get { return mChannel;        } }
        public Int64  samplingRate  { get { return mSamplingRate;   } }
        public Int64  bytePerSecond { get { return mBytePerSecond;  } }
        public UInt16 blockAlign    { get { return mBlockAlign ;    } }
        public UInt16 bitsWidth     { get { return mBitsWidth;      } }
        public UInt16 extendedSize  { get { return mExtendedSize;   } }
        public byte[] extended      { get { return mExtended;       } }
        public bool   flag          { get { return mFlag;           } }

        #endregion

        #region construct domain

        /// <summary>
        /// The buffer is taken by ref but only read. The 16 fixed bytes are read at offsets 0, 2,
        /// 4, 8, 12 and 14, followed by the optional 2-byte extension size at 16 and that many
        /// bytes from 18.
        /// </summary>
        public WaveFmtChunk(ref byte[] buffer)
        {
            mFlag = false;
            int offset = 0;

            // フォーマットタグ
            mFormat =(UInt16) Utility.ConvertByteArrayToLong(
                buffer, offset, 2, Utility.EndianType.LITTLE_ENDIAN);
            offset+=2;

            // Any tag other than 1 stops here: flag stays false, the other fields keep their
            // default values and extended stays null.
            if (mFormat != 1) return;

            // チャンネル数
            mChannel = (UInt16)(Utility.ConvertByteArrayToLong(
                buffer, offset, 2, Utility.EndianType.LITTLE_ENDIAN));
            offset+=2;
            
            // サンプリングレート
            mSamplingRate = Utility.ConvertByteArrayToLong(
                buffer, offset, 4, Utility.EndianType.LITTLE_ENDIAN);
            offset+=4;

            // データ速度
            mBytePerSecond = Utility.ConvertByteArrayToLong(
                buffer, offset, 4, Utility.EndianType.LITTLE_ENDIAN);
            offset+=4;

            // ブロックサイズ
            mBlockAlign = (UInt16)(Utility.ConvertByteArrayToLong(
                buffer, offset, 2, Utility.EndianType.LITTLE_ENDIAN));
            offset+=2;

            // サンプルあたりのビット数
            mBitsWidth = (UInt16)(Utility.ConvertByteArrayToLong(
                buffer, offset, 2, Utility.EndianType.LITTLE_ENDIAN));
            offset+=2;
            
            // チャンクサイズ、FMTIDを２つ足してちょうどチャンクサイズと
            // 一致すればサイズ情報なし拡張情報もなしとチェックできる
            if (offset >= buffer.Length)
            {
                // This branch is reached when the buffer holds 16 bytes or fewer, so no extension
                // size field exists. In that case extended becomes an empty array rather than
                // null.
                mExtendedSize = 0;
                mExtended = new byte[mExtendedSize];
                mFlag = true;
                return;
            }
            
            // 拡張部分のサイズ
            mExtendedSize = (UInt16)(Utility.ConvertByteArrayToLong(
                buffer, offset, 2, Utility.EndianType.LITTLE_ENDIAN));
            // A size of 0, as in an 18-byte buffer ending with two zero bytes, also yields an
            // empty extension. Offset is not advanced here because nothing more is read.
            if(mExtendedSize == 0){
                mExtended = new byte[mExtendedSize];
                mFlag = true;
                return;
            }
            offset+=2;
            //小細工チックだけどまあいいか・・・
            //拡張部分を格納
            mExtended = new byte[mExtendedSize];
            // Copies extendedSize bytes starting at 18. For example, a size of 22 needs a buffer
            // of at least 40 bytes; otherwise Array.Copy throws and flag stays false.
            Array.Copy(buffer, offset, mExtended, 0, mExtendedSize);
            offset+=mExtendedSize;

            mFlag = true;
        }

        #endregion

    }

    /// <summary>
    /// Reads one 24-byte entry of a cue chunk body. The body's first 4 bytes hold the entry count,
    /// which GetCueInfo reads.
    /// </summary>
    public class WaveCueChunk
    {
        #region member variable
        
        private Int32 mID;
        private Int64 mPos;
        private string mDataChunkID;
        private Int64 mChunkStart;
        private Int64 mBlockStart; 
        private Int64 mSampleOffset;
        private bool mFlag;

        #endregion

        #region property domain

        public int id{get{ return mID;}}

        public Int64 pos{get{ return mPos;}}

        public string dataChunkID{get{ return mDataChunkID;}}

        public Int64 chunkStart{get{ return mChunkStart;}}

        public Int64 blockStart{get{ return mBlockStart;}}

        public Int64 sampleOffset{get{ return mSampleOffset;}}

        public bool flag{get{ return mFlag;}}

        #endregion

        #region construct domain

        /// <summary>
        /// cueID is the zero-based entry index, not the cue point's own id, and entry i starts at 4
        /// + i*24 (for example, index 2 starts at byte 52). Each field passes through an Int32
        /// cast, so a stored value of 0x80000000 or more ends up negative in the Int64 field.
        /// </summary>
        public WaveCueChunk(byte[] buffer, int cueID)
        {
            mFlag = false;
            int offset = 4+cueID*24;

            // キューポイントID
            mID = (Int32)(Utility.ConvertByteArrayToLong(buffer, offset, 4, Utility.EndianType.LITTLE_ENDIAN));
            offset+=4;

            // 生位置
            mPos = (Int32)(Utility.ConvertByteArrayToLong(buffer, offset, 4, Utility.EndianType.LITTLE_ENDIAN));
            offset+=4;

            // チャンクID
            mDataChunkID = "data";
            offset+=4;

            // チャンク開始
            mChunkStart = (Int32)(Utility.ConvertByteArrayToLong(buffer, offset, 4, Utility.EndianType.LITTLE_ENDIAN));
            offset+=4;

            // ブロック開始
            mBlockStart = (Int32)(Utility.ConvertByteArrayToLong(buffer, offset, 4, Utility.EndianType.LITTLE_ENDIAN));
            offset+=4;

            // サンプルオフセット
            mSampleOffset = (Int32)(Utility.ConvertByteArrayToLong(buffer, offset, 4, Utility.EndianType.LITTLE_ENDIAN));
            offset+=4;

            // flag is true for every object whose constructor returns.
            mFlag = true;
        }
        #endregion
    }

    /// <summary>
    /// Searches a list chunk body for the labl subchunk whose cue point id matches, and keeps that
    /// subchunk's text.
    /// </summary>
    public class WaveLabelChunk
    {
        #region member variable
        
        private Int64 mCuePointID;
        private string mText;
        
        private bool mFlag;

        #endregion

        #region property domain

        public Int64 cuePointID { get { return mCuePointID; } }

        public string text { get { return mText; } }

        public bool flag { get { return mFlag; } }
        
        #endregion

        #region construct domain

        /// <summary>
        /// The first 4 bytes of buffer are skipped, and an ltxt subchunk placed right after them is
        /// skipped whole; from then on every subchunk must be labl. alignment must be at least 1
        /// because it is used as a divisor.
        /// </summary>
        public WaveLabelChunk(byte[] buffer, int cueID, UInt16 alignment)
        {
            mFlag = false;
            int size = buffer.Length;
            int offset = 4;

            // ltxtチャンク
            if (Utility.ConvertBytesToString(
                buffer, offset, 4, Utility.EndianType.LITTLE_ENDIAN) == "ltxt")
            {
                 offset+=4;
                 Int64 len = Utility.ConvertByteArrayToLong(buffer, offset, 4, Utility.EndianType.LITTLE_ENDIAN);
                 // len is the ltxt body size, so adding len plus the 4-byte size field lands on
                 // the next subchunk id. For example, len 20 read at offset 8 moves offset to 32.
                 offset += (Int32)len+4;
            }

            // labelチャンク
            while(size-4 - offset > 0)
            {
                // The loop runs while more than 4 bytes remain after offset. Any id other than
                // labl ends the search, leaving flag false and text null.
                if (!Utility.CompareByteString(buffer, offset, "labl", Utility.EndianType.LITTLE_ENDIAN)) return;

                offset+=4;

                // サブチャンクサイズ
                Int64 length = Utility.ConvertByteArrayToLong(buffer, offset, 4, Utility.EndianType.LITTLE_ENDIAN);
                offset+=4;

                // キューポイントID
                Int32 tmpCueID =(Int32)(Utility.ConvertByteArrayToLong(buffer, offset, 4, Utility.EndianType.LITTLE_ENDIAN));
                offset+=4;
                // From here, length covers only the text that follows the 4-byte cue id.
                length-=4;

                // 該当データか判断
                if(tmpCueID == cueID)
                {
                    mCuePointID = tmpCueID;
                    // Reads the length text bytes that follow the cue id into mText.
                    Utility.GetByteStringFromChar(buffer, offset, (int)length, out mText);
                    
                    mFlag = true;
                    return;
                }
                // 該当データでなければ読み込む大きさ分・・・
                
                // ２バイトアライメントの場合、2バイト単位で先に進むようにする
                if( length % alignment != 0 )
                    length += alignment - length % alignment;

                // Padding is added to the text length before skipping. For example, subchunk size
                // 9 gives text length 5, which alignment 2 rounds up to 6, so offset lands on the
                // next even-aligned id.
                offset += (int)length;
            }

        }

        #endregion
    }

    /// <summary>
    /// Decodes a smpl chunk body: nine 4-byte header fields at offsets 0 to 32, then loop fields
    /// only when exactly one loop is declared.
    /// </summary>
    public class WaveSmplChunk
    {
        #region member variable

        private Int64 mManufacture;
        private Int64 mProduct;
        private Int64 mSamplePeriod;
        private Int32 mMidiUnityNote;
        private Int64 mMidiPitchFraction;
        private Int64 mSmpteFormat;
        private Int64 mSmpteOffset;
        private Int64 mNumSampleLoops;
        private Int64 mSamplerData;
        private Int64 mCuePointID;
        private Int64 mLoopType;
        private Int64 mLoopStart;        
        private Int64 mLoopEnd;         
        private Int64 mLoopFraction;    
        private Int64 mPlayCount;       

        private bool mFlag;
        private bool mLoopFlag;
        #endregion

        #region property domain
        
        public Int64 manufacture        { get { return mManufacture;        } }
        public Int64 product            { get { return mProduct;            } }
        public Int64 samplePeriod       { get { return mSamplePeriod;       } }
        public Int32 midiUnityNote      { get { return mMidiUnityNote;      } }
        public Int64 midiPitchFraction  { get { return mMidiPitchFraction;  } }
        public Int64 smpteFormat        { get { return mSmpteFormat;        } }
        public Int64 smpteOffset        { get { return mSmpteOffset;        } }
        public Int64 numSampleLoops     { get { return mNumSampleLoops;     } }
        public Int64 samplerData        { get { return mSamplerData;        } }
        public Int64 cuePointID         { get { return mCuePointID;         } }
        public Int64 loopType           { get { return mLoopType;           } }
        public Int64 loopStart          { get { return mLoopStart;          } }
        public Int64 loopEnd            { get { return mLoopEnd;            } }
        public Int64 loopFraction       { get { return mLoopFraction;       } }
        public Int64 playCount          { get { return mPlayCount;          } }

        public bool flag                { get { return mFlag;               } }
        public bool loopFlag            { get { return mLoopFlag;           } }
        #endregion

        #region constract domain
        public WaveSmplChunk(byte[] buffer)
        {
            mFlag = false;

            mManufacture        = Utility.ConvertByteArrayToLong(buffer, 0,  4, Utility.EndianType.LITTLE_ENDIAN);
            mProduct            = Utility.ConvertByteArrayToLong(buffer, 4,  4, Utility.EndianType.LITTLE_ENDIAN);
            mSamplePeriod       = Utility.ConvertByteArrayToLong(buffer, 8,  4, Utility.EndianType.LITTLE_ENDIAN);
            mMidiUnityNote      =(Int32)(Utility.ConvertByteArrayToLong(buffer, 12, 4, Utility.EndianType.LITTLE_ENDIAN));
            mMidiPitchFraction  = Utility.ConvertByteArrayToLong(buffer, 16, 4, Utility.EndianType.LITTLE_ENDIAN);
            mSmpteFormat        = Utility.ConvertByteArrayToLong(buffer, 20, 4, Utility.EndianType.LITTLE_ENDIAN);
            mSmpteOffset        = Utility.ConvertByteArrayToLong(buffer, 24, 4, Utility.EndianType.LITTLE_ENDIAN);
            mNumSampleLoops     = Utility.ConvertByteArrayToLong(buffer, 28, 4, Utility.EndianType.LITTLE_ENDIAN);
            mSamplerData        = Utility.ConvertByteArrayToLong(buffer, 32, 4, Utility.EndianType.LITTLE_ENDIAN);

            // Only a single loop is read, from the 24 bytes at offsets 36 to 59. A count of 0, or
            // of 2 or more, leaves every loop field at 0 and loopFlag false.
            if(mNumSampleLoops == 1)
            {
                mCuePointID     = Utility.ConvertByteArrayToLong(buffer, 36, 4, Utility.EndianType.LITTLE_ENDIAN);
                mLoopType       = Utility.ConvertByteArrayToLong(buffer, 40, 4, Utility.EndianType.LITTLE_ENDIAN);
                mLoopStart      = Utility.ConvertByteArrayToLong(buffer, 44, 4, Utility.EndianType.LITTLE_ENDIAN);
                mLoopEnd        = Utility.ConvertByteArrayToLong(buffer, 48, 4, Utility.EndianType.LITTLE_ENDIAN);
                mLoopFraction   = Utility.ConvertByteArrayToLong(buffer, 52, 4, Utility.EndianType.LITTLE_ENDIAN);
                mPlayCount      = Utility.ConvertByteArrayToLong(buffer, 56, 4, Utility.EndianType.LITTLE_ENDIAN);
                mLoopFlag = true;
            }
            else if (mNumSampleLoops ==0)
            {
                mLoopFlag = false;
            }
              else
            {
                mLoopFlag = false;
            }

            // flag is set even when no loop was read, so only loopFlag tells whether the loop
            // fields hold data.
            mFlag = true;
        }

        #endregion
    };
}
