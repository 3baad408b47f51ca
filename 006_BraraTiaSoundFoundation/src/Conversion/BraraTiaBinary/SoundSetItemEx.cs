/*
 * Stores conversion-time values for a sound set item in its parameter collection: an item ID, a
 * string ID, a set of attached groups and a used flag. Each accessor first adds its parameter with
 * a default if the key is absent, so a getter on a fresh item returns that default instead of
 * failing. A getter and its setter must use the same key string, because the key is the only link
 * between them.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    static class SoundSetItemEx
    {
        /// <summary>
        /// Returns ItemID.InvalidValue until SetID has stored an ID for this item.
        /// </summary>
        public static ItemID GetID(this SoundSetItem soundSetItem)
        {
            Ensure.Argument.NotNull(soundSetItem);

            if (!soundSetItem.Parameters.ContainsKey("ID@Temporary"))
            {
                soundSetItem.Parameters.AddValue(
                    "ID@Temporary",
                    new ObjectParameterValue<ItemID>(ItemID.InvalidValue));
            }

            return (ItemID)soundSetItem.Parameters["ID@Temporary"].Value;
        }

        public static void SetID(this SoundSetItem soundSetItem, ItemID value)
        {
            Ensure.Argument.NotNull(soundSetItem);

            if (!soundSetItem.Parameters.ContainsKey("ID@Temporary"))
            {
                soundSetItem.Parameters.AddValue(
                    "ID@Temporary",
                    new ObjectParameterValue<ItemID>(ItemID.InvalidValue));
            }

            soundSetItem.Parameters["ID@Temporary"].Value = value;
        }

        /// <summary>
        /// Returns uint.MaxValue as the unset marker until SetStringID stores a value.
        /// </summary>
        public static uint GetStringID(this SoundSetItem soundSetItem)
        {
            Ensure.Argument.NotNull(soundSetItem);

            if (!soundSetItem.Parameters.ContainsKey("StringID@Temporary"))
            {
                soundSetItem.Parameters.AddValue(
                    "StringID@Temporary",
                    new UIntParameterValue(uint.MaxValue));
            }

            return (uint)soundSetItem.Parameters["StringID@Temporary"].Value;
        }

        public static void SetStringID(this SoundSetItem soundSetItem, uint value)
        {
            Ensure.Argument.NotNull(soundSetItem);

            // The default added here differs from the one in GetStringID, but the assignment below
            // overwrites it at once, so only the stored value is ever read.
            if (!soundSetItem.Parameters.ContainsKey("StringID@Temporary"))
            {
                soundSetItem.Parameters.AddValue(
                    "StringID@Temporary",
                    new UIntParameterValue());
            }

            soundSetItem.Parameters["StringID@Temporary"].Value = value;
        }

        /// <summary>
        /// The backing HashSet keeps a single entry for groups that Group's equality treats as the
        /// same, so adding the same group twice has no extra effect.
        /// </summary>
        public static ICollection<Group> GetAttachedGroups(this SoundSetItem soundSetItem)
        {
            Ensure.Argument.NotNull(soundSetItem);

            if (!soundSetItem.Parameters.ContainsKey("AttachedGroups@Temporary"))
            {
                soundSetItem.Parameters.AddValue(
                    "AttachedGroups@Temporary",
                    new ObjectParameterValue<HashSet<Group>>(new HashSet<Group>()));
            }

            // The `as` cast yields null instead of an exception if the stored value is not a group
            // collection.
            return soundSetItem.Parameters["AttachedGroups@Temporary"].Value as ICollection<Group>;
        }

        /// <summary>
        /// An item counts as unused (false) until SetIsUsed marks it otherwise.
        /// </summary>
        public static bool GetIsUsed(this SoundSetItem soundSetItem)
        {
            Ensure.Argument.NotNull(soundSetItem);

            if (!soundSetItem.Parameters.ContainsKey("IsUsed@Temporary"))
            {
                soundSetItem.Parameters.AddValue(
                    "IsUsed@Temporary",
                    new BoolParameterValue(false));
            }

            return (bool)soundSetItem.Parameters["IsUsed@Temporary"].Value;
        }

        public static void SetIsUsed(this SoundSetItem soundSetItem, bool isUsed)
        {
            Ensure.Argument.NotNull(soundSetItem);

            if (!soundSetItem.Parameters.ContainsKey("IsUsed@Temporary"))
            {
                soundSetItem.Parameters.AddValue(
                    "IsUsed@Temporary",
                    new BoolParameterValue(false));
            }

            soundSetItem.Parameters["IsUsed@Temporary"].Value = isUsed;
        }
    }
}
