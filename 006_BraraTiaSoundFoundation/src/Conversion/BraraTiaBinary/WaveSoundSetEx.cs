/*
 * Gives each wave sound set a table that maps group names to wave archives, held in its parameter
 * collection, and picks the archive a group uses. The table is added empty the first time it is
 * requested. Lookups read it only when the set's TargetWaveArchive is null.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    static class WaveSoundSetEx
    {
        public static IDictionary<string, WaveArchive> GetWaveArchiveDictionary(this WaveSoundSet waveSoundSet)
        {
            Ensure.Argument.NotNull(waveSoundSet);

            if (!waveSoundSet.Parameters.ContainsKey("TargetWaveArchive@Temporary"))
            {
                waveSoundSet.Parameters.AddValue(
                    "TargetWaveArchive@Temporary",
                    new ObjectParameterValue<IDictionary<string, WaveArchive>>(
                        new Dictionary<string, WaveArchive>()));
            }

            return waveSoundSet.Parameters["TargetWaveArchive@Temporary"].Value
                as IDictionary<string, WaveArchive>;
        }

        public static WaveArchive GetWaveArchiveForGroup(this WaveSoundSet waveSoundSet, string groupName)
        {
            Ensure.Argument.NotNull(waveSoundSet);
            Ensure.Argument.NotNull(groupName);

            // The set-wide target wins over any group-specific or default entry in the table.
            if (waveSoundSet.TargetWaveArchive != null)
            {
                return waveSoundSet.TargetWaveArchive;
            }

            // Example: with entries "A"→X and ""→Y, group "A" gets X and group "B" gets Y; with no
            // empty-string entry, group "B" gets null.
            var waveArchiveDictionary = waveSoundSet.GetWaveArchiveDictionary();
            WaveArchive waveArchive = null;
            // NOTE: グループに関連付けられたウェーブアーカイブがなければ、デフォルトに関連付けられた
            //       ウェーブアーカイブを返します。
            return waveArchiveDictionary.TryGetValue(groupName, out waveArchive)
                ? waveArchive
                : (waveArchiveDictionary.TryGetValue(string.Empty, out waveArchive)
                    ? waveArchive
                    : null);
        }
    }
}
