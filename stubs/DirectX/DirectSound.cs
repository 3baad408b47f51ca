// A plain stand-in for Managed DirectX (Microsoft.DirectX / Microsoft.DirectX.DirectSound), a Windows sound device API no
// package serves. Only the members LibSoundBasic calls; buffers keep their bytes and position but play no sound.
using System;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectSound
{
    public enum CooperativeLevel { Priority = 2 }
    public enum WaveFormatTag : short { Pcm = 1 }
    public enum LockFlag { None = 0 }
    public enum BufferPlayFlags { Default = 0 }

    [Flags]
    public enum BufferDescriptionFlags
    {
        ControlFrequency = 0x20, ControlPan = 0x40, ControlVolume = 0x80,
        ControlPositionNotify = 0x100, GetCurrentPosition2 = 0x10000
    }

    public class WaveFormat
    {
        public WaveFormatTag FormatTag { get; set; }
        public short Channels { get; set; }
        public int SamplesPerSecond { get; set; }
        public int AverageBytesPerSecond { get; set; }
        public short BlockAlign { get; set; }
        public short BitsPerSample { get; set; }
    }

    public class BufferDescription
    {
        public BufferDescription(WaveFormat format) { Format = format; }
        public WaveFormat Format { get; set; }
        public BufferDescriptionFlags Flags { get; set; }
        public int BufferBytes { get; set; }
        public bool GlobalFocus { get; set; }
    }

    public class Device
    {
        public void SetCooperativeLevel(Control owner, CooperativeLevel level) { }
    }

    public class SecondaryBuffer : IDisposable
    {
        private byte[] data;
        private int position;

        public SecondaryBuffer(BufferDescription desc, Device device) { data = new byte[desc.BufferBytes]; }

        public void Write(int bufferStartingLocation, Array data, LockFlag flag)
        {
            Buffer.BlockCopy(data, 0, this.data, bufferStartingLocation, Math.Min(Buffer.ByteLength(data), this.data.Length - bufferStartingLocation));
        }

        public void SetCurrentPosition(int newPosition) { position = newPosition; }
        public void Play(int priority, BufferPlayFlags flags) { }
        public void Stop() { }

        /// <summary>
        /// Play and Stop do nothing here, and both cursors give the last SetCurrentPosition value,
        /// so they never advance; in DirectSound the play and write cursors move while the buffer
        /// plays.
        /// </summary>
        public void GetCurrentPosition(out int currentPlayPosition, out int currentWritePosition)
        {
            currentPlayPosition = currentWritePosition = position;
        }

        public void Dispose() { data = null; }
    }
}
