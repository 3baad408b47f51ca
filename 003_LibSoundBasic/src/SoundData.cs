/*
 * Holds decoded audio as one double array per channel, along with rate, bit depth and channel
 * count. ReadFile uses SoundInfo to parse the header and works out how many frames can be read. It
 * then reads that byte range, picks the byte order from the format, and hands the bytes to
 * Setting, which fills the arrays through Utility. Until Setting has run, the getters report 0 or
 * null.
 */
using System;
using System.Collections.Generic;
using System.IO;

using LibSoundBasic.Sound;

#pragma warning disable 0219 // 変数が代入されているにも関わらず使用されない警告を非表示

namespace LibSoundBasic
{
    /// <summary>
    /// サウンドデータを保持するクラス
    /// </summary>
    [Serializable]
    public class SoundData
    {
        // データ管理用部分
        bool mIsSetting;	// データセットが行われたかどうか
        /// <summary>
        /// One array per channel, all allocated with the same length. Samples reads the length of
        /// the first one.
        /// </summary>
        List<double[]> mData = new List<double[]>();	// 音声データ
        int mChannelNum;		// 音声データのチャンネル数
        int mSamplingRate;		// 音声データのサンプリングレート
        int mBitDepth;			// 音声データのビット深度
        /// <summary>
        /// Largest positive sample value for the bit depth. Only ReadFile sets it.
        /// </summary>
        int mMaxValue;			// 音声データの最大値
        
        string mFilePath;		// 読み取り元のファイルパス
		
        /// <summary>
        /// 音声データを読み込む
        /// 通常はReadFile(音声ファイルパス、開始サンプル数、読み込みサンプル数)で処理する
        /// </summary>
        public bool ReadFile(string filepath)
        {
            // A sample count of 0 means read from the first frame up to the last frame present.
            return ReadFile(filepath, 0, 0);
		}

        /// <summary>
        /// 音声データを読み込む
        /// </summary>
        /// <param name="filepath">
        /// 読み込む音声ファイルのパス
        /// </param>
        /// <param name="start_sample">
        /// 読み込みを開始するサンプル番目
        /// </param>
        /// <param name="sample_num">
        /// 読み込むサンプルの数
        /// </param>
        public bool ReadFile(string filepath, int start_sample, int sample_num)
        {
            SoundInfo _info = new SoundInfo();

            // metchunk取得
            if(!_info.ReadFile(filepath))
                return false;

            // 取得サンプル数の値が0以下の場合は、ファイル中の最大値の取得する
            if(sample_num <= 0)
            {
                // ファイル中に実際に存在するサンプル数を超えないようにする
                long _frameSize = (long)(_info.bit / 8) * _info.channel;
                // Frames actually present after the data offset. Example: 16-bit stereo uses
                // 4-byte frames, so a 176444-byte file with data at 44 holds 44100 frames. A zero
                // frame size, as with an unknown format whose bit is 0, leaves this at 0.
                long _available = 0;
                if(_frameSize > 0)
                {
                    _available = (new FileInfo(filepath).Length - _info.dataOffset) / _frameSize;
                }
                // The header's count is capped by what the file really holds, then the skipped
                // start frames are removed. A start at or past the end gives 0 or less, and the
                // check below returns false.
                long _num = Math.Min((long)_info.sampleNum, _available) - start_sample;
                if(_num > int.MaxValue)
                {
                    return false;
                }
                sample_num = (int)_num;
            }
            // サンプル数が0以下になっている場合はエラー
            if(sample_num <= 0)
            {
                return false;
            }

            // The byte count is computed as a long so that the test can catch sizes one byte array
            // cannot hold.
            long _dataSizeLong = (long)sample_num * (_info.bit / 8) * _info.channel;
            if(_dataSizeLong <= 0 || _dataSizeLong > int.MaxValue)
            {
                return false;
            }
            int _dataSize = (int)_dataSizeLong;

            // バイナリで読み込み
            mFilePath = filepath;
            // The file is opened only after every size check has passed.
            FileStream _fs = new FileStream(mFilePath, FileMode.Open, FileAccess.Read);

            // sound格納用配列
            byte[] _datas = new byte[_dataSize];

            // Seek to the first requested frame: the data offset plus start_sample whole frames.
            _fs.Seek(_info.dataOffset + start_sample * (_info.bit / 8) * _info.channel, System.IO.SeekOrigin.Begin);
            // Read may return fewer bytes than requested. Any part of _datas it does not fill
            // stays zero.
            _fs.Read(_datas, 0, _dataSize);
            _fs.Close();
            _fs.Dispose();
			
            Utility.EndianType _endian = Utility.EndianType.LITTLE_ENDIAN;
			
            // WAVE stores samples little-endian and AIFF big-endian. Any other format string,
            // including NONE, ends the read here.
            if(_info.fileFormat == "WAVE")
            {
				_endian = Utility.EndianType.LITTLE_ENDIAN;
            }
            else if(_info.fileFormat == "AIFF")
            {
				_endian = Utility.EndianType.BIG_ENDIAN;
            }
            else
            {
                return false;
            }
			
            // The arrays are added before Setting. On a first load, ChangeDataSize inside Setting
            // does nothing because mIsSetting is still false.
            for(int i = 0 ; i < (int)_info.channel ; i++)
            {
                mData.Add(new double[sample_num]);
            }

            Setting(_datas, 0, sample_num, (int)_info.channel, (int)_info.sampleRate,
                    (int)_info.bit, _endian);
			
            // Gives 32767 for 16-bit, 8388607 for 24-bit and 127 for 8-bit.
            mMaxValue = (1<<(mBitDepth-1)) - 1;

            return true;
        }
        
        /// <summary>
        /// 音声データの設定を行う
        /// </summary>
        /// <param name="data">
        /// 音声データが格納されている配列
        /// </param>
        /// <param name="offset">
        /// 読み込み開始要素数
        /// </param>
        /// <param name="samples">
        /// 読み込みを行うサンプル数。1サンプル = 配列の1～4要素
        /// </param>
        /// <param name="channelNum">
        /// 読み込みを行うサンプルが格納されているベクトルの数
        /// </param>
        /// <param name="samplingRate">
        /// サンプリングレート。16bitの場合、44100など
        /// </param>
        /// <param name="bitDepth">
        /// 量子化精度。配列に格納されていない部分は0埋めされる
        /// </param>
        /// <param name="endian">
        /// エンディアン指定。リトルエンディアンはEndianType.LITTLE_ENDIAN、
        /// ビックエンディアンはEndianType.BIG_ENDIAN
        /// </param>
        public void Setting(byte[] data, int offset, int samples, int channelNum, int samplingRate, int bitDepth, Utility.EndianType endian)
        {
            mChannelNum = channelNum;
            mSamplingRate = samplingRate;
            mBitDepth = bitDepth;
            
            // ChangeDataSize reallocates the existing arrays only after data has been set once.
            // The loop below then adds arrays until there is one per channel.
            ChangeDataSize(samples);
            while (mData.Count < mChannelNum)
            {
                mData.Add(new double[samples]);
            }
			
            // L+Rで分けられたデータをデータ格納配列へ
            switch(mChannelNum)
            {
            // Only mono and stereo are decoded. With any other channel count the allocated arrays
            // keep their zero contents.
            case 1:
                Utility.ChangeSoundArrayType(data, offset, samples, mBitDepth, mData[0], endian);
                break;
            case 2:
                Utility.ChangeSoundArrayType(data, offset, samples, mBitDepth, mData[0], mData[1], endian);
                break;
            }
            
            // Set last. From here on the getters return the stored values instead of 0 or null.
            mIsSetting = true;
        }

        /// <summary>
        /// データのセットが行われているかを返す
        /// </summary>
        public bool IsSetting
        {
            get
            {
                return mIsSetting;
            }
        }

        /// <summary>
        /// ファイルのパス
        /// </summary>
        public string FilePath
        {
            get
            {
                return mFilePath;
            }
        }
        
        /// <summary>
        /// チャンネル数を返す
        /// </summary>
        public int ChannelNum
        {
            get
            {
                // Before any Setting call, this and the other guarded getters return 0, and the
                // indexer returns null.
                if (!mIsSetting)
                {
                    return 0;
                }
            
                return mChannelNum;
            }
        }
        
        /// <summary>
        /// サンプリングレートを返す
        /// </summary>
        public int SampleRate
        {
            get
            {
                if (!mIsSetting)
                {
                    return 0;
                }
            
                return mSamplingRate;
            }
        }

        /// <summary>
        /// サンプル数を返す
        /// </summary>
        public int Samples
        {
            get
            {
                if (!mIsSetting)
                {
                    return 0;
                }
            
                return mData[0].Length;
            }
        }
        
        /// <summary>
        /// チャンネル数分のデータ列を取得する
        /// </summary>
        /// <param name="channel">
        /// チャンネル数
        /// </param>
        public double[] this[int channel]
        {
            get
            {
                if (!mIsSetting)
                {
                    return null;
                }
                
                // Returns the stored array itself, not a copy, so writes by the caller change this
                // object's data. A channel outside the list makes the List indexer throw.
                return mData[channel];
            }
        }
        
        /// <summary>
        /// 音声データの深度を返す
        /// </summary>
        public int Bit
        {
            get
            {
                if (!mIsSetting)
                {
                    return 0;
                }
            
                return mBitDepth;
            }
        }
        
        /// <summary>
        /// 音声データの最大値を返す
        /// </summary>
        public int MaxData
        {
            get
            {
                // Unlike the other getters this has no mIsSetting check. It stays 0 until ReadFile
                // sets it.
                return mMaxValue;
            }
        }

        /// <summary>
        /// 音声データのサイズを変更する
        /// チャンネル数はそのままにデータ数だけを変更する
        /// </summary>
        /// <param name="samples">
        /// サンプル数
        /// </param>
        public void ChangeDataSize(int samples)
        {
            // Does nothing before data has been set.
            if (!mIsSetting)
            {
                return;
            }
            
            for(int i=0;i<mData.Count;i++)
            {
                // Every channel gets a new zero-filled array, so the existing samples are dropped,
                // not kept or resized.
                mData[i] = new double[samples];
            }
        }
    }
}
