/*
 * Reads the header of a WAVE or AIFF file and keeps its format, data location, markers and loop
 * points. ReadFile clears old values, chooses a parser by file extension, and lets WaveRead or
 * AiffRead list the chunks. It checks that each needed chunk lies inside the file, then decodes
 * the fmt or COMM body and any marker and loop chunks. Markers from either format end up in one
 * SMarker array sorted by position. SoundData uses dataOffset, sampleNum, bit and channel to find
 * and size the samples.
 */
using System;
using System.IO;

using LibSoundBasic.Sound;

namespace LibSoundBasic
{
    /// <summary>
    /// サウンドファイルのメタ情報を保持・取り出すためのクラス
    /// </summary>
    public class SoundInfo
    {
        // ディレクトリ名
        private string mDirectoryName;
        // ファイルパス（ディレクトリ名＋ファイル名）
        private string mFilePath;
        // ファイル形式
        private string mFileFormat;
        // チャンネル数
        private ushort mChannel;
        // 量子化ビット数
        private ushort mBit;
        // サンプリングレート
        private uint mSampleRate;
        // サンプリングポイント
        private uint mSampleNum;
        // ブロックアライン
        private ushort mBlockAlign;
        // dataの位置
        private uint mDataOffset;
        // data size
        private uint mDataSize;
        // loopフラグ
        private bool mIsLoop;
        // loop情報
        private uint mLoopStart;
        private uint mLoopEnd;
        // smplチャンク
        private WaveSmplChunk smpl;

        /// <summary>
        /// ディレクトリ名を返す
        /// </summary>
        public string directoryName
        {
            get { return mDirectoryName; }
        }
        /// <summary>
        /// ファイルパスを返す
        /// </summary>
        public string filePath
        {
            get { return mFilePath; }
        }
        /// <summary>
        /// ファイル名を返す
        /// </summary>
        public string fileName
        {
            get { return Path.GetFileName(mFilePath); }
        }
        /// <summary>
        /// テキストとしてファイル形式を返す
        /// </summary>
        public string fileFormat
        {
            get { return mFileFormat; }
        }
        /// <summary>
        /// チャンネル数を返す
        /// </summary>
        public ushort channel
        {
            get { return mChannel; }
        }
        /// <summary>
        /// 量子化ビット数を返す
        /// </summary>
        public ushort bit
        {
            get { return mBit; }
        }
        /// <summary>
        /// サンプリングレートを返す
        /// </summary>
        public uint sampleRate
        {
            get { return mSampleRate; }
        }
        /// <summary>
        /// サンプル数を返す
        /// </summary>
        public uint sampleNum
        {
            get { return mSampleNum; }
        }
        public bool isLoop
        {
            get { return mIsLoop; }
        }
        public uint loopStart
        {
            get { return mLoopStart; }
        }
        public uint loopEnd
        {
            get { return mLoopEnd; }
        }
        /// <summary>
        /// データの開始位置を返す
        /// </summary>
        public uint dataOffset
        {
            get
            {
                // mDataOffset holds the chunk's own position, so the header is skipped here: 8
                // bytes for the WAVE data chunk. For AIFF, a further 8 bytes skip the offset and
                // block-size fields at the start of the SSND body.
                if(mFileFormat == "WAVE")
                {
                    // WAVE_Chunk
                    return mDataOffset + 8;
                }
                else if (mFileFormat == "AIFF")
                {
                    // FORM_Chunk, COMM_Chunk
                    return mDataOffset + 8 + 8;
                }
                else
                {
                    // Any other format, including NONE, reports offset 0.
                    return 0;
                }
            }
        }
        /// <summary>
        /// データのサイズを返す
        /// </summary>
        public uint dataSize
        {
            get { return mDataSize; }
        }

        // markerデータ格納変数
        public SMarker[] mMarkerList;
        
        /// <summary>
        /// ファイルに関する各情報
        /// posはサンプル単位での位置を示す
        /// </summary>
        public SMarker[] markerList
        {
            get { return mMarkerList; }
        }

		/// <summary>
		/// ファイルに関する各情報を初期化する
		/// </summary>
        public void clear()
        {
            // NONE remains the format when the extension is neither wav nor aif/aiff.
            mFileFormat = "NONE";
            mChannel = 0;
            mSampleRate = 0;
            mBit = 0;
            mSampleNum = 0;
            mBlockAlign = 0;
            mIsLoop = false;
            mLoopStart = 0;
            mLoopEnd = 0;
            // An empty array rather than null, so the Array.Sort at the end of ReadFile works when
            // there is no marker chunk.
            mMarkerList = new SMarker[0];
        }

        /// <summary>
        /// 音声ファイルを読み込む
        /// 対応している音声ファイルはAIFF, WAVE
        /// </summary>
        /// <param name="filePath">
        /// 音声ファイルのパス
        /// </param>
        public virtual bool ReadFile(string filePath)
        {
            // Resets the format, counts, loop values and markers so that values from an earlier
            // file do not survive this read.
            clear();

            mFilePath = filePath;
            mDirectoryName = Path.GetDirectoryName(filePath);
            // GetDirectoryName returns an empty string for a bare file name, so the current
            // directory is used in that case.
            if (mDirectoryName == "")
            {
                mDirectoryName = Directory.GetCurrentDirectory();
            }

            // 拡張子でwavかaiffか判定
            if (Utility.CheckExtension(filePath, "wav"))
            {
                // ファイルストリームを開く
                FileStream _fs = new FileStream(
                    filePath, FileMode.Open, FileAccess.Read);
                uint _offset = 0;

                // チャンクサイズを取得
                WaveChunkInfo _wih;
                // On every failure after the stream opens, it is disposed before false is
                // returned.
                if(!WaveRead.GetWaveInfo_Array(_fs, out _wih))
                {
                    // 読み込み失敗
                    _fs.Dispose();
                    return false;
                }

                // フォームの読み込み
                WaveChunkInfo.ChunkData _fmtChunk = _wih.RefChunk("fmt ");
                // Both fmt and data must exist, and fmt must fit within the file, before its size
                // is used to allocate a buffer and read.
                if (_fmtChunk == null || _wih.RefChunk("data") == null ||
                    !IsChunkInFile(_fs, _fmtChunk.pos, _fmtChunk.size))
                {
                    _fs.Dispose();
                    return false;
                }
                byte[] _fmtBuffer = new byte[_fmtChunk.size];

                // ファイルストリームのgetをfmtの先頭に合わせる
                _offset = _fmtChunk.pos + 8u;
                // pos points at the chunk header, and the +8 skips its ID and size to reach the
                // body.
                _fs.Seek(_offset, SeekOrigin.Begin);

                // データの読み込み
                _fs.Read(_fmtBuffer, 0, (int)_fmtChunk.size);

                // フォームデータの取り出し
                WaveFmtChunk _wfc = new WaveFmtChunk(ref _fmtBuffer);
                // Widths under 8 bits are rejected because bit / 8 would be 0 in the division
                // below and in SoundData. Zero channels is rejected for the same reason.
                if (_wfc.flag == false || _wfc.channel == 0 || _wfc.bitsWidth < 8)
                {
                    _fs.Dispose();
                    return false;
                }

                // SoundInfoの設定
                mFileFormat = "WAVE";
                mChannel = _wfc.channel;
                mSampleRate = (uint)_wfc.samplingRate;
                mBit = _wfc.bitsWidth;
                mBlockAlign = _wfc.blockAlign;
				
                mDataOffset = _wih.RefChunk("data").pos;
                mDataSize = (uint)_wih.RefChunk("data").size;
                // Example: 176400 data bytes at 16 bits stereo give 176400 / 2 / 2 = 44100 frames.
                mSampleNum = mDataSize / (uint)(mBit / 8) / mChannel;

                // markerの情報を取得
                WaveChunkInfo.ChunkData _cueChunk = _wih.RefChunk("cue ");
                WaveChunkInfo.ChunkData _listChunk = _wih.RefChunk("LIST");

                // Markers need both the cue chunk and the LIST chunk. If either is missing or runs
                // past the file, the marker list stays empty.
                if (_cueChunk != null && _listChunk != null &&
                    IsChunkInFile(_fs, _cueChunk.pos, _cueChunk.size) &&
                    IsChunkInFile(_fs, _listChunk.pos, _listChunk.size))
                {
                    byte[] _cueMarker = new byte[_cueChunk.size];
                    byte[] _labelMarker = new byte[_listChunk.size];

                    // cueチャンクの位置、サイズを取得
                    _offset = _cueChunk.pos + 8u;
                    _fs.Seek(_offset, SeekOrigin.Begin);
                    _fs.Read(_cueMarker, 0, (int)_cueChunk.size);

                    // LISTチャンクの位置、サイズを取得
                    _offset = _listChunk.pos + 8u;
                    _fs.Seek(_offset, SeekOrigin.Begin);
                    _fs.Read(_labelMarker, 0, (int)_listChunk.size);

                    // read cue and LIST
                    long[] _markerPos;
                    string[] _markerTxt;
                    // The two output arrays are read in parallel below, by the same index.
                    WaveRead.GetCueInfo(
                        ref _cueMarker, ref _labelMarker,
                        out _markerPos, out _markerTxt,
                        mBlockAlign);

                    // register to MARKER array
                    mMarkerList = new SMarker[_markerPos.Length];
                    for (int i=0; i<_markerPos.Length; i++)
                    {
                        // SMarker is a struct, so assigning through the array index sets the
                        // element in place.
                        mMarkerList[i].pos = _markerPos[i];
                        mMarkerList[i].text = _markerTxt[i];
                    }
                }

                // ループ情報を確認する
                mIsLoop = false;
                // Loop values come only from the smpl chunk. Without one, mIsLoop stays false and
                // the loop points keep the 0 set by clear.
                if(_wih.RefChunk("smpl") != null &&
                   IsChunkInFile(_fs, _wih.RefChunk("smpl").pos, _wih.RefChunk("smpl").size))
                {
                    byte[] _smplBuffer = new byte[_wih.RefChunk("smpl").size];
                    _offset = _wih.RefChunk("smpl").pos + 8u;
                    _fs.Seek(_offset, SeekOrigin.Begin);
                    _fs.Read(_smplBuffer, 0, (int)_wih.RefChunk("smpl").size);
					
                    smpl = new WaveSmplChunk(_smplBuffer);
                    
                    mIsLoop = smpl.loopFlag;
                    mLoopStart = (uint)smpl.loopStart;
                    mLoopEnd = (uint)smpl.loopEnd;
                }

                // ファイルストリームを閉じる
                _fs.Dispose();
            }
            else if (Utility.CheckExtension(filePath, "aif") ||
                     Utility.CheckExtension(filePath, "aiff"))
            {
                // ファイルストリームを開く
                FileStream _fs = new FileStream(
                    filePath, FileMode.Open, FileAccess.Read);

                // チャンクサイズを取得
                AiffChunkInfo _cih;
                // Same flow as the WAVE branch: list the chunks, check them, then read the format
                // chunk.
                if(!AiffRead.GetAiffInfo(_fs, out _cih))
                {
                    // 読み込み失敗
                    _fs.Dispose();
                    return false;
                }

                // フォームの読み込み
                AiffChunkInfo.ChunkData _commChunk = _cih.RefChunk("COMM");
                // COMM must be at least 18 bytes because AiffCommChunk reads fixed fields up to
                // that offset. SSND must exist to supply the data offset.
                if (_commChunk == null || _cih.RefChunk("SSND") == null ||
                    _commChunk.size < 18 ||
                    !IsChunkInFile(_fs, _commChunk.pos, _commChunk.size))
                {
                    _fs.Dispose();
                    return false;
                }
                byte[] _commBuffer = new byte[_commChunk.size];

                // ファイルストリームのgetをfmtの先頭に合わせる
                _fs.Seek(_commChunk.pos + 8, SeekOrigin.Begin);

                // データの読み込み
                _fs.Read(_commBuffer, 0, (int)_commChunk.size);

                // フォームデータの取り出し
                AiffCommChunk _acc = new AiffCommChunk(ref _commBuffer);

                // SoundInfoの設定
                mFileFormat = "AIFF";
                mChannel = _acc.channel;
                mSampleRate = (uint)_acc.samplingRate;
                mBit = _acc.bitsWidth;
                // For AIFF the frame count comes straight from COMM, while for WAVE it is derived
                // from the data size.
                mSampleNum = (uint)_acc.sampleNum;
                mDataOffset = (uint)_cih.RefChunk("SSND").pos;
                mDataSize = (uint)_cih.RefChunk("SSND").size;

                // MARKチャンク
                AiffChunkInfo.ChunkData _markChunk = _cih.RefChunk("MARK");
                if (_markChunk != null &&
                    IsChunkInFile(_fs, _markChunk.pos, _markChunk.size))
                {
                    byte[] _markBuffer = new byte[_markChunk.size];
                    _fs.Seek(_markChunk.pos + 8, SeekOrigin.Begin);
                    _fs.Read(_markBuffer, 0, (int)_markChunk.size);

                    // AiffMarkChunk may lower markerNum when markers run past the buffer. The
                    // array is sized from that lowered count, so the loop stays within markerList.
                    AiffMarkChunk _amc = new AiffMarkChunk(_markBuffer);
                    mMarkerList = new SMarker[_amc.markerNum];
                    for (int i = 0; i < mMarkerList.Length; i++)
                    {
                        mMarkerList[i].pos = _amc.markerList[i].position;
                        mMarkerList[i].text = _amc.markerList[i].text;
                    }
                }

                // ファイルストリームを閉じる
                _fs.Dispose();
            }

            // Sorted ascending by pos through SMarker.CompareTo. An extension that matched neither
            // branch reaches here with an empty list and still returns true.
            Array.Sort(mMarkerList);

            return true;
        }

        // チャンクがファイル内に収まっているかを確認する
        private static bool IsChunkInFile(FileStream fs, long pos, long size)
        {
            // The chunk's 8-byte header plus its body must end at or before the file length. A
            // negative position or size fails.
            return pos >= 0 && size >= 0 && pos + 8 + size <= fs.Length;
        }

        /// <summary>
        /// 波形上にマーカーを刺すための構造体
        /// </summary>
        public struct SMarker : IComparable
        {
            // 0始まりのサンプリング数
            public long pos;
            public string text;

            /// <summary>
            /// Orders by pos only, ascending, and text plays no part. x must be a boxed SMarker, or
            /// the cast throws.
            /// </summary>
            public int CompareTo(object x)
            {
                SMarker a = this;
                SMarker b = (SMarker)x;
                long tmp = a.pos - b.pos;

                if (tmp == 0)
                {
                    return 0;
                }
                else if (tmp > 0)
                {
                    return 1;
                }

                return -1;
            }
        }
    }
}
