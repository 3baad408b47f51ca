/*
 * Moves a stream's loop start forward to a multiple of AlignmentFrameCount and continues the loop
 * past its old end by repeating the loop's own opening bytes. CreateOutputs computes the new loop
 * points and the output length up front, and sizes a buffer for the bytes to repeat. Process
 * forwards input up to the input loop end, drops input after it and captures the loop's opening
 * bytes; once the loop end is reached, it emits those bytes until the declared length is met.
 * Streams without a loop pass through unchanged.
 */
using System;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    internal class LoopedSampleAligner : Filter
    {
        private byte[] tempBuffer = new byte[0];
        private int outputLoopStartFrame;
        private int outputLoopEndFrame;
        private int copyBytes;

        public LoopedSampleAligner()
            : base(new InputConnectionPoint())
        {
            AlignmentFrameCount = 0;
            IsExpandLoop = false;
        }

        public int AlignmentFrameCount { get; set; }

        public bool IsExpandLoop { get; set; }


        public int OutputLoopStartFrame
        {
            get { return outputLoopStartFrame; }
        }

        public int OutputLoopEndFrame
        {
            get { return outputLoopEndFrame; }
        }

        private InputConnectionPoint Input
        {
            get { return Inputs[0]; }
        }

        private WaveStreamInformation InputStreamInformation
        {
            get { return Inputs[0].StreamInformation; }
        }

        private WaveStreamInformation OutputStreamInformation
        {
            get { return Outputs[0].StreamInformation; }
        }

        private WaveFormat InputFormat
        {
            get { return Inputs[0].StreamInformation.Format; }
        }

        private WaveFormat OutputFormat
        {
            get { return Outputs[0].StreamInformation.Format; }
        }

        private int InputLoopStart
        {
            get
            {
                return
                    InputFormat.LoopStartFrame * InputFormat.FrameLength;
            }
        }

        private int InputLoopEnd
        {
            get
            {
                return
                    InputFormat.LoopEndFrame * InputFormat.FrameLength;
            }
        }

        protected override OutputConnectionPoint[] CreateOutputs()
        {
            // Also sets outputLoopStartFrame and outputLoopEndFrame, so it must run before
            // CreateOutputWaveFormat below.
            var outputLength = CalculateOutputLength();

            if (InputFormat.HasLoop)
            {
                var outputStreamLength =
                    outputLength;
                // Bytes of output past the input loop end that must be filled from the loop start.
                // With FrameLength 2, loop 1000..3000 and alignment 896, this is 7840 - 6000 =
                // 1840.
                var inputToOutputOffset =
                    outputStreamLength - InputFormat.LoopEndFrame * InputFormat.FrameLength;
                var copyBytes =
                    InputFormat.LoopEndFrame * InputFormat.FrameLength -
                    InputFormat.LoopStartFrame * InputFormat.FrameLength;
                // Keeps only as much of the loop start as the gap needs, and at most one loop
                // length: a 4000-byte loop with 1840 bytes to fill keeps 1840. If this is not
                // positive, tempBuffer stays empty and nothing is appended.
                var beginCopyBytes = Math.Min(
                    inputToOutputOffset,
                    copyBytes);

                if (beginCopyBytes > 0)
                {
                    tempBuffer = new byte[beginCopyBytes];
                }
            }

            var outputs = new OutputConnectionPoint[1];
            outputs[0] = new OutputConnectionPoint(
                new WaveStreamInformation(
                    outputLength,
                    outputLength / InputFormat.FrameLength,
                    CreateOutputWaveFormat()));
            return outputs;
        }

        protected override void Process(InputConnectionPoint input, Packet packet)
        {
            if (!InputFormat.HasLoop)
            {
                SendToAll(packet);
                return;
            }

            // ReceivedLength already counts this packet, so subtracting its length gives the byte
            // position where the packet begins.
            var offset = Input.ReceivedLength - packet.Samples.Length;
            if (offset >= InputLoopEnd)
            {
                return;
            }

            if (Input.ReceivedLength <= InputLoopStart)
            {
                SendToAll(packet);
                return;
            }

            // A packet reaching into the loop is split: its part inside the loop goes to
            // tempBuffer, and everything up to the loop end is forwarded.
            var beginPacket = CopyLoopStart(packet.Samples, offset);
            WriteTemp(beginPacket);

            var endPacket = CopyLoopEnd(packet.Samples, offset);
            SendToAll(Packet.Create(endPacket));

            offset += endPacket.Length;

            // Once this packet reaches the loop end, offset must equal it, and the rest of the
            // output up to the declared length is filled from tempBuffer.
            if (InputLoopEnd <= Input.ReceivedLength)
            {
                Ensure.Operation.True(InputLoopEnd == offset);

                WriteTemp(OutputStreamInformation.Length - offset);
            }
        }

        private byte[] CopyLoopEnd(byte[] samples, int offset)
        {
            var size = Math.Min(InputLoopEnd - offset, samples.Length);
            Ensure.Operation.True(size > 0);
            var result = new byte[size];
            Array.Copy(samples, 0, result, 0, size);
            return result;
        }

        /// <summary>
        /// Takes the packet's bytes between the loop start and loop end, clamped to the packet. A
        /// 1000-byte packet at offset 1500, with loop bytes 2000..6000, yields its bytes 500..1000.
        /// </summary>
        private byte[] CopyLoopStart(byte[] samples, int offset)
        {
            var position = Math.Max(InputLoopStart - offset, 0);
            var size = Math.Min(InputLoopEnd - offset, samples.Length);
            Ensure.Operation.True(position < size);
            var result = new byte[size - position];
            Array.Copy(samples, position, result, 0, result.Length);
            return result;
        }

        private void WriteTemp(byte[] source)
        {
            var length = Math.Min(tempBuffer.Length - copyBytes, source.Length);
            if (length == 0)
            {
                return;
            }

            Array.Copy(source, 0, tempBuffer, copyBytes, length);
            copyBytes += length;
        }

        private void WriteTemp(int packetHeadOffset)
        {
            if (copyBytes == 0)
            {
                return;
            }

            // Each pass resends the buffer from its start, so a loop shorter than the gap repeats:
            // 1000 captured bytes and 1840 to fill give packets of 1000 and 840.
            for (var sendBytes = packetHeadOffset; sendBytes > 0; )
            {
                var size = Math.Min(copyBytes, sendBytes);
                var packetData = new byte[size];
                Array.Copy(tempBuffer, 0, packetData, 0, size);
                SendToAll(Packet.Create(packetData));
                sendBytes -= size;
            }
        }

        private int CalculateOutputLength()
        {
            if (!InputFormat.HasLoop)
            {
                return InputStreamInformation.Length;
            }

            Ensure.Operation.True(AlignmentFrameCount > 0);
            // The number of frames that moves the loop start to the next multiple. A start of 1000
            // with alignment 896 gives 896 - 104 = 792, so the new start is 1792.
            var shiftFrameCount =
              AlignmentFrameCount - InputFormat.LoopStartFrame % AlignmentFrameCount;

            if (shiftFrameCount == AlignmentFrameCount)
            {
                shiftFrameCount = 0;
            }

            // A loop starting at frame 0 is moved to AlignmentFrameCount, so the output loop never
            // starts at the first frame.
            if (InputFormat.LoopStartFrame + shiftFrameCount == 0)
            {
                shiftFrameCount = AlignmentFrameCount;
            }

            const int WreckaFrameCount = 128;
            var overlapFrameCount = 0;
            if (IsExpandLoop)
            {
                // Adds as many whole loop lengths as fit in twice the alignment. A 2000-frame loop
                // gives 0 copies with alignment 896 and 14 with alignment 14336. An empty loop
                // throws DivideByZeroException.
                var loopFrameCount =
                    InputFormat.LoopEndFrame - InputFormat.LoopStartFrame;
                var loopCount = (AlignmentFrameCount * 2) / loopFrameCount;
                overlapFrameCount =
                    loopFrameCount * loopCount;
            }

            outputLoopStartFrame = InputFormat.LoopStartFrame + shiftFrameCount;
            outputLoopEndFrame = InputFormat.LoopEndFrame + shiftFrameCount + overlapFrameCount;
            // Keeps 128 frames past the new loop end; in the example above the length is (3792 +
            // 128) * 2 = 7840 bytes.
            return (outputLoopEndFrame + WreckaFrameCount) * InputFormat.FrameLength;
        }

        private WaveFormat CreateOutputWaveFormat()
        {
            return new WaveFormat(InputFormat)
            {
                LoopStartFrame = OutputLoopStartFrame,
                LoopEndFrame = OutputLoopEndFrame
            };
        }
    }
}
