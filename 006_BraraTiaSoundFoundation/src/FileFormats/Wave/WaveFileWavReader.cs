/*
 * Reads WAV files. OpenWav checks the RIFF/WAVE header, then walks the little-endian chunks. The
 * fmt and smpl chunks go into the WaveFileWav; for the data chunk only its byte range is recorded.
 * From that range and the format it derives the sample and frame counts, and leaves the stream at
 * the first sample byte. Read then returns all remaining sample bytes at once. OpenWav must come
 * before Read or Close.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.IO;
using System.Text;

namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    /// <summary>
    /// WAVE 波形ファイルを読み込むクラスです。
    /// </summary>
    public class WaveFileWavReader : WaveFileReader
    {
        #region メンバ

        private FileStream m_FileStream = null;
        private BinaryReader m_Reader = null;
        private Int64 m_SoundDataEndPosition;
        private Int64 m_SoundDataStartPosition;
        private Int64 m_NowFrame;
        /// <summary>
        /// Total samples across all channels; the per-channel frame count goes to the WaveFileWav
        /// instead.
        /// </summary>
        private Int64 m_FileFrameCount;
        private Int32 m_BytePerSample;

        #endregion        

        /// <summary>
        /// WAVE ファイルを開きます。
        /// </summary>
        /// <param name="filePath">開くファイルのパス。</param>
        /// <returns>開いたWAVE ファイルを保持するWaveファイルのインスタンス。</returns>
        public override WaveFile Open(string filePath)
        {
            return OpenWav(filePath);
        }

        /// <summary>
        /// WAVE ファイルを開きます。
        /// </summary>
        /// <param name="filePath">開くファイルのパス。</param>
        /// <returns>開いたWAVE ファイルを保持するWaveWavファイルのインスタンス。</returns>
        public WaveFileWav OpenWav(string filePath)
        {
            WaveFileWav waveFile = new WaveFileWav();

            this.m_FileStream = File.OpenRead(filePath);
            this.m_Reader = BraraTia.SoundFoundation.Core.IO.LittleEndianBinaryReader.Create(this.m_FileStream, new ASCIIEncoding());

            String aRiffSigunature = new String(this.m_Reader.ReadChars(4));

            if (aRiffSigunature != "RIFF")
            {
                throw new WaveFileReaderException("Invalid format");
            }

            // The RIFF size is read and discarded; chunk parsing runs until the end of the stream.
            this.m_Reader.ReadInt32();

            String aSigunature = new String(this.m_Reader.ReadChars(4));

            if (aSigunature != "WAVE")
            {
                throw new WaveFileReaderException("Invalid format");
            }

            while (this.m_FileStream.Position < this.m_FileStream.Length)
            {
                String id = new String(this.m_Reader.ReadChars(4));
                UInt32 chunkSize = this.m_Reader.ReadUInt32();
                Int64 endPosition = this.m_FileStream.Position + chunkSize;
                // Aligns to an even offset, as for RIFF chunks. For example, a chunk ending at 37
                // gives 38 as the next start.
                Int64 nextPosition = ((endPosition + 1) & ~1); // 偶数バイトアラインであるかチェックし違えば+1する

                switch (id)
                {
                    case "fmt ":
                        // A fmt chunk longer than the 16 bytes Read consumes is still handled,
                        // because the position is reset to the chunk end below.
                        waveFile.FormatChunk.Read(this.m_Reader);
                        break;
                    case "data":
                        // Only the range of the sample bytes is recorded here; they are read later
                        // by Read.
                        this.m_SoundDataStartPosition = this.m_FileStream.Position;
                        this.m_SoundDataEndPosition = endPosition;
                        break;
                    case "smpl":
                        waveFile.SamplerChunk.Read(this.m_Reader);
                        break;
                }
                // Setting the position after every chunk skips unknown chunks and any unread
                // bytes.
                this.m_FileStream.Position = nextPosition;
            }

            // Uses the format chunk's defaults (16-bit mono) when the file has no fmt chunk. For
            // example, 400000 data bytes at 16 bits in stereo give 200000 samples and a FrameCount
            // of 100000. A channel count of 0 throws DivideByZeroException, and with no data chunk
            // both positions stay 0, so the frame count is 0.
            this.m_BytePerSample = (waveFile.SampleBit + 7) / 8;
            this.m_FileFrameCount = (m_SoundDataEndPosition - m_SoundDataStartPosition) / m_BytePerSample;
            waveFile.FrameCount = m_FileFrameCount / waveFile.ChannelCount;
            this.m_NowFrame = 0;
            this.m_FileStream.Position = this.m_SoundDataStartPosition;
            
            return waveFile;
        }

        /// <summary>
        /// WAVE ファイルを閉じます。
        /// </summary>    
        public override void Close()
        {
            this.m_FileStream.Close();
        }

        /// <summary>
        /// データの読み込みます。
        /// </summary>    
        public override byte[] Read()
        {
            // The remaining count is in samples, so all sample bytes that remain are read at once.
            // A second call returns an empty array.
            Int64 restFrame = m_FileFrameCount - m_NowFrame;
            Int64 size = restFrame * this.m_BytePerSample;

            // Convert.ToInt32 throws OverflowException when the remaining data exceeds
            // int.MaxValue bytes.
            byte[] buffer = this.m_Reader.ReadBytes(Convert.ToInt32(size));
            
            this.m_NowFrame += restFrame;

            return buffer;
        }

        /// <summary>
        /// The null check allows disposal when OpenWav was never called.
        /// </summary>
        protected override void DisposeInternal()
        {
            // close
            if (this.m_FileStream != null)
            {
                this.m_FileStream.Close();
            }
        }
    }
}
