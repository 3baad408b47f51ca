/*
 * Converts one wave file into a binary wave file at outputFilePath in the chosen encoding. It
 * reads the source through WaveFileReader, settles the loop range, and describes the samples as a
 * PCM WaveFormat. CreateEncoder then supplies the encoder, and WaveFileBuilder, DomBuilder and
 * DomWriter write the result with the signature, version and byte order given at construction. The
 * output file is created, replacing any existing file, before the source is opened.
 */
using System;
using System.IO;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.SoundFoundation.Codecs;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.FileFormats.Wave;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public class WaveConverter
    {
        private string _waveSignature = string.Empty;
        private bool _isLittleEndian = true;
        /// <summary>
        /// Used when the two-argument constructor is chosen; the three-argument constructor chains
        /// to it and then replaces this value.
        /// </summary>
        private BinaryVersion _version = new BinaryVersion(2, 1, 0, 0);

        public WaveConverter(string waveSignature, bool isLittleEndian)
        {
            _waveSignature = waveSignature;
            _isLittleEndian = isLittleEndian;
        }
        public WaveConverter(string waveSignature, BinaryVersion version, bool isLittleEndian)
            : this(waveSignature, isLittleEndian)
        {
            _version = version;
        }
        public void Convert(string filePath, string outputFilePath, WaveEncoding waveEncoding, int loopStartFrame, int loopEndFrame)
        {
            // Loop 有無の取得
            bool hasLoop = false;
            // A non-negative value in either frame argument counts as an explicit loop request; a
            // negative value means the loop point is taken from the source file.
            if (loopStartFrame >= 0 || loopEndFrame >= 0)
            {
                hasLoop = true;
            }

            // Wave ファイルの読み込み
            using (var fileStream = File.Open(outputFilePath, FileMode.Create, FileAccess.Write))
            using (ConversionContext conversionContext = new ConversionContext(
                                                                new ConversionTraits(_isLittleEndian)))
            {
                var binaryWriter = conversionContext.CreateBinaryWriter(fileStream);
                var encoding = waveEncoding;
                var waveFileReader = WaveFileReader.CreateInstance(filePath);

                using (var reader = waveFileReader)
                {
                    WaveFile waveFile = reader.Open(filePath);

                    if (loopStartFrame < 0)
                    {
                        loopStartFrame = (int)waveFile.LoopStartFrame;
                    }
                    if (loopEndFrame < 0)
                    {
                        loopEndFrame = (int)waveFile.LoopEndFrame;
                    }

                    // With a 1000-frame file: (-1, -1) and a file loop of 0..0 gives end 0, so the
                    // range becomes 0..1000; (200, 1500) clamps the end to 1000; (800, 300) resets
                    // the start to 0, giving 0..300.
                    if (loopEndFrame < loopStartFrame)
                    {
                        loopStartFrame = 0;
                    }
                    if (loopEndFrame <= 0)
                    {
                        loopStartFrame = 0;
                        loopEndFrame = (int)waveFile.FrameCount;
                    }
                    else if ((int)waveFile.FrameCount < loopEndFrame)
                    {
                        loopEndFrame = (int)waveFile.FrameCount;
                    }

                    // Loop 有無によるさらなる初期化
                    if (!hasLoop)
                    {
                        if (waveFile.IsLoop == false || waveFile.LoopStartFrame == waveFile.LoopEndFrame)
                        {
                            hasLoop = false;
                        }
                        else
                        {
                            hasLoop = true;
                        }
                    }

                    // wave の作成
                    var format = new WaveFormat
                    {
                        BitsPerSample = waveFile.SampleBit, // サンプルあたりのbit数
                        ChannelCount = waveFile.ChannelCount, // チャンネル数
                        Encoding = "PCM",
                        HasLoop = hasLoop,
                        IsLittleEndian = waveFile is WaveFileWav,
                        IsSigned = !(waveFile is WaveFileWav && waveFile.SampleBit == 8),
                        // signed = true で符号あり
                        LoopStartFrame = loopStartFrame,
                        LoopEndFrame = loopEndFrame,
                        SamplingRate = waveFile.SampleRate, // サンプリングレート
                    };

                    // The format above treats only WaveFileWav sources as little-endian and marks
                    // only 8-bit WAV data as unsigned; reader.Read() supplies the raw sample bytes
                    // wrapped in a MemoryStream.
                    var waveStream = new WaveStream(format, new MemoryStream(reader.Read()));

                    var encoder = CreateEncoder(encoding);

                    CodecOutput[] codecOutputArray = encoder.Run(waveStream);
                    foreach (CodecOutput codecOutput in codecOutputArray)
                    {
                        WaveFormat formatData = codecOutput.Format;

                        // An encoder output without a loop gets a copied format whose loop covers
                        // the whole file, 0 to FrameCount; outputs that loop keep the encoder's
                        // loop points.
                        if (!formatData.HasLoop)
                        {
                            codecOutput.Format = new WaveFormat(codecOutput.Format)
                            {
                                LoopStartFrame = 0,
                                LoopEndFrame = (int)waveFile.FrameCount
                            };
                        }
                    }

                    // The builder is given both the constructor's signature and its version, so
                    // both appear in the written binary.
                    var waveBinary = new WaveFileBuilder(_waveSignature) { Version = _version }.Build(encoding, codecOutputArray);
                    var dom = new DomBuilder().Build(waveBinary);
                    // The binary writer comes from the ConversionContext, so the byte order chosen
                    // by _isLittleEndian applies to everything written to the file.
                    new DomWriter(binaryWriter).Run(new DomObjectWriter(), dom);
                }
            }
        }

        /// <summary>
        /// Returns a new encoder for each call; Pcm8 and Pcm16 share BraraTiaLinearPcmEncoder with
        /// different bit depths, and any other WaveEncoding value throws a plain Exception.
        /// </summary>
        private BraraTiaWaveEncoder CreateEncoder(WaveEncoding encoding)
        {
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

                default:
                    throw new Exception("internal error : invalid wave encoding.");
            }
        }
    }
}
