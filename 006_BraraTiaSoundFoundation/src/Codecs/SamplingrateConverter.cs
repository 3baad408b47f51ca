namespace BraraTia.SoundFoundation.Codecs;

using System;
using System.Runtime.InteropServices;
using BraraTia.ToolDevelopmentKit;

/// <summary>
/// Stretches looped single-channel audio by (n+1)/n when the loop spans an odd n frames, so the
/// loop becomes even. Example: a 99-frame loop gives ratio 100/99, and 32000 Hz becomes 32323 Hz.
/// </summary>
internal class SamplingrateConverter : Filter
{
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
			int num2 = this.InputFormat.LoopEndFrame - this.InputFormat.LoopStartFrame;
			if (num2 % 2 != 0)
			{
				this.ratio = (double)(num2 + 1) / (double)num2;
				// The counts are rounded up so the output buffer can hold every resampled frame.
				this.outputFrameCount = this.ScaleCeiling(this.InputStreamInformation.FrameCount);
				int num = this.ScaleCeiling(this.InputStreamInformation.Length);
				return new OutputConnectionPoint[1]
				{
					new OutputConnectionPoint(new WaveStreamInformation(num, this.outputFrameCount, this.CreateOutputFormat()))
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
		// Looped streams go through Resample even when the loop is already even, with ratio 1.0.
		if (!this.InputFormat.HasLoop)
		{
			this.SendToAll(packet);
			return;
		}
		int num = this.ScaleCeiling(packet.Samples.Length);
		byte[] buffer = new byte[num];
		Packet packet2 = Packet.Create(buffer);
		GCHandle A_ = GCHandle.Alloc(packet.Samples, GCHandleType.Pinned);
		GCHandle A_2 = GCHandle.Alloc(packet2.Samples, GCHandleType.Pinned);
		try
		{
			int num2 = packet.Samples.Length / this.InputFormat.FrameLength;
			SamplingrateConverter.Resample(A_2.AddrOfPinnedObject(), num / this.OutputFormat.FrameLength, out int resultOutputFrames, out int resultInputFrames, A_.AddrOfPinnedObject(), num2, this.InputFormat.LoopStartFrame, this.InputFormat.SamplingRate);
			this.SendToAll(packet2);
		}
		finally
		{
			A_.Free();
			A_2.Free();
		}
	}

	private WaveFormat CreateOutputFormat()
	{
		if (!this.InputFormat.HasLoop)
		{
			return new WaveFormat(this.InputFormat);
		}
		// Raising the rate by the same ratio keeps the duration and pitch. The loop points are
		// rounded to the nearest frame.
		return new WaveFormat(this.InputFormat)
		{
			SamplingRate = this.ScaleRound(this.InputFormat.SamplingRate),
			LoopStartFrame = this.ScaleRound(this.InputFormat.LoopStartFrame),
			LoopEndFrame = this.ScaleRound(this.InputFormat.LoopEndFrame)
		};
	}

	private int ScaleRound(int value)
	{
		// Rounds half up, so for example 2.5 becomes 3.
		return (int)Math.Floor((double)value * this.ratio + 0.5);
	}

	private int ScaleCeiling(int value)
	{
		return (int)Math.Ceiling((double)value * this.ratio);
	}
}
