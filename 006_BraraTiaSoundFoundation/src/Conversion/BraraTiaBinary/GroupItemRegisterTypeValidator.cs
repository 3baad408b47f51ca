/*
 * Works out which register types a group item's target allows, then rejects the item's
 * RegisterType in three cases. It fails if the type shares no flag with the allowed ones. It fails
 * if it registers only the wave archive of a set or bank whose archive is automatic. It fails if
 * it registers wave archives without banks for sequences whose banks use an automatic archive. The
 * checks run in that order, the first failure returns its message, and otherwise NoError is
 * returned.
 */
using System.Linq;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// Checks that a group item registers something of its target (GroupEx walks a sequence to its
    /// banks, a bank or wave sound set to its wave archive), and that an automatic wave archive is
    /// not registered without the item it is made for.
    /// </summary>
    internal static class GroupItemRegisterTypeValidator
    {
        public static ValidationResult Validate(GroupItem groupItem)
        {
            GroupItemRegisterType type = groupItem.RegisterType;
            Component target = groupItem.Target;
            // Targets other than the kinds listed below keep All, so only the sequence rule can
            // reject them.
            GroupItemRegisterType usable = GroupItemRegisterType.All;
            bool autoWaveArchive = false;
            bool bankAutoWaveArchive = false;

            if (target is WaveArchive)
            {
                usable = GroupItemRegisterType.OnlyWaveArchive;
            }
            else if (target is WaveSoundSet)
            {
                usable = GroupItemRegisterType.OnlyWaveSoundSet | GroupItemRegisterType.OnlyWaveArchive;
                autoWaveArchive = WaveArchiveConsts.IsConstValue((target as WaveSoundSet).WaveArchiveReference);
            }
            else if (target is SoundSetBank)
            {
                usable = GroupItemRegisterType.OnlyBank | GroupItemRegisterType.OnlyWaveArchive;
                autoWaveArchive = WaveArchiveConsts.IsConstValue((target as SoundSetBank).WaveArchiveReference);
            }
            else if (target is SequenceSound || target is SequenceSoundSet)
            {
                // A SequenceSoundSet is judged by its direct SequenceSound children; with none,
                // bankAutoWaveArchive stays false and the sequence rule never applies.
                var sounds = target is SequenceSound ? new[] { target as SequenceSound } : target.Children.OfType<SequenceSound>().ToArray();
                bankAutoWaveArchive = sounds.SelectMany(s => s.SoundSetBanks).Any(b => WaveArchiveConsts.IsConstValue(b.WaveArchiveReference));
            }

            if ((type & usable) == 0)
            {
                return new ValidationResult(false, MessageResource.Message_InvalidGroupItemRegisterType);
            }

            // (type & usable) is the part of the type that counts for this target. For a wave
            // sound set with an automatic archive, OnlyWaveArchive alone fails here, while
            // OnlyWaveSoundSet | OnlyWaveArchive passes because the masked value then differs from
            // OnlyWaveArchive.
            if (autoWaveArchive && (type & usable) == GroupItemRegisterType.OnlyWaveArchive)
            {
                return new ValidationResult(false, MessageResource.Message_InvalidGroupItemRegisterTypeForAutoWaveArchive);
            }

            if (bankAutoWaveArchive && type.WaveArchiveIncludes() && !type.BankIncludes())
            {
                return new ValidationResult(false, MessageResource.Message_InvalidGroupItemRegisterTypeForSequenceSoundBankAutoWaveArchive);
            }

            return ValidationResult.NoError;
        }
    }
}
