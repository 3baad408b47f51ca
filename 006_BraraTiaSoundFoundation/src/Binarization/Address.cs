namespace BraraTia.SoundFoundation.Binarization
{
    /// <summary>
    /// An offset or size slot of a binary file; ObjectWriter writes it as 32 bits.
    /// </summary>
    internal struct Address
    {
        public static readonly Address MaxValue = new Address(uint.MaxValue);

        private readonly ulong value;

        public Address(ulong value)
        {
            this.value = value;
        }

        public static explicit operator ulong(Address address)
        {
            return address.value;
        }
    }
}
