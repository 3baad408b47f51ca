/*
 * Encodes one source wave file into a wave binary. Build reads the component's FilePath and
 * WaveEncoding parameters, opens the file and derives a WaveFormat from its loop, bit depth,
 * channel and rate data. It then runs the encoder chosen for the encoding over the raw bytes.
 * Encoded outputs without a loop get a loop spanning the whole file before they are written
 * through the DOM writer. If anything fails, the partial output file is deleted and the exception
 * is rethrown.
 */
using System.IO;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.SoundFoundation.Codecs;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.WaveElements;
using BraraTia.SoundFoundation.FileFormats.Wave;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>.wavesar向けのコンパイラです。</summary>
    /// <typeparam name="TComponent">実行対象のコンポーネントの型</typeparam>
    internal class WaveCompiler<TComponent> : ComponentCompiler<ComponentContext, TComponent> where TComponent : Component
    {
        /// <summary>インスタンスを生成します。</summary>
        /// <param name="component">実行対象</param>
        /// <param name="outputItem">出力ターゲット</param>
        public WaveCompiler(TComponent component, IOutputItem outputItem) : base(component, outputItem)
        {
        }

        /// <summary>
        /// .wavesarのコンパイルを実行します。
        /// </summary>
        /// <param name="context">コンパイル環境</param>
        protected override void CompileInternal(ComponentContext context)
        {
            Ensure.Argument.NotNull(context);

            try
            {
                using (Stream output = OutputTargetItem.OpenWrite())
                {
                    Build(context, context.CreateBinaryWriter(output));
                }
            }
            catch
            {
                // Deletion errors are swallowed so the original build exception is what
                // propagates.
                try
                {
                    if (File.Exists(OutputTargetItem.Path))
                    {
                        File.Delete(OutputTargetItem.Path);
                    }
                }
                catch
                {
                }

                throw;
            }
        }

        /// <summary>ログを出力します。</summary>
        protected override void OutputLog(ComponentContext context, Component[] components)
        {
            // Logs the source file name, the encoding's text form and the output file name. Only
            // the first component is read.
            context.Logger.AddLine(new InformationLine(string.Format("[WAVE] {0} ({1}) > {2}", Path.GetFileName(GetFilePath(components[0] as TComponent)), GetEncoding(components[0] as TComponent).ToText(), Path.GetFileName(OutputTargetItem.Path))));
        }

        private void Build(ComponentContext context, BinaryWriter writer)
        {
            string filePath = GetFilePath(TargetComponent as TComponent);
            WaveEncoding encoding = GetEncoding(TargetComponent as TComponent);

            using (WaveFileReader reader = WaveFileReader.CreateInstance(filePath))
            {
                WaveFile wavFile = reader.Open(filePath);

                // A loop whose start and end frames are equal after truncation to int counts as no
                // loop. For example, start 1000 and end 1000 gives HasLoop false.
                bool isLoop = wavFile.IsLoop && (int)wavFile.LoopStartFrame != (int)wavFile.LoopEndFrame;
                WaveFormat waveFormat = new WaveFormat();
                {
                    waveFormat.BitsPerSample = wavFile.SampleBit;
                    waveFormat.ChannelCount = wavFile.ChannelCount;
                    waveFormat.Encoding = "PCM";
                    waveFormat.HasLoop = isLoop;
                    // Only WaveFileWav sources are marked little endian, and they are unsigned at
                    // 8 bits and signed at any other depth. Every other source type is treated as
                    // big endian and signed.
                    waveFormat.IsLittleEndian = wavFile is WaveFileWav;
                    waveFormat.IsSigned = wavFile is WaveFileWav ? (wavFile.SampleBit != 8) : true;
                    waveFormat.LoopStartFrame = (int)wavFile.LoopStartFrame;
                    waveFormat.LoopEndFrame = (int)wavFile.LoopEndFrame;
                    waveFormat.SamplingRate = wavFile.SampleRate;
                }

                BraraTiaWaveEncoder encoder = this.GetBraraTiaWaveEncoder(encoding);
                // The bytes from reader.Read() are wrapped in a MemoryStream and paired with the
                // format built above. The encoder may return several outputs.
                CodecOutput[] encodedStreams = encoder.Run(new WaveStream(waveFormat, new MemoryStream(reader.Read())));

                for (int i = 0; i < encodedStreams.Length; ++i)
                {
                    CodecOutput encodedStream = encodedStreams[i];

                    // Outputs without a loop get a copied format whose loop runs from frame 0 to
                    // FrameCount. For example, a 44100-frame file gets 0 to 44100.
                    if (!encodedStream.Format.HasLoop)
                    {
                        encodedStream.Format = new WaveFormat(encodedStream.Format) { LoopStartFrame = 0, LoopEndFrame = (int)wavFile.FrameCount };
                    }
                }

                // The builder receives the encoding together with every encoded output.
                WaveBinary wavBinary = new WaveFileBuilder(context.Traits.SignatureInfo.WaveSignature).Build(encoding, encodedStreams);
                {
                    DomElement waveElement = new DomBuilder().Build(wavBinary);

                    DomWriter waveWriter = new DomWriter(writer);
                    waveWriter.Run(new DomObjectWriter(), waveElement);
                }
            }
        }

        /// <summary>
        /// Only Pcm8, Pcm16, Adpcm and ImaAdpcm are supported. Any other encoding throws.
        /// </summary>
        private BraraTiaWaveEncoder GetBraraTiaWaveEncoder(WaveEncoding encoding)
        {
            // Both PCM encodings use the linear encoder and differ only in BitsPerSample.
            switch (encoding)
            {
                case WaveEncoding.Pcm8:
                    return new BraraTiaLinearPcmEncoder { BitsPerSample = 8 };

                case WaveEncoding.Pcm16:
                    return new BraraTiaLinearPcmEncoder { BitsPerSample = 16 };

                case WaveEncoding.Adpcm:
                    return new BraraTiaDspAdpcmEncoder();

                case WaveEncoding.ImaAdpcm:
                    return new BraraTiaImaAdpcmEncoder();
            }

            throw new System.Exception("internal error : invalid wave encoding.");
        }

        private string GetFilePath(TComponent component)
        {
            // The as cast yields null when the stored value is not a string.
            return component.Parameters["FilePath"].Value as string;
        }

        private WaveEncoding GetEncoding(TComponent component)
        {
            return (WaveEncoding)component.Parameters["WaveEncoding"].Value;
        }
    }
}
