/*
 * Reads AIFF files. OpenAiff checks the FORM/AIFF header, then walks the big-endian chunks. COMM,
 * INST, MARK and SSND are handed to the matching WaveFileAiff chunk objects, and any other chunk
 * is skipped. It keeps the sample format and the start of the sample bytes in fields, and leaves
 * the stream at that start. Read then returns every remaining sample byte in one call. OpenAiff
 * must come before Read or Close, and Close or DisposeInternal releases the stream.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.IO;
using System.Text;

namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    /// <summary>
    /// AIFF波形ファイルを読み込むクラスです。
    /// </summary>
    public class WaveFileAiffReader : WaveFileReader
    {
        private FileStream m_FileStream = null;
        private BinaryReader m_Reader = null;
        private Int64 m_SoundDataEndPosition;
        private Int64 m_SoundDataStartPosition;
        /// <summary>
        /// Counts samples already returned, across all channels, not frames per channel.
        /// </summary>
        private Int64 m_NowFrame;
        private UInt32 m_FileFrameCount;
        private Int16 m_FileChannelCount;
        private Int16 m_FileSampleBit;

        /// <summary>
        /// WAVE ファイルを開きます。
        /// </summary>
        /// <param name="filePath">開くファイルのパス。</param>
        /// <returns>開いたWAVE ファイルを保持するWaveファイルのインスタンス。</returns>
        public override WaveFile Open(string filePath)
        {
            return OpenAiff(filePath);
        }

        /// <summary>
        /// AIFF ファイルを開きます。
        /// </summary>
        /// <param name="filePath">開くファイルのパス。</param>
        /// <returns>開いたAIFF ファイルを保持するWaveAiffファイルのインスタンス。</returns>
        public WaveFileAiff OpenAiff(string filePath)
        {
            WaveFileAiff waveFile = new WaveFileAiff();
            this.m_FileStream = File.OpenRead(filePath);
            this.m_Reader = BraraTia.SoundFoundation.Core.IO.BigEndianBinaryReader.Create(this.m_FileStream, new ASCIIEncoding());
            string id = new string(this.m_Reader.ReadChars(4));
            if (id != "FORM")
            {
                // The file does not start with the FORM tag, so it is rejected before any chunk is
                // parsed.
                throw new WaveFileReaderException("Invalid format");
            }
            // The FORM size is read and discarded; the chunk loop runs until the end of the stream
            // instead.
            this.m_Reader.ReadInt32();
            string formatType = new string(this.m_Reader.ReadChars(4));
            if (formatType != "AIFF")
            {
                throw new WaveFileReaderException("Invalid format");
            }

            while (this.m_FileStream.Position < this.m_FileStream.Length)
            {
                string chunckId = new string(this.m_Reader.ReadChars(4));
                UInt32 chunkSize = this.m_Reader.ReadUInt32();
                Int64 endPosition = this.m_FileStream.Position + chunkSize;
                // Chunks start on even offsets. For example, a chunk ending at 37 gives 38 as the
                // next start, while one ending at 38 stays at 38.
                Int64 nextPosition = ((endPosition + 1) & ~1); // 偶数バイトアラインであるかチェックし違えば+1する
                switch (chunckId)
                {
                    case "COMM":    // Common Chunk
                        {
                            WaveFileAiff.AiffCommonChunk chunk = waveFile.CommonChunk;
                            // The common chunk holds the frame count, channel count and bits per
                            // sample, which Read needs later.
                            chunk.Read(this.m_Reader);
                            this.m_FileFrameCount = chunk.NumSampleFrames;
                            this.m_FileChannelCount = chunk.NumChannels;
                            this.m_FileSampleBit = chunk.SampleSize;
                        }
                        break;
                    case "INST":    // Instrumental Chunk
                        {
                            waveFile.InstChunk.Read(this.m_Reader);
                        }
                        break;
                    case "MARK":    // Marker Chunk
                        {
                            waveFile.MarkerChunk.Read(this.m_Reader);
                        }
                        break;
                    case "SSND":    // Sound Data Chunk
                        waveFile.SoundDataChunk.Read(this.m_Reader);
                        // Whatever SoundDataChunk.Read consumed is treated as coming before the
                        // samples, so the sample bytes start at the current position.
                        this.m_SoundDataStartPosition = this.m_FileStream.Position;
                        this.m_SoundDataEndPosition = endPosition;
                        break;
                }
                // The stream always jumps to the aligned chunk end. This skips unknown chunks, and
                // also skips any bytes a chunk reader left unread.
                this.m_FileStream.Position = nextPosition;
            }

            this.m_NowFrame = 0;
            // The stream is rewound from the end of the file to the first sample byte, so Read
            // starts there.
            this.m_FileStream.Position = this.m_SoundDataStartPosition;
            return waveFile;
        }

        /// <summary>
        /// WAVE ファイルを閉じます。
        /// </summary>    
        public override void Close()
        {
            // Only works after OpenAiff; before it, m_FileStream is null and this throws
            // NullReferenceException.
            this.m_FileStream.Close();
        }

        /// <summary>
        /// データの読み込みます。
        /// </summary>    
        public override byte[] Read()
        {
            // The remaining count is in samples, frames times channels. For example, 1000 frames
            // in stereo at 16 bits gives 2000 samples, 2 bytes each, so 4000 bytes. A second call
            // finds nothing left and returns an empty array.
            Int64 restFrame = this.m_FileFrameCount * this.m_FileChannelCount - this.m_NowFrame;
            int bytePerSample = (this.m_FileSampleBit + 7) / 8; // 1Channel当たりのバイト数
            Int64 size = restFrame * bytePerSample;

            // Convert.ToInt32 throws OverflowException when the remaining data exceeds
            // int.MaxValue bytes.
            byte[] buffer = this.m_Reader.ReadBytes(Convert.ToInt32(size));

            this.m_NowFrame += restFrame;

            return buffer;
        }

        /// <summary>
        /// The null check allows disposal when OpenAiff was never called.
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
