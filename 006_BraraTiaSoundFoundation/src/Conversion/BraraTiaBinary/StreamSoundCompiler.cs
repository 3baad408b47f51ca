/*
 * Compiles a stream sound component into one binary output file. Pre-compilation opens each
 * track's wave file only to record its channel count on the track. Compilation then loads every
 * track's wave file as PCM, checks the track count and that all sampling rates match, and encodes
 * the tracks with an encoder chosen from the component's encoding. If the first encoded result has
 * no loop, it is given a loop over the whole waveform, and the built binary is written through the
 * DOM classes to the output item. If any step of writing throws, the partly written file is
 * deleted and the error is rethrown.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.SoundFoundation.Codecs;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.FileFormats.Wave;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    class StreamSoundCompiler : ComponentCompiler<ComponentContext, StreamSound>
    {
        public StreamSoundCompiler(StreamSound component, IOutputItem outputItem) : base(component, outputItem)
        {
        }

        #region ComponentCompiler

        /// <summary>
        /// Channel counts are stored on the tracks before the base pre-compile runs, so anything
        /// later in the base path already sees them.
        /// </summary>
        protected override bool PreCompileInternal(ComponentContext context)
        {
            InternalCheckProjectComponents(TargetComponent as StreamSound);
            return base.PreCompileInternal(context);
        }
        
        protected override void CompileInternal(ComponentContext context)
        {
            try
            {
                using (var stream = OutputTargetItem.OpenWrite())
                {
                    InternalCompile(context, context.CreateBinaryWriter(stream));
                }
            }
            catch
            {
                // Deletes the half-written output so a failed compile leaves no truncated file
                // behind. Errors from the delete are swallowed so they cannot replace the original
                // exception.
                try
                {
                    if (File.Exists(OutputTargetItem.Path))
                        File.Delete(OutputTargetItem.Path);
                }
                catch
                {
                }
                // A bare throw rethrows the original exception with its stack trace.
                throw;
            }
        }

        protected override void OutputLog(ComponentContext context, Component[] components)
        {
            // Only the first component is logged. Each child must be a StreamSoundTrack, or the
            // cast below throws.
            var strms = components[0] as StreamSound;

            var names = new StringBuilder();
            foreach (var ch in strms.Children)
            {
                var trk = (StreamSoundTrack)ch;

                // The file names are joined with ", ", so tracks a.wav and b.wav give a line like
                // "[STRM] a.wav, b.wav (encoding) > output name".
                if (names.Length > 0)
                    names.Append(", ");
                names.Append(Path.GetFileName(trk.FilePath));
            }
            context.Logger.AddLine(new InformationLine(string.Format(
                "[STRM] {0} ({1}) > {2}",
                names.ToString(),
                strms.Encoding.ToText(),
                Path.GetFileName(OutputTargetItem.Path))));
        }
        #endregion

        #region StreamSound

        private void InternalCompile(ComponentContext context, BinaryWriter output)
        {
            var strmData = InternalLoadWaveFile(TargetComponent as StreamSound);

            InternalCheckStreamData(strmData);
            var strmEncoder = InternalCreateStreamEncoder();
            // Only the first codec output is used below.
            var codecOutputs = strmEncoder.Run(strmData);

            // ループ情報がない場合は、波形全体をループ範囲とする
            if (!codecOutputs[0].Format.HasLoop)
            {
                var newFmt = new WaveFormat(codecOutputs[0].Format);
                newFmt.LoopStartFrame = 0;
                // LoopEndFrame is the frame after the last one, so it is the frame count. It is
                // taken from the first track's source PCM, so a 4000-byte payload with 4-byte
                // frames (16-bit stereo) gives 1000 frames and LoopEndFrame 1000.
                newFmt.LoopEndFrame = (int)strmData[0].Payload.Length / strmData[0].Format.FrameLength;

                codecOutputs[0].Format = newFmt;
            }

            // The builder receives the component and the first codec output, whose format now
            // always carries loop information.
            var binary = new StreamSoundFileBuilder(
                context.Traits.SignatureInfo.StreamSoundSignature)
                .Build(TargetComponent as StreamSound, codecOutputs[0]);

            var topElement = new DomBuilder().Build(binary);
            new DomWriter(output).Run(new DomObjectWriter(), topElement);
        }

        private WaveStream[] InternalLoadWaveFile(StreamSound strmSound)
        {
            var ret = new List<WaveStream>();

            foreach (StreamSoundTrack strmTrack in strmSound.Children)
            {
                // The reader is disposed once the wave header and sample data of this track have
                // been read into memory.
                using (var reader = WaveFileReader.CreateInstance(strmTrack.FilePath))
                {
                    var waveFile = reader.Open(strmTrack.FilePath);
                    // Samples are marked little-endian only for WAV files, and unsigned only for
                    // 8-bit WAV, following the WAV convention that 8-bit samples are unsigned.
                    // Every other file and bit depth is marked signed.
                    ret.Add(
                        new WaveStream(
                            new WaveFormat
                            {
                                BitsPerSample = waveFile.SampleBit,
                                ChannelCount = waveFile.ChannelCount,
                                Encoding = "PCM",
                                HasLoop = waveFile.IsLoop,
                                IsLittleEndian = (waveFile is WaveFileWav),
                                IsSigned = !(waveFile is WaveFileWav) || (waveFile.SampleBit != 8),
                                LoopStartFrame = (int)waveFile.LoopStartFrame,
                                LoopEndFrame = (int)waveFile.LoopEndFrame,
                                SamplingRate = waveFile.SampleRate
                            },
                            new MemoryStream(reader.Read())));
                }
            }

            return ret.ToArray();
        }

        private void InternalCheckProjectComponents(StreamSound component)
        {
            foreach (StreamSoundTrack child in component.Children)
            {
                using (var reader = WaveFileReader.CreateInstance(child.FilePath))
                {
                    var f = reader.Open(child.FilePath);
                    // The channel count is cast to uint, so a negative count would wrap to a large
                    // value.
                    child.SetChannelCount((uint)f.ChannelCount);
                }
            }
        }

        private void InternalCheckStreamData(WaveStream[] data)
        {
            int sampleRate;

            // A component with no tracks is rejected before any other check.
            if (data.Length == 0)
            {
                throw new ConversionException(
                    new ErrorLine(
                        MessageResource.Message_StreamSoundTrackNotFound,
                        TargetComponent));
            }

            // トラック数チェック
            if (StreamSoundTrack.TrackNumberMaximum < data.Length)
            {
                // The first message reports TrackNumberMaximum + 1, the smallest track count that
                // is refused, and the second states the allowed maximum. Both go into one
                // ConversionException.
                var message1 = string.Format(
                    MessageResource.Message_StreamSoundTrackExceededMaximumNumber,
                    StreamSoundTrack.TrackNumberMaximum + 1);
                var message2 = string.Format(
                    MessageResource.Message_StreamSoundTrackMaximumNumber,
                    StreamSoundTrack.TrackNumberMaximum);
                throw new ConversionException(
                    new ErrorLine(
                        message1,
                        TargetComponent),
                    new ErrorLine(
                        message2,
                        TargetComponent));
            }

            // サンプリングレートが等しいかチェック
            sampleRate = data[0].Format.SamplingRate;
            // Every track is compared with the first track's rate, so the first pass always
            // matches and the first mismatch found ends the conversion.
            foreach (WaveStream strm in data)
            {
                if (sampleRate != strm.Format.SamplingRate)
                {
                    throw new ConversionException(
                        new ErrorLine(
                            MessageResource.Message_StreamSoundTracksMustHaveTheSameSamplingRate,
                            TargetComponent));
                }
            }
        }

        private BraraTiaStreamEncoder InternalCreateStreamEncoder()
        {
            // Pcm8 and Pcm16 give a linear PCM encoder with 8 or 16 bits per sample, and Adpcm
            // gives the DSP ADPCM encoder. Any other encoding value throws a plain Exception, not
            // a ConversionException.
            switch ((TargetComponent as StreamSound).Encoding)
            {
                case WaveEncoding.Pcm8:
                    return new BraraTiaLinearPcmStreamEncoder() { BitsPerSample = 8 };

                case WaveEncoding.Pcm16:
                    return new BraraTiaLinearPcmStreamEncoder() { BitsPerSample = 16 };

                case WaveEncoding.Adpcm:
                    return new BraraTiaDspAdpcmStreamEncoder();

                default:
                    throw new Exception("internal error : invalid stream encoding.");
            }
        }
        #endregion
    }
}
