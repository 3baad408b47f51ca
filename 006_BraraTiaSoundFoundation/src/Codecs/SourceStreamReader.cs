/*
 * Source filter with no inputs that reads the Source stream in fixed-size chunks, sends each as a
 * packet, then sends an end-of-stream packet. Setting Source or SourceFormat rebuilds the single
 * output from the stream's byte length and the frame count derived from SourceFormat. Run needs
 * both to be set first. IsEndOfStream stays false while Run reads and turns true just before the
 * end packet is sent.
 */
using System;
using System.IO;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    internal class SourceStreamReader : Filter
    {
        Stream source;
        WaveFormat sourceFormat;
        bool isFinished;
        int samplesPerPacket;

        public SourceStreamReader()
            : base(new InputConnectionPoint[0])
        {
            SamplesPerPacket = 0;
        }

        public override bool IsEndOfStream
        {
            get { return isFinished; }
        }

        public Stream Source
        {
            get { return source; }

            set
            {
                if (source == value) return;
                source = value;
                UpdateOutputs();
            }
        }

        public WaveFormat SourceFormat
        {
            get { return sourceFormat; }

            set
            {
                if (SourceFormat.Equals(value)) return;
                sourceFormat = value;
                UpdateOutputs();
            }
        }

        public int SamplesPerPacket
        {
            get { return samplesPerPacket; }
            set { samplesPerPacket = value; }
        }

        public void Run()
        {
            int sampleValueLength = CalculateSampleValueLength();

            isFinished = false;

            while (true)
            {
                var outputSamples = new byte[sampleValueLength];
                // A zero-byte read ends the loop, which happens at once when the chunk size is 0.
                var readLength = Source.Read(outputSamples, 0, sampleValueLength);

                if (readLength == 0)
                {
                    break;
                }

                var packet = outputSamples;
                // A short read is copied into an array of exactly that size, so packet lengths
                // match the bytes actually read.
                if (readLength < sampleValueLength)
                {
                    packet = new byte[readLength];
                    Array.Copy(outputSamples, packet, readLength);
                }

                SendToAll(Packet.Create(packet));
            }

            isFinished = true;
            SendToAll(Packet.CreateEndOfStreamPacket());
        }

        private int CalculateSampleValueLength()
        {
            if (SamplesPerPacket > 0)
            {
                // SamplesPerPacket counts single sample values, not frames: 1024 with SampleLength
                // 2 gives 2048 bytes. The default of 4000 frames with FrameLength 4 gives 16000
                // bytes.
                return SamplesPerPacket * SourceFormat.SampleLength;
            }
            else
            {
                // デフォルト
                return SourceFormat.FrameLength * 4000;
            }
        }

        private int CalculateFileLoength()
        {
            if (Source != null)
            {
                return (int)Source.Length;
            }
            else
            {
                return 0;
            }
        }

        private int CalculateFrameCount()
        {
            if (Source == null)
            {
                return 0;
            }

            var sf = SourceFormat;
            // A zero FrameLength yields 0 frames rather than dividing by zero.
            if (sf.FrameLength == 0)
            {
                return 0;
            }

            var format = SourceFormat;
            Ensure.Operation.True(format.FrameLength > 0);

            return (int)Source.Length / format.FrameLength;
        }

        private void UpdateOutputs()
        {
            SetOutputs(new[]
            {
                new OutputConnectionPoint(new WaveStreamInformation(
                    CalculateFileLoength(),
                    CalculateFrameCount(),
                    SourceFormat)),
            });
        }
    }
}
