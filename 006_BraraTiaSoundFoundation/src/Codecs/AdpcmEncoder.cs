/*
 * Encodes a single-channel wave stream into DSP-ADPCM or IMA-ADPCM by calling native routines in
 * WaveCodec.dll. When outputs are created, OutputEncoding fixes both the output format and the
 * encoded byte length. Process expects the whole stream as one packet. It pins the input and
 * output arrays, lets the native encoder fill the output, and stores the codec state it returns in
 * AdpcmInformation. It then forwards an AdpcmPacket holding the encoded bytes plus per-block
 * history built from the raw samples.
 */
namespace BraraTia.SoundFoundation.Codecs;

using System;
using System.Runtime.InteropServices;
using BraraTia.ToolDevelopmentKit;

internal class AdpcmEncoder : Filter
{
	/// <summary>
	/// Holds null until Process has run, then the codec state from the last encode (DSP
	/// coefficients data or IMA predictor and table index).
	/// </summary>
	private object adpcmInformation;

	private string outputEncoding;

	/// <summary>
	/// Encoded block size in bytes; zero or less turns off block history.
	/// </summary>
	private int blockLength;

	[DllImport("WaveCodec.dll", EntryPoint = "GetBufferSizeForEncodeDspAdpcm")]
	private static extern int GetBufferSizeForEncodeDspAdpcm(int frameCount);

	[DllImport("WaveCodec.dll", EntryPoint = "EncodeDspAdpcm")]
	private static extern void EncodeDspAdpcm(IntPtr output, out WaveCodecDspAdpcmData data, IntPtr input, int loopStartFrame, int frameCount);

	[DllImport("WaveCodec.dll", EntryPoint = "GetBufferSizeForEncodeImaAdpcm")]
	private static extern int GetBufferSizeForEncodeImaAdpcm(int frameCount);

	[DllImport("WaveCodec.dll", EntryPoint = "EncodeImaAdpcm")]
	private static extern void EncodeImaAdpcm(IntPtr output, out short prevSample, out byte prevTableIndex, IntPtr input, int frameCount, int loopStartFrame, out short loopPrevSample, out byte loopPrevTableIndex);

	public string OutputEncoding
	{
		get
		{
			return this.outputEncoding;
		}
		set
		{
			this.outputEncoding = value;
		}
	}

	public int BlockLength
	{
		get
		{
			return this.blockLength;
		}
		set
		{
			this.blockLength = value;
		}
	}

	public object AdpcmInformation => this.adpcmInformation;

	private WaveStreamInformation InputStreamInformation => base.Inputs[0].StreamInformation;

	private WaveFormat InputFormat => this.InputStreamInformation.Format;

	private WaveStreamInformation OutputStreamInformation => base.Outputs[0].StreamInformation;

	private WaveFormat OutputFormat => this.OutputStreamInformation.Format;

	/// <summary>
	/// Zero block length means packets carry an empty history array unless BlockLength is set
	/// before processing.
	/// </summary>
	public AdpcmEncoder()
		: base(new InputConnectionPoint())
	{
		this.BlockLength = 0;
	}

	protected override void ValidateInputs(InputConnectionPoint[] inputs)
	{
		Ensure.Operation.True(inputs[0].StreamInformation.Format.ChannelCount == 1, "InputChannel for AdpcmEncoder must be 1.");
	}

	protected override OutputConnectionPoint[] CreateOutputs()
	{
		return new OutputConnectionPoint[1]
		{
			new OutputConnectionPoint(new WaveStreamInformation(this.GetEncodedLength(this.InputStreamInformation.Length), this.InputStreamInformation.FrameCount, this.CreateOutputFormat()))
		};
	}

	protected override void Process(InputConnectionPoint input, Packet packet)
	{
		// The encoder handles the full stream in one call, so a packet shorter than the declared
		// stream length is rejected.
		Ensure.Argument.True(packet.Samples.Length == this.InputStreamInformation.Length);
		int encodedLength = this.GetEncodedLength(packet.Samples.Length);
		byte[] encodedSamples = new byte[encodedLength];
		AdpcmPacket adpcmPacket = AdpcmPacket.Create(encodedSamples, this.CreateBlockHistory(packet));
		// Pinning keeps the GC from moving either array while native code writes through the raw
		// pointers; the finally block frees both handles even if encoding throws.
		GCHandle inputHandle = GCHandle.Alloc(packet.Samples, GCHandleType.Pinned);
		GCHandle outputHandle = GCHandle.Alloc(adpcmPacket.Samples, GCHandleType.Pinned);
		try
		{
			int frameCount = packet.Samples.Length / this.InputFormat.FrameLength;
			int loopStartFrame;
			switch (this.OutputFormat.Encoding)
			{
			case Encoding.DspAdpcm:
			{
				// Streams without a loop pass frame 0 as the loop start.
				loopStartFrame = this.InputFormat.HasLoop ? this.InputFormat.LoopStartFrame : 0;
				WaveCodecDspAdpcmData dspData;
				AdpcmEncoder.EncodeDspAdpcm(outputHandle.AddrOfPinnedObject(), out dspData, inputHandle.AddrOfPinnedObject(), loopStartFrame, frameCount);
				this.adpcmInformation = dspData.ToAdpcmInformation();
				break;
			}
			case Encoding.ImaAdpcm:
			{
				WaveCodecImaAdpcmData imaData = default(WaveCodecImaAdpcmData);
				loopStartFrame = this.InputFormat.HasLoop ? this.InputFormat.LoopStartFrame : 0;
				AdpcmEncoder.EncodeImaAdpcm(outputHandle.AddrOfPinnedObject(), out imaData.OutPrevSample, out imaData.OutPrevTableIndex, inputHandle.AddrOfPinnedObject(), frameCount, loopStartFrame, out imaData.OutLoopPrevSample, out imaData.OutLoopPrevTableIndex);
				this.adpcmInformation = imaData.ToAdpcmInformation();
				break;
			}
			default:
				throw new Exception("invalid format.");
			}
			this.SendToAll(adpcmPacket);
		}
		finally
		{
			inputHandle.Free();
			outputHandle.Free();
		}
	}

	private int GetEncodedLength(int inputLength)
	{
		// Any encoding other than ImaAdpcm falls back to the DSP-ADPCM buffer size; the native
		// size is per frame count, so bytes are divided by FrameLength first.
		if (this.OutputEncoding == Encoding.ImaAdpcm)
		{
			return AdpcmEncoder.GetBufferSizeForEncodeImaAdpcm(inputLength / this.InputFormat.FrameLength);
		}
		return AdpcmEncoder.GetBufferSizeForEncodeDspAdpcm(inputLength / this.InputFormat.FrameLength);
	}

	private WaveFormat CreateOutputFormat()
	{
		return new WaveFormat(this.InputFormat)
		{
			Encoding = this.OutputEncoding
		};
	}

	/// <summary>
	/// Builds, for each block, the two input frames just before it: the previous frame first, then
	/// the one before that. The first block's slot stays zero. Example with BlockLength 8,
	/// FrameLength 2 and 30 frames: each block covers 8*14/8 = 14 frames, so there are (30+13)/14 =
	/// 3 blocks and 12 bytes. The block starting at frame 14 gets frame 13 then frame 12; the one
	/// at frame 28 gets frames 27 and 26.
	/// </summary>
	private byte[] CreateBlockHistory(Packet packet)
	{
		if (this.BlockLength <= 0)
		{
			return new byte[0];
		}
		int blockFrameCount = this.BlockLength * 14 / 8;
		int blockHistoryLength = 2 * this.InputFormat.FrameLength;
		// Block count is the frame count divided by frames per block, rounded up, so a partial
		// last block still gets a slot.
		byte[] history = new byte[blockHistoryLength * ((this.InputStreamInformation.FrameCount + blockFrameCount - 1) / blockFrameCount)];
		int historyOffset = 0;
		int blockStartFrame = 0;
		while (blockStartFrame < this.InputStreamInformation.FrameCount)
		{
			if (blockStartFrame != 0)
			{
				Ensure.Operation.True(blockStartFrame >= 2);
				Array.Copy(packet.Samples, (blockStartFrame - 1) * this.InputFormat.FrameLength, history, historyOffset, this.InputFormat.FrameLength);
				Array.Copy(packet.Samples, (blockStartFrame - 2) * this.InputFormat.FrameLength, history, historyOffset + this.InputFormat.FrameLength, this.InputFormat.FrameLength);
			}
			historyOffset += blockHistoryLength;
			blockStartFrame += blockFrameCount;
		}
		return history;
	}
}
