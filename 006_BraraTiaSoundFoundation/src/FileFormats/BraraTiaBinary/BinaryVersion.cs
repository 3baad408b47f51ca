namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    /// <summary>
    /// Version of a binary file, written as one 32-bit value: major in the top byte, then minor,
    /// micro and release (2.1.0.0 is 0x02010000).
    /// </summary>
    public struct BinaryVersion
    {
        public BinaryVersion(byte major, byte minor, byte micro, byte release)
            : this()
        {
            this.Major = major;
            this.Minor = minor;
            this.Micro = micro;
            this.Release = release;
        }

        public byte Major { get; private set; }
        public byte Minor { get; private set; }
        public byte Micro { get; private set; }
        public byte Release { get; private set; }

        public uint Value
        {
            get { return (uint)(this.Major << 24 | this.Minor << 16 | this.Micro << 8 | this.Release); }
        }
    }
}
