/*
 * Stores two per-sound conversion results, the sequence start offset and the track allocation
 * flags, as temporary entries in the sound's parameter collection. Each entry is created on first
 * access, and the getter and setter for a value share the same key string.
 */
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public static class SequenceSoundEx
    {
        /// <summary>
        /// When no value is stored, this creates one holding uint.MaxValue and leaves it in place.
        /// A read before any write therefore returns 4294967295.
        /// </summary>
        public static uint GetStartOffset(this SequenceSound sequenceSound)
        {
            Ensure.Argument.NotNull(sequenceSound);

            if (!sequenceSound.Parameters.ContainsKey("SequenceStartOffset@Temporary"))
            {
                var offsetParameter = new UIntParameterValue(uint.MaxValue);
                sequenceSound.Parameters.AddValue("SequenceStartOffset@Temporary", offsetParameter);
            }

            return (uint)sequenceSound.Parameters["SequenceStartOffset@Temporary"].Value;
        }
        /// <summary>
        /// The entry is created with the default UIntParameterValue only to be overwritten at once,
        /// so that default is never observed.
        /// </summary>
        public static void SetStartOffset(this SequenceSound sequenceSound, uint value)
        {
            Ensure.Argument.NotNull(sequenceSound);

            if (!sequenceSound.Parameters.ContainsKey("SequenceStartOffset@Temporary"))
            {
                var offsetParameter = new UIntParameterValue();
                sequenceSound.Parameters.AddValue("SequenceStartOffset@Temporary", offsetParameter);
            }

            sequenceSound.Parameters["SequenceStartOffset@Temporary"].Value = value;
        }

        /// <summary>
        /// The same pattern applies: an unset value reads as uint.MaxValue, with all 32 bits set.
        /// </summary>
        public static uint GetAllocateTrackFlags(this SequenceSound sequenceSound)
        {
            Ensure.Argument.NotNull(sequenceSound);

            if (!sequenceSound.Parameters.ContainsKey("SequenceAllocateTrackFlags@Temporary"))
            {
                var allocateTrackFlags = new UIntParameterValue(uint.MaxValue);
                sequenceSound.Parameters.AddValue("SequenceAllocateTrackFlags@Temporary", allocateTrackFlags);
            }

            return (uint)sequenceSound.Parameters["SequenceAllocateTrackFlags@Temporary"].Value;
        }
        /// <summary>
        /// SequenceSoundCompiler calls this after parsing its output, with the flags found at the
        /// start label.
        /// </summary>
        public static void SetAllocateTrackFlags(this SequenceSound sequenceSound, uint value)
        {
            Ensure.Argument.NotNull(sequenceSound);

            if (!sequenceSound.Parameters.ContainsKey("SequenceAllocateTrackFlags@Temporary"))
            {
                var allocateTrackFlags = new UIntParameterValue();
                sequenceSound.Parameters.AddValue("SequenceAllocateTrackFlags@Temporary", allocateTrackFlags);
            }

            sequenceSound.Parameters["SequenceAllocateTrackFlags@Temporary"].Value = value;
        }
    }
}
