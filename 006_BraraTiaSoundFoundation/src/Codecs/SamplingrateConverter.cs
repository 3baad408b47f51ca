/*
 * Adjusts a single-channel looped stream so its loop length becomes even, by resampling through
 * the native Resample routine in WaveCodec.dll. CreateOutputs picks a stretch ratio of (n+1)/n for
 * an odd loop length n, otherwise 1.0, and scales the sample rate, loop points and lengths with
 * it. Process depends on that ratio being set first. It forwards unlooped packets unchanged and
 * resamples looped ones into a buffer sized by the same ratio.
 */
namespace BraraTia.SoundFoundation.Codecs;

using System;
using System.Runtime.InteropServices;
using BraraTia.ToolDevelopmentKit;

internal class SamplingrateConverter : Filter
{
	/// <summary>
	/// Stretch factor applied to rates, loop points and sizes; it stays 1.0 unless the loop length
	/// is odd.
	/// </summary>
	private double ratio = 1.0;

	private int outputFrameCount;

	[DllImport("WaveCodec.dll", EntryPoint = "Resample")]
	private static extern void Resample(IntPtr output, int outputFrameCount, out int resultOutputFrames, out int resultInputFrames, IntPtr input, int inputFrameCount, int loopStartFrame, int samplingRate);

	private InputConnectionPoint Input => base.Inputs[0];

	private WaveStreamInformation InputStreamInformation => base.Inputs[0].StreamInformation;

	private WaveStreamInformation OutputStreamInformation => base.Outputs[0].StreamInformation;

	private WaveFormat InputFormat => base.Inputs[0].StreamInformation.Format;

	private WaveFormat OutputFormat => base.Outputs[0].StreamInformation.Format;

	public SamplingrateConverter()
		: base(new InputConnectionPoint())
	{
	}

	protected override void ValidateInputs(InputConnectionPoint[] inputs)
	{
		Ensure.Operation.True(inputs[0].StreamInformation.Format.ChannelCount == 1, "InputChannel for SamplingrateConverter must be 1.");
	}

	protected override OutputConnectionPoint[] CreateOutputs()
	{
		if (this.InputFormat.HasLoop)
		{
			int loopFrameCount = this.InputFormat.LoopEndFrame - this.InputFormat.LoopStartFrame;
			if (loopFrameCount % 2 != 0)
			{
				// Example: loop from 10 to 15 is 5 frames, ratio 6/5 = 1.2; the rate 32000 becomes
				// 38400, and the loop points become 12 and 18, a 6-frame loop.
				this.ratio = (double)(loopFrameCount + 1) / (double)loopFrameCount;
				// Ceiling keeps sizes from shrinking below the scaled content: 101 frames at ratio
				// 1.2 gives ceil(121.2) = 122.
				this.outputFrameCount = this.ScaleCeiling(this.InputStreamInformation.FrameCount);
				int outputLength = this.ScaleCeiling(this.InputStreamInformation.Length);
				return new OutputConnectionPoint[1]
				{
					new OutputConnectionPoint(new WaveStreamInformation(outputLength, this.outputFrameCount, this.CreateOutputFormat()))
				};
			}
		}
		return new OutputConnectionPoint[1]
		{
			new OutputConnectionPoint(new WaveStreamInformation(this.InputStreamInformation.Length, this.InputStreamInformation.FrameCount, this.CreateOutputFormat()))
		};
	}

	protected override void Process(InputConnectionPoint input, Packet packet)
	{
		if (!this.InputFormat.HasLoop)
		{
			// Without a loop there is nothing to even out, so the original packet goes through
			// untouched.
			this.SendToAll(packet);
			return;
		}
		int outputLength = this.ScaleCeiling(packet.Samples.Length);
		byte[] buffer = new byte[outputLength];
		Packet outputPacket = Packet.Create(buffer);
		GCHandle inputHandle = GCHandle.Alloc(packet.Samples, GCHandleType.Pinned);
		GCHandle outputHandle = GCHandle.Alloc(outputPacket.Samples, GCHandleType.Pinned);
		try
		{
			int inputFrameCount = packet.Samples.Length / this.InputFormat.FrameLength;
			SamplingrateConverter.Resample(outputHandle.AddrOfPinnedObject(), outputLength / this.OutputFormat.FrameLength, out int resultOutputFrames, out int resultInputFrames, inputHandle.AddrOfPinnedObject(), inputFrameCount, this.InputFormat.LoopStartFrame, this.InputFormat.SamplingRate);
			this.SendToAll(outputPacket);
		}
		finally
		{
			inputHandle.Free();
			outputHandle.Free();
		}
	}

	private WaveFormat CreateOutputFormat()
	{
		if (!this.InputFormat.HasLoop)
		{
			return new WaveFormat(this.InputFormat);
		}
		return new WaveFormat(this.InputFormat)
		{
			SamplingRate = this.ScaleRound(this.InputFormat.SamplingRate),
			LoopStartFrame = this.ScaleRound(this.InputFormat.LoopStartFrame),
			LoopEndFrame = this.ScaleRound(this.InputFormat.LoopEndFrame)
		};
	}

	/// <summary>
	/// Rounds half up, used for rates and loop positions: 15 * 1.2 + 0.5 = 18.5, floored to 18.
	/// </summary>
	private int ScaleRound(int value)
	{
		return (int)Math.Floor((double)value * this.ratio + 0.5);
	}

	/// <summary>
	/// Rounds up, used for buffer sizes and frame counts so the resampled data always fits.
	/// </summary>
	private int ScaleCeiling(int value)
	{
		return (int)Math.Ceiling((double)value * this.ratio);
	}
}
