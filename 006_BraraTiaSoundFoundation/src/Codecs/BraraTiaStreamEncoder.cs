/*
 * Encodes one or more wave streams into a single codec output. Run checks that the array is
 * non-empty, gives every stream the loop settings of the first, works out a common frame count,
 * and passes both to the subclass's InitializeFilters. It then runs each returned reader in order
 * and asks the subclass for the result through CreateOutput, so the readers must have filled the
 * subclass's state before CreateOutput is called.
 */
using System;
using System.Linq;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Codecs
{
    internal abstract class BraraTiaStreamEncoder : BraraTiaWaveEncoder
    {
        public BraraTiaStreamEncoder()
        {
            BlockLength = 8192; // 8K
        }

        public int BlockLength { get; set; }

        public override CodecOutput[] Run(WaveStream[] waveStreams)
        {
            Ensure.Argument.NotNull(waveStreams);
            Ensure.Argument.True(waveStreams.Length > 0);

            var filters = InitializeFilters(NormalizeWaveStreams(waveStreams), GetNormalizeFramesCount(waveStreams));

            foreach (var filter in filters)
            {
                filter.Run();
            }

            // The result array always holds exactly one output, whatever the number of input
            // streams.
            return new CodecOutput[] { CreateOutput() };
        }

        protected abstract SourceStreamReader[] InitializeFilters(WaveStream[] waveStreams, int normalizeOutputLength);

        protected abstract CodecOutput CreateOutput();

        private int GetNormalizeFramesCount(WaveStream[] waveStreams)
        {
            var wf = waveStreams[0].Format;

            if (wf.HasLoop)
            {
                // With a loop only the first stream counts: 10000 frames (payload bytes over frame
                // length) with LoopEndFrame 8000 gives 8000.
                int SrcFrameCount = (int)waveStreams[0].Payload.Length / waveStreams[0].Format.FrameLength;

                //ここでループポイントがtailとして含まれていることを保証する
                return Math.Min(SrcFrameCount, waveStreams[0].Format.LoopEndFrame);
            }
            else {
                // Without a loop this keeps the largest frame count seen, starting from 0, so
                // streams of 900 and 1200 frames give 1200.
                int MinFrameCount = 0;
                foreach (var ws in waveStreams)
                {
                    int SrcFrameCount = (int)ws.Payload.Length / ws.Format.FrameLength;

                    if (MinFrameCount < SrcFrameCount)
                    {
                        MinFrameCount = SrcFrameCount;
                    }
                }

                return MinFrameCount;
            }
        }

        /// <summary>
        /// The first stream passes through unchanged; the others get a copy of their format with
        /// the first stream's loop flag and points, but keep sharing the same payload Stream
        /// objects.
        /// </summary>
        private WaveStream[] NormalizeWaveStreams(WaveStream[] waveStreams)
        {
            var result = new WaveStream[waveStreams.Length];

            result[0] = waveStreams[0];

            for (int i = 1; i < waveStreams.Length; i++)
            {
                var wf = new WaveFormat(waveStreams[i].Format);
                wf.HasLoop = waveStreams[0].Format.HasLoop;
                wf.LoopStartFrame = waveStreams[0].Format.LoopStartFrame;
                wf.LoopEndFrame = waveStreams[0].Format.LoopEndFrame;

                result[i] = new WaveStream(wf, waveStreams[i].Payload);
            }

            return result;
        }
    }
}
