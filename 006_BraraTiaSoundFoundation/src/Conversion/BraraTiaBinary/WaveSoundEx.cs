/*
 * Keeps a wave sound's index in its parameter collection under a fixed key during conversion and
 * adds the parameter on first access.
 */
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public static class WaveSoundEx
    {
        /// <summary>
        /// Returns uint.MaxValue when no index has been set, so callers can tell an unassigned
        /// sound from index 0.
        /// </summary>
        public static uint GetIndex(this WaveSound waveSound)
        {
            Ensure.Argument.NotNull(waveSound);

            if (!waveSound.Parameters.ContainsKey("WaveSoundIndex@Temporary"))
            {
                waveSound.Parameters.AddValue(
                    "WaveSoundIndex@Temporary",
                    new UIntParameterValue(uint.MaxValue));
            }

            return (uint)waveSound.Parameters["WaveSoundIndex@Temporary"].Value;
        }

        public static void SetIndex(this WaveSound waveSound, uint value)
        {
            Ensure.Argument.NotNull(waveSound);

            // The default added here is replaced by the assignment below, so no getter ever sees
            // it.
            if (!waveSound.Parameters.ContainsKey("WaveSoundIndex@Temporary"))
            {
                waveSound.Parameters.AddValue(
                    "WaveSoundIndex@Temporary",
                    new UIntParameterValue());
            }

            waveSound.Parameters["WaveSoundIndex@Temporary"].Value = value;
        }
    }
}
