/*
 * Plays audio through DirectSound. The constructor creates a device tied to a window and runs a
 * short play-and-stop on a throwaway buffer. Each WriteWaveData overload that takes double arrays
 * builds a PCM format and recreates a secondary buffer sized exactly to the data. It then converts
 * the samples to little-endian bytes with Utility and writes them at offset 0. Play and Stop act
 * on that buffer, GetCurrentPlayingPos reports the play cursor in frames, and methods that touch
 * the buffer return early until a setup has been done.
 */
using System;
using System.Windows.Forms;

// for DirectSound
using Microsoft.DirectX.DirectSound;

namespace LibSoundBasic
{
    /// <summary>
    /// 実際に音声を再生するためのクラス
    /// </summary>
    public class SoundPlayer
    {
        Device mDevice;
        BufferDescription mDesc;
        SecondaryBuffer mSecondaryBuf;
        WaveFormat mWaveFormat;

        bool mIsSetting;
        /// <summary>
        /// The last converted byte data. It is rebuilt on every double-array write.
        /// </summary>
        byte[] mWaveData;
        
        public SoundPlayer(Control owner)
        {
            mDevice = new Device();
            // Priority cooperative level on the owner control's window. This is done before any
            // buffer is created from the device.
            mDevice.SetCooperativeLevel(owner, CooperativeLevel.Priority);
            DummyPlay();
        }
        
        /// <summary>
        /// 再生用の設定を行う
        /// </summary>
        /// <param name="waveFormat">
        /// サンプリング周波数/量子化ビット数などの設定を行うための構造体
        /// </param>
        /// <param name="bufferSize">
        /// 1回に読み込むデータサイズ
        /// </param>
        void Setting(WaveFormat waveFormat, int bufferSize)
        {
            // 設定をしなおす場合は設定された情報をクリアする
            if (mSecondaryBuf != null)
            {
                // The old buffer is disposed first, so each setup discards its data and play
                // position.
                mSecondaryBuf.Dispose();
                mSecondaryBuf = null;
            }
            
            // 各種パラメータをセットする
            mWaveFormat = waveFormat;

            mDesc = new BufferDescription(mWaveFormat);
            // These flags allow frequency, pan and volume control, position notifications, and the
            // more accurate GetCurrentPosition2 play cursor.
            mDesc.Flags = BufferDescriptionFlags.ControlFrequency |
                          BufferDescriptionFlags.ControlPan |
                          BufferDescriptionFlags.ControlVolume |
                          BufferDescriptionFlags.ControlPositionNotify |
                          BufferDescriptionFlags.GetCurrentPosition2;
            mDesc.BufferBytes = bufferSize;
            // GlobalFocus keeps the buffer audible while another application has the input focus.
            mDesc.GlobalFocus = true;

            mSecondaryBuf = new SecondaryBuffer(mDesc, mDevice);

            mIsSetting = true;
        }
        
        /// <summary>
        /// 再生用の設定を行う
        /// </summary>
        /// <param name="channel">
        /// チャンネル数
        /// </param>
        /// <param name="bit">
        /// 量子化ビット数
        /// </param>
        /// <param name="samplingRate">
        /// サンプリング周波数
        /// </param>
        /// <param name="bufferSize">
        /// 1回に読み込むデータサイズ
        /// </param>
        void Setting(int channel, int bit, int samplingRate, int bufferSize)
        {
            WaveFormat _waveFormat = new WaveFormat();
            // Derived PCM fields: 44100 Hz stereo 16-bit gives 176400 bytes/s and a BlockAlign of
            // 4.
            _waveFormat.AverageBytesPerSecond =
                samplingRate * channel * bit / 8;
            _waveFormat.BitsPerSample = (short)bit;
            _waveFormat.BlockAlign = (short)(channel * bit / 8);
            _waveFormat.Channels = (short)channel;
            _waveFormat.FormatTag = WaveFormatTag.Pcm;
            _waveFormat.SamplesPerSecond = samplingRate;

            // 再生用の設定を行う
            Setting(_waveFormat, bufferSize);
        }

        // 再生用バッファに書き込む――WAVE用
        public void WriteWaveData(byte[] waveData)
        {
            // Setting is private and runs only through the double-array overloads, so a byte write
            // before one of them returns without doing anything.
            if (!mIsSetting)
            {
                return;
            }
            
            // Always writes starting at byte 0 of the current buffer.
            mSecondaryBuf.Write(0, waveData, LockFlag.None);
        }
        
        // 再生用バッファに書き込む――WAVE用
        public void WriteWaveData(byte[] waveData, uint offset, uint length)
        {
            byte[] tmp = new byte[length];
            // Copies length bytes starting at offset into a new array. Array.Copy throws if that
            // range runs past the end of waveData.
            Array.Copy(waveData, offset, tmp, 0, length);
            
            WriteWaveData(tmp);
        }

        // 再生用バッファに書き込む
        public void WriteWaveData(double[] data, double[] dataR, int channel, int bit, int sampleRate)
        {
            // Buffer size in bytes: 44100 samples, stereo, 16-bit gives 44100 * 2 * 2 = 176400.
            // The length of data sets the size for both channels.
            int bufferSize = data.Length * channel * bit / 8;
            Setting(channel, bit, sampleRate, bufferSize);

            mWaveData = new byte[bufferSize];
            switch (channel)
            {
                case 1:
                    // モノラル再生
                    Utility.ChangeSoundArrayType(data, bit, mWaveData, bit, Utility.EndianType.LITTLE_ENDIAN);
                    break;

                case 2:
                    // ステレオ再生
                    Utility.ChangeSoundArrayType(data, dataR, bit, mWaveData, bit, Utility.EndianType.LITTLE_ENDIAN);
                    break;

                // Other channel counts leave mWaveData all zeros, and those zeros are still
                // written.
                default:
                    break;
            }
            
            WriteWaveData(mWaveData);
        }
        
        // 再生用バッファに書き込む
        public void WriteWaveData(double[] data, double[] dataR, int offset, int samples, int channel, int bit, int sampleRate)
        {
            // Only samples frames starting at offset are converted, and the buffer holds exactly
            // that range.
            int bufferSize = samples * channel * bit / 8;
            Setting(channel, bit, sampleRate, bufferSize);

            mWaveData = new byte[bufferSize];
            switch (channel)
            {
                case 1 :  // モノラル再生
                    Utility.ChangeSoundArrayType(data, offset, samples, bit, mWaveData, bit, Utility.EndianType.LITTLE_ENDIAN);
                    break;
                
                case 2 :  // ステレオ再生
                    // The stereo case copies the requested range of both arrays before converting.
                    double[] _left = new double[samples];
                    double[] _right = new double[samples];
                    // Array.Copy throws if offset + samples runs past the end of either array.
                    Array.Copy(data, offset, _left, 0, samples);
                    Array.Copy(dataR, offset, _right, 0, samples);
                    Utility.ChangeSoundArrayType(_left, _right, bit, mWaveData, bit, Utility.EndianType.LITTLE_ENDIAN);
                    break;
            }

            WriteWaveData(mWaveData);
        }

        /// <summary>
        /// 再生を開始する
        /// </summary>
        public void Play()
        {
            // Play rewinds to 0 first, so every Play starts from the beginning.
            if (!mIsSetting)
            {
                return;
            }
            
            // バッファの先頭に再生カーソルを移動
            mSecondaryBuf.SetCurrentPosition(0);
            
            // 再生開始
            mSecondaryBuf.Play(0, BufferPlayFlags.Default);
        }

        /// <summary>
        /// 再生を停止する
        /// </summary>
        public void Stop()
        {
            if (!mIsSetting)
            {
                return;
            }

            mSecondaryBuf.Stop();
            // Rewinding after the stop means a later Play starts from the beginning as well.
            mSecondaryBuf.SetCurrentPosition(0);
        }
        
        /// <summary>
        /// 現在どの位置を再生しているか取得する
        /// </summary>
        public int GetCurrentPlayingPos()
        {
            if (!mIsSetting)
            {
                return 0;
            }

            // ・再生カーソルと読み込みカーソルの2つが存在する
            // ・読み込みカーソルから再生カーソルの間は、ロックをかけるのでデータを書き込むことができない。
            int currentRead, currentPlay;
            // GetCurrentPosition gives byte offsets, and dividing the play cursor by BlockAlign
            // turns it into frames. For example, byte 4000 with 4-byte stereo 16-bit frames is
            // frame 1000.
            mSecondaryBuf.GetCurrentPosition(out currentPlay, out currentRead);

            // 再生カーソルで取得することで、正確な再生位置を取得する
            return (currentPlay / mWaveFormat.BlockAlign);
        }

        /// <summary>
        /// 再生用の設定を行ったかどうかを返す
        /// </summary>
        public bool IsSetting()
        {
            return mIsSetting;
        }

        // ダミー再生
        private void DummyPlay()
        {
            //バッファの状態
            BufferDescription bufferdesc;

            //WAVフォーマットを指定します
            bufferdesc = new BufferDescription(
                new WaveFormat
                {
                    FormatTag = WaveFormatTag.Pcm,
                    Channels = 1,
                    BlockAlign = 2,
                    AverageBytesPerSecond = 88200,
                    SamplesPerSecond = 44100,
                    BitsPerSample = 16
                });

            // Half of one second's 88200 bytes, which is 44100 bytes or 0.5 s of mono 16-bit audio
            // at 44100 Hz.
            bufferdesc.BufferBytes = 88200 / 2;
            
            SecondaryBuffer _buffer = null;
            _buffer = new SecondaryBuffer (bufferdesc, mDevice);

            // 再生開始
            _buffer.Play(0, BufferPlayFlags.Default);
            // Stopped right after Play. The buffer lives only in a local and is not kept after the
            // method returns.
            _buffer.Stop();
        }
    }
}
