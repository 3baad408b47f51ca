/*
 * Writes PCM samples held as doubles to a RIFF WAVE file. The public mono and stereo overloads
 * wrap their arrays in a list and pass it to the private writer. The writer lays down the RIFF,
 * fmt and data headers, then the samples frame by frame, then an optional smpl chunk with one
 * loop. Each sample value is cast straight to an integer type, so values must already be scaled to
 * the target bit depth. CreateArg supplies the offset, count, rate, bit depth and loop points.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LibSoundBasic
{
    // 音声ファイルを保存するクラス
    public class SaveSoundFile
    {
        // 保存用のパラメータ
        public class CreateArg
        {
            /// <summary>
            /// offset is the first array index written. A sample value of -1 means write everything
            /// from offset to the end of the first array.
            /// </summary>
            public int offset = 0;
            public int sample = -1;
            public int channel = 2;
            public int bits = 16;
            public int sampleRate = 44100;
            
            /// <summary>
            /// When isLoop is set, loopStart and loopEnd go unchanged into the single loop entry of
            /// the smpl chunk.
            /// </summary>
            public bool isLoop = false;
            public uint loopStart = 0;
            public uint loopEnd = 0;
        }

        // モノラルで出力
        public static bool CreateWaveFile(string filepath, double[] soundData, CreateArg arg)
        {
            List<double[]> _data = new List<double[]>();
            _data.Add(soundData);

            return CreateWaveFile(filepath, _data , arg);
        }
        
        // ステレオで出力
        public static bool CreateWaveFile(string filepath, double[] soundDataL, double[] soundDataR, CreateArg arg)
        {
            List<double[]> _data = new List<double[]>();
            _data.Add(soundDataL);
            _data.Add(soundDataR);
            
            return CreateWaveFile(filepath, _data, arg);
        }
        
        // ファイルの出力
        private static bool CreateWaveFile(string filepath, List<double[]> soundData, CreateArg arg)
        {
            int _offset = arg.offset;
            int _sample = arg.sample;
            int _channel = arg.channel;
            int _bits = arg.bits;
            int _sampleRate = arg.sampleRate;
            
            int _isLoop = 0;

            // ループは入っていれば1、入っていなければ0
            if(arg.isLoop == true)
            {
                _isLoop = 1;
            }

            uint _loopStart = arg.loopStart;
            uint _loopEnd = arg.loopEnd;

            // Both checks run before the FileStream is opened, so a null or empty list returns
            // false without creating or truncating any file.
            if (soundData == null)
            {
                return false;
            }
            
            if (soundData.Count == 0)
            {
                return false;
            }

            // The header's channel count follows the number of arrays actually written.
            _channel = soundData.Count;
            
            // FileMode.Create replaces any existing file at filepath.
            FileStream _fs = new FileStream(filepath, FileMode.Create, FileAccess.Write);
			
            /* サンプル数のチェック */
            if (_sample < 0)
			{
				// 配列内のデータ数とオフセットの差分を取った値が実際のデータ数になる
				_sample = soundData[0].Length-_offset;
            }
            
            // SMPLチャンクのサイズ
            int _smplChunkSize = 60;

            // ファイルサイズ(データサイズ+44byte)を計算する
            int _fileSize = (44 + _sample * _channel * _bits / 8);
            
            // ループ情報がある場合は_smplChunkSize＋8byteを加える
            if(_isLoop > 0)
            {
                // With a loop, add the 60-byte smpl body plus its 8-byte header. Example: 1000
                // stereo 16-bit frames give 44 + 4000 = 4044 bytes, or 4112 with a loop.
                _fileSize += (_smplChunkSize + 8);
            }

            /* ヘッダー部分の書き込み */
            // RIFF Chunk
            _fs.Write(Encoding.UTF8.GetBytes("RIFF"), 0, 4);
            // The RIFF size field excludes the "RIFF" ID and this size field itself, hence the -8.
            _fs.Write(BitConverter.GetBytes(_fileSize - 8), 0, 4);
            _fs.Write(Encoding.UTF8.GetBytes("WAVE"), 0, 4);

            // Format Chunk
            _fs.Write(Encoding.UTF8.GetBytes("fmt "), 0, 4);
            // The fmt body is 16 bytes, and format tag 1 marks uncompressed PCM.
            _fs.Write(BitConverter.GetBytes(16), 0, 4);
            _fs.Write(BitConverter.GetBytes(1), 0, 2);
            _fs.Write(BitConverter.GetBytes(_channel), 0, 2);
            _fs.Write(BitConverter.GetBytes(_sampleRate), 0, 4);
            // Byte rate and block align: 44100 Hz stereo 16-bit gives 176400 bytes/s and 4 bytes
            // per frame.
            _fs.Write(BitConverter.GetBytes(_sampleRate * _channel * _bits / 8), 0, 4);
            _fs.Write(BitConverter.GetBytes(_channel * _bits / 8), 0, 2);
            _fs.Write(BitConverter.GetBytes(_bits), 0, 2);

            // Data Chunk
            _fs.Write(Encoding.UTF8.GetBytes("data"), 0, 4);
            // Data size in bytes, the same product that went into _fileSize.
            _fs.Write(BitConverter.GetBytes(_sample * _channel * _bits / 8), 0, 4);
    
            /* データ部分の書き込み */
            int bitPerByte = _bits / 8;
            // Each branch writes one frame at a time, one sample per channel in list order. This
            // produces the interleaved layout WAVE uses.
            if (_bits == 8)
	        {
    	        for(int sm = 0 ; sm < _sample ; sm++)
        	    {
                    for(int ch = 0 ; ch < soundData.Count ; ch++)
                	{
			    	    // 8-bit WAVE samples are unsigned, so 128 is added and -128..127 becomes
			    	    // 0..255. Only the lowest byte of the int is written.
			    	    _fs.Write(BitConverter.GetBytes((int)soundData[ch][_offset + sm] + 128), 0, bitPerByte);
                    }
		        }	
			}
		 	else if (_bits == 16)
		        {
    	    	for(int sm = 0 ; sm < _sample ; sm++)
        		{
                    for(int ch = 0 ; ch < soundData.Count ; ch++)
                    {
				        // Only the 2 bytes of the short are written for each sample.
				        _fs.Write(BitConverter.GetBytes((short)soundData[ch][_offset + sm]), 0, bitPerByte);
                    }
    			}
		    }
		    else if (_bits == 24)
		    {
                for(int sm = 0 ; sm < _sample ; sm++)
                {
                    for(int ch = 0 ; ch < soundData.Count ; ch++)
                    {
		            	// 24-bit takes the first three bytes of the 4-byte int. BitConverter uses
		            	// the machine's byte order, so on a little-endian machine these are the
		            	// low-order bytes.
		            	_fs.Write(BitConverter.GetBytes((int)soundData[ch][_offset + sm]), 0, bitPerByte);
                    }
		        }
			}
		    else if (_bits == 32)
		    {
		        for(int sm = 0 ; sm < _sample ; sm++)
				{
                    for(int ch = 0 ; ch < soundData.Count ; ch++)
                    {
			    	    _fs.Write(BitConverter.GetBytes((int)soundData[ch][_offset + sm]), 0, bitPerByte);
                    }
				}
			}
			
            /* ループ情報を書き込む */
            if(_isLoop > 0)
            {
                // The smpl body is nine 4-byte header fields (36 bytes) plus one 24-byte loop
                // record, which makes the 60 declared in _smplChunkSize.
                _fs.Write(Encoding.UTF8.GetBytes("smpl"), 0, 4);
                _fs.Write(BitConverter.GetBytes(_smplChunkSize), 0, 4);
                _fs.Write(BitConverter.GetBytes(0), 0, 4);// manufacturer
                _fs.Write(BitConverter.GetBytes(0), 0, 4);// product
                _fs.Write(BitConverter.GetBytes(0), 0, 4);// sampleperiod
                _fs.Write(BitConverter.GetBytes(_smplChunkSize), 0, 4);// midiunitynote
                _fs.Write(BitConverter.GetBytes(0), 0, 4);// midipitchfraction
                _fs.Write(BitConverter.GetBytes(0), 0, 4);// smpteformat
                _fs.Write(BitConverter.GetBytes(0), 0, 4);// smpteoffset
                // Exactly one loop record follows the header fields.
                _fs.Write(BitConverter.GetBytes(1), 0, 4);// numsampleloops
                _fs.Write(BitConverter.GetBytes(0), 0, 4);// samplerdata
                
                _fs.Write(BitConverter.GetBytes(0), 0, 4);// cuepointid
                _fs.Write(BitConverter.GetBytes(0), 0, 4);// type
                _fs.Write(BitConverter.GetBytes(_loopStart), 0, 4);// start
                _fs.Write(BitConverter.GetBytes(_loopEnd), 0, 4);// end
                _fs.Write(BitConverter.GetBytes(0), 0, 4);// fraction
                _fs.Write(BitConverter.GetBytes(0), 0, 4);// playcount
            }

            // Close flushes the buffered writes to the file.
            _fs.Close();
			
            return true;
        }
    }
}
