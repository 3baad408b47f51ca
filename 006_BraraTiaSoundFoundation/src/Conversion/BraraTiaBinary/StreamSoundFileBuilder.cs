/*
 * Turns a StreamSound and the codec's encoded output into a StreamSoundBinary that carries the
 * given signature. Build fills the info block with stream-wide settings from BuildStreamSoundInfo.
 * It adds one TrackInfo per track, mapping that track onto a run of global channel indexes, and
 * one ChannelInfo per encoded channel, collecting any DSP ADPCM codec info into a separate list.
 * When the codec output carries DspAdpcmStreamData, its seek data fills the seek block; otherwise
 * the seek block is removed. The encoded samples end up in the data block.
 */
using System.Text;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.StreamSoundElements;
using BraraTia.SoundFoundation.Codecs;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
  internal class StreamSoundFileBuilder
  {
    public StreamSoundFileBuilder(string signature)
    {
      Ensure.Argument.NotNull(signature);

      Signature = signature;
    }

    public string Signature { get; set; }

    public StreamSoundBinary Build(StreamSound streamSound, CodecOutput codecOutput)
    {
      Ensure.Argument.NotNull(streamSound);
      Ensure.Argument.NotNull(codecOutput);

      StreamSoundBinary streamSoundBinary = new StreamSoundBinary(Signature, 2, 0, 0, 0);
      streamSoundBinary.InfoBlock.Body.StreamSoundInformation = BuildStreamSoundInfo(streamSound.Encoding,
                                                                                     codecOutput);

      // Tracks take consecutive index runs in child order; for example, a 2-channel track gets 0
      // and 1, and a following 1-channel track gets 2.
      uint globalChannelIndex = 0;
      foreach (StreamSoundTrack track in streamSound.Children)
      {
        streamSoundBinary.InfoBlock.Body.TrackInformationTable.Items.Add(BuildTrackInfo(track, globalChannelIndex));
        globalChannelIndex += track.GetChannelCount();
      }

      // The as cast yields null for codec data of any other type, which leaves every channel
      // without codec info and removes the seek block below.
      DspAdpcmStreamData dspAdpcmStreamData = codecOutput.CodecData as DspAdpcmStreamData;
      for (int i = 0; i < codecOutput.Format.ChannelCount; i++)
      {
        DspAdpcmData? dspAdpcmData = null;
        // An empty DspAdpcmData array is treated like missing data, so the channel gets no codec
        // info; otherwise channel i reads entry i.
        if (dspAdpcmStreamData != null && dspAdpcmStreamData.DspAdpcmData.Length != 0)
        {
          dspAdpcmData = new DspAdpcmData?(dspAdpcmStreamData.DspAdpcmData[i]);
        }

        ChannelInfo channelInfo = BuildChannelInfo(dspAdpcmData);
        streamSoundBinary.InfoBlock.Body.ChannelInformationTable.Items.Add(channelInfo);

        // Only channels built from DSP ADPCM data carry codec info, so the CodecInformations list
        // can hold fewer items than the channel table.
        if (channelInfo.CodecInformation != null)
        {
          streamSoundBinary.InfoBlock.Body.CodecInformations.Add(channelInfo.CodecInformation);
        }
      }

      if (dspAdpcmStreamData == null)
      {
        streamSoundBinary.SeekBlock = null;
      }
      else
      {
        streamSoundBinary.SeekBlock.Body.Data = new ByteStream(dspAdpcmStreamData.DspAdpcmSeekDatas);
      }

      // The data block receives the same Data value that BuildStreamSoundInfo made from
      // codecOutput.Data.
      streamSoundBinary.DataBlock.Body.Data = streamSoundBinary.InfoBlock.Body.StreamSoundInformation.Data;

      return streamSoundBinary;
    }

    private StreamSoundInfo BuildStreamSoundInfo(WaveEncoding waveEncoding, CodecOutput codecOutput)
    {
      Ensure.Argument.NotNull(codecOutput);

      StreamSoundInfo streamSoundInfo = new StreamSoundInfo();

      streamSoundInfo.Encoding = waveEncoding;
      streamSoundInfo.IsLoop = codecOutput.Format.HasLoop;
      streamSoundInfo.ChannelCount = (byte)codecOutput.Format.ChannelCount;
      streamSoundInfo.SamplingRate = (uint)codecOutput.Format.SamplingRate;
      streamSoundInfo.BlockCount = (uint)codecOutput.StreamData.BlockCount;
      streamSoundInfo.BlockSize = (uint)codecOutput.StreamData.BlockByte;
      streamSoundInfo.SampleCountPerBlock = (uint)codecOutput.StreamData.BlockSamples;
      streamSoundInfo.LastBlockSize = (uint)codecOutput.StreamData.LastBlockByte;
      streamSoundInfo.LastBlockSampleCount = (uint)codecOutput.StreamData.LastBlockSamples;
      streamSoundInfo.LastBlockPaddedLength = (uint)codecOutput.StreamData.LastBlockPaddedByte;
      // Seek entries are sizeof(uint), which is 4 bytes, and one entry is spaced per block, so the
      // interval equals the samples per block.
      streamSoundInfo.SeekInformationSize = (uint)sizeof(uint);
      streamSoundInfo.SeekInformationIntervalSampleCount = (uint)codecOutput.StreamData.BlockSamples;
      streamSoundInfo.Data = new ByteStream(codecOutput.Data);

      const int DspBlockSampleCount = 128;
      // DspBlockSampleCount samples are removed from the stream's tail. When the last block holds
      // that many samples or fewer, it is dropped and the previous full block becomes the last
      // one. For example, with 1024 samples per block, 10 blocks and 100 samples in the last
      // block, this gives 9 blocks, a last block of 1024 - (128 - 100) = 996 samples, and full
      // block sizes.
      if (streamSoundInfo.LastBlockSampleCount <= DspBlockSampleCount)
      {
        streamSoundInfo.BlockCount -= 1;
        streamSoundInfo.LastBlockSampleCount = streamSoundInfo.SampleCountPerBlock -
                                               (DspBlockSampleCount - streamSoundInfo.LastBlockSampleCount);
        streamSoundInfo.LastBlockSize = streamSoundInfo.BlockSize;
        streamSoundInfo.LastBlockPaddedLength = streamSoundInfo.BlockSize;
      }
      else
      {
        // A last block with more samples just shrinks; for example, 300 samples becomes 172.
        streamSoundInfo.LastBlockSampleCount -= DspBlockSampleCount;
      }

      if (codecOutput.Format.HasLoop)
      {
        // Loop frames are copied unchanged by the cast; they are not adjusted for the trimmed
        // samples above.
        streamSoundInfo.LoopStart = (uint)codecOutput.Format.LoopStartFrame;
        streamSoundInfo.LoopEnd = (uint)codecOutput.Format.LoopEndFrame;
      }
      else
      {
        // Without a loop, the range covers the whole sound, e.g. 48000 frames gives LoopEnd 48000.
        streamSoundInfo.LoopStart = 0;
        streamSoundInfo.LoopEnd = (uint)codecOutput.FrameCount;
      }

      return streamSoundInfo;
    }

    private TrackInfo BuildTrackInfo(StreamSoundTrack track, uint globalChannelIndex)
    {
      // Volume and Pan are narrowed to a byte each.
      TrackInfo trackInfo = new TrackInfo
      {
        Volume = (byte)track.Volume,
        Pan = (byte)track.Pan,
      };

      for (uint i = 0; i < track.GetChannelCount(); ++i)
      {
        trackInfo.GlobalChannelIndexTable.Items.Add((byte)(globalChannelIndex + i));
      }

      return trackInfo;
    }

    /// <summary>
    /// With no data, CodecInformation stays unset, which tells Build to leave this channel out of
    /// the CodecInformations list.
    /// </summary>
    private ChannelInfo BuildChannelInfo(DspAdpcmData? data)
    {
      ChannelInfo channelInfo = new ChannelInfo();

      if (data.HasValue)
      {
        DspAdpcmInfo dspAdpcmInfo = new DspAdpcmInfo();

        // Coefficients are copied by the source array's length, so the DspAdpcmInfo Coef array
        // must be at least that long.
        for (int i = 0; i < data.Value.Coef.Length; i++)
        {
          dspAdpcmInfo.Coef[i] = (ushort)data.Value.Coef[i];
        }

        dspAdpcmInfo.PredScale = data.Value.Pred_scale;
        dspAdpcmInfo.Yn1 = (ushort)data.Value.Yn1;
        dspAdpcmInfo.Yn2 = (ushort)data.Value.Yn2;
        dspAdpcmInfo.LoopPredScale = data.Value.Loop_pred_scale;
        dspAdpcmInfo.LoopYn1 = (ushort)data.Value.Loop_yn1;
        dspAdpcmInfo.LoopYn2 = (ushort)data.Value.Loop_yn2;
        channelInfo.CodecInformation = dspAdpcmInfo;
      }

      return channelInfo;
    }
  }
}
