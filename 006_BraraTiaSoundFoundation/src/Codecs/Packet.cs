namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// A block of sample bytes passed between filters; an end-of-stream packet carries no bytes.
    /// </summary>
    internal class Packet
    {
        protected Packet(byte[] samples, bool isEndOfStream)
        {
            this.Samples = samples;
            this.IsEndOfStream = isEndOfStream;
        }

        public byte[] Samples { get; private set; }

        public bool IsEndOfStream { get; private set; }

        public static Packet Create(byte[] samples)
        {
            return new Packet(samples, false);
        }

        public static Packet CreateEndOfStreamPacket()
        {
            return new Packet(new byte[0], true);
        }
    }

    /// <summary>
    /// An encoded ADPCM packet with the seek information (block history samples) made with it.
    /// </summary>
    internal class AdpcmPacket : Packet
    {
        private AdpcmPacket(byte[] samples, byte[] seekInformation)
            : base(samples, false)
        {
            this.SeekInformation = seekInformation;
        }

        public byte[] SeekInformation { get; private set; }

        public static AdpcmPacket Create(byte[] samples, byte[] seekInformation)
        {
            return new AdpcmPacket(samples, seekInformation);
        }
    }
}
