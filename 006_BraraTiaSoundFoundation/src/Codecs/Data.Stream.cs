/*
 * Block layout of a stream: a uniform block size in samples and bytes and a block count, plus
 * separate sample, byte and padded-byte sizes for the last block.
 */
namespace BraraTia.SoundFoundation.Codecs
{
    public struct StreamBlockInformation
    {
        public int BlockSamples;
        public int BlockCount;
        public int BlockByte;

        public int LastBlockSamples;
        public int LastBlockByte;
        public int LastBlockPaddedByte;
        /// <summary>
        /// Copies all six fields into a new WaveStreamData.
        /// </summary>
        public WaveStreamData ToWaveStreamData()
        {
            return new WaveStreamData()
            {
                BlockByte = BlockByte,
                BlockCount = BlockCount,
                BlockSamples = BlockSamples,
                LastBlockByte = LastBlockByte,
                LastBlockPaddedByte = LastBlockPaddedByte,
                LastBlockSamples = LastBlockSamples
            };
        }
    }
}
