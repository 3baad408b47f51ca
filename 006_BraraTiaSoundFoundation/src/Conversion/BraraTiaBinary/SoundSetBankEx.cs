/*
 * Keeps a table of wave archives keyed by group name in a bank's parameters and works out which
 * archive a group uses. The table is created empty on first access and is consulted only when the
 * bank's TargetWaveArchive is null.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    static class SoundSetBankEx
    {
        public static IDictionary<string, WaveArchive> GetWaveArchiveDictionary(this SoundSetBank soundSetBank)
        {
            Ensure.Argument.NotNull(soundSetBank);

            if (!soundSetBank.Parameters.ContainsKey("TargetWaveArchive@Temporary"))
            {
                soundSetBank.Parameters.AddValue(
                    "TargetWaveArchive@Temporary",
                    new ObjectParameterValue<IDictionary<string, WaveArchive>>(
                        new Dictionary<string, WaveArchive>()));
            }

            // The `as` cast gives null instead of throwing if a different kind of object was
            // stored under this key.
            return soundSetBank.Parameters["TargetWaveArchive@Temporary"].Value
                as IDictionary<string, WaveArchive>;
        }

        public static WaveArchive GetWaveArchiveForGroup(this SoundSetBank soundSetBank, string groupName)
        {
            Ensure.Argument.NotNull(soundSetBank);
            Ensure.Argument.NotNull(groupName);

            // An archive set directly on the bank overrides every per-group entry.
            if (soundSetBank.TargetWaveArchive != null)
            {
                return soundSetBank.TargetWaveArchive;
            }

            // Example: with entries "G1"→B and ""→A, group "G1" gets B and "G2" gets A; without
            // the empty-string entry, "G2" gets null.
            var waveArchiveDictionary = soundSetBank.GetWaveArchiveDictionary();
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
