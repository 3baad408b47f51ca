/*
 * Extension methods on Group that support binary conversion by flattening a group's contents and
 * keeping per-group scratch state. GetAllItems walks nested groups depth-first and throws if a
 * group reaches itself again. GetAllItemTargets expands each resulting item into sequence sounds,
 * banks, wave sound sets and wave archives, filtered by the item's register type and deduplicated
 * across the whole walk. AutoSharedWaveArchiveIncludes and IsEmbeddedWaveSharing use that
 * expansion to find "(AutoShared)" wave archive references. Scratch values live in
 * group.Parameters under "@Temporary" keys and are created on first access, so either getter or
 * setter may be called first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation;
using BraraTia.SoundFoundation.Resources;
using BraraTia.SoundFoundation.Core.Collections;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal static class GroupEx
    {
        public static bool IsEmbeddedWaveSharing(this Group group)
        {
            Ensure.Argument.NotNull(group);

            //AutoShared以外はEmbeddedで共有できない
            if (group.OutputType != GroupOutputType.Embedded)
            {
                 // A group that is not embedded returns false without enumerating its items.
                 return false;
            }

            return group.AutoSharedWaveArchiveIncludes();
        }

        public static WaveArchive GetTargetWaveArchive(this Group group)
        {
            Ensure.Argument.NotNull(group);

            // 変換時に使用するだけなので、存在しない場合は生成して通す
            if (!group.Parameters.ContainsKey("TargetWaveArchive@Temporary"))
            {
                // Reading before any SetTargetWaveArchive still adds the key, and the result is
                // the fresh parameter's value cast with as, so anything that is not a WaveArchive
                // comes back as null.
                group.Parameters.AddValue("TargetWaveArchive@Temporary", new ObjectParameterValue<WaveArchive>());
            }

            return group.Parameters["TargetWaveArchive@Temporary"].Value as WaveArchive;
        }

        public static void SetTargetWaveArchive(this Group group, WaveArchive value)
        {
            Ensure.Argument.NotNull(group);
            Ensure.Argument.NotNull(value);

            // 変換時に使用するだけなので、存在しない場合は生成して通す
            if (!group.Parameters.ContainsKey("TargetWaveArchive@Temporary"))
            {
                // The key is created here too, so the setter does not depend on the getter having
                // run first.
                group.Parameters.AddValue("TargetWaveArchive@Temporary", new ObjectParameterValue<WaveArchive>());
            }

            group.Parameters["TargetWaveArchive@Temporary"].Value = value;
        }

        public static IList<ComponentFile> GetItemFiles(this Group group)
        {
            Ensure.Argument.NotNull(group);

            if (!group.Parameters.ContainsKey("GroupItemFiles@Temporary"))
            {
                // On first access an empty NumberedList is stored, and later calls return whatever
                // that parameter then holds.
                group.Parameters.AddValue("GroupItemFiles@Temporary", new ObjectParameterValue<IList<ComponentFile>>(new NumberedList<ComponentFile>()));
            }

            return group.Parameters["GroupItemFiles@Temporary"].Value as IList<ComponentFile>;
        }

        public static IEnumerable<GroupItem> GetAllItems(this Group group)
        {
            // The top group is both the owner named in loop errors and the starting point, with an
            // empty path set.
            return GetAllItems(group, group, new HashSet<Group>());
        }

        public static IEnumerable<SoundSetItem> GetAllItemTargets(this Group group)
        {
            // One set is shared by every item of this group, so a target reached through several
            // items or paths is yielded once.
            HashSet<SoundSetItem> enumeratedItems = new HashSet<SoundSetItem>();

            foreach (GroupItem groupItem in group.GetAllItems())
            {
                if (groupItem.Target is WaveSoundSet)
                {
                    // The top-level group is passed so that wave archives are resolved by its
                    // name, even for items that came from nested groups.
                    foreach (SoundSetItem soundSetItem in GetAllItemTargets(groupItem.Target as WaveSoundSet, groupItem.RegisterType, group, enumeratedItems))
                    {
                        yield return soundSetItem;
                    }
                }
                else if (groupItem.Target is SoundSetBank)
                {
                    foreach (SoundSetItem soundSetItem in GetAllItemTargets(groupItem.Target as SoundSetBank, groupItem.RegisterType, group, enumeratedItems))
                    {
                        yield return soundSetItem;
                    }
                    continue;
                }
                else if (groupItem.Target is SequenceSound)
                {
                    foreach (SoundSetItem soundSetItem in GetAllItemTargets(groupItem.Target as SequenceSound, groupItem.RegisterType, group, enumeratedItems))
                    {
                        yield return soundSetItem;
                    }
                    continue;
                }
                else if (groupItem.Target is SequenceSoundSet)
                {
                    foreach (SoundSetItem soundSetItem in GetAllItemTargets(groupItem.Target as SequenceSoundSet, groupItem.RegisterType, group, enumeratedItems))
                    {
                        yield return soundSetItem;
                    }
                    continue;
                }
                else if (groupItem.Target is WaveArchive)
                {
                    foreach (SoundSetItem soundSetItem in GetAllItemTargets(groupItem.Target as WaveArchive, groupItem.RegisterType, enumeratedItems))
                    {
                        yield return soundSetItem;
                    }
                    continue;
                }
            }
        }

        public static bool AutoSharedWaveArchiveIncludes(this Group group)
        {
            Ensure.Argument.NotNull(group);

            foreach (var item in group.GetAllItemTargets())
            {
                // Items whose IsHierarchyEnabled is false are ignored, so a disabled bank cannot
                // make the group count as auto-shared.
                if (!item.IsHierarchyEnabled) continue;

                string waveArchiveRef = String.Empty;
                bool branchRet = false;
                if (item is WaveSoundSet)
                {
                    waveArchiveRef = (item as WaveSoundSet).WaveArchiveReference;
                }
                else if (item is SoundSetBank)
                {
                    waveArchiveRef = (item as SoundSetBank).WaveArchiveReference;
                }
                else if (item is Group)
                {
                    // A nested Group item is checked recursively, and the loop stops at the first
                    // match.
                    branchRet |= (item as Group).AutoSharedWaveArchiveIncludes();
                }

                if (waveArchiveRef == "(AutoShared)")
                    return true;
                if (branchRet)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The iterator is lazy, so the loop check and its exception happen while the caller
        /// enumerates, not when this is called.
        /// </summary>
        private static IEnumerable<GroupItem> GetAllItems(Group ownerGroup, Group group, HashSet<Group> groupStack)
        {
            if (groupStack.Contains(group))
            {
                // Example: if A contains B and B contains A, enumerating A reaches A a second time
                // while it is still in the set, and this throws with the names of the owner and
                // the repeated group.
                throw new Exception(string.Format(MessageResource.Message_LoopGroupReferenceDetected, ownerGroup.Name, group.Name));
            }

            // groupStack holds only the current path, and the group is removed after its children
            // are done. A group reached through two sibling paths, such as A→B→D and A→C→D, is
            // therefore listed twice without an error.
            groupStack.Add(group);

            foreach (GroupItem childGroupItem in group.Children)
            {
                if (!(childGroupItem.Target is Group))
                {
                    // Non-group items are yielded as they are, and their targets are expanded
                    // later by GetAllItemTargets.
                    yield return childGroupItem;
                    continue;
                }

                Group targetGroup = childGroupItem.Target as Group;

                //groupItemが属するグループではなく、対象のグループを起点として列挙する
                foreach (GroupItem item in GetAllItems(ownerGroup, targetGroup, groupStack))
                {
                    yield return item;
                }
            }

            groupStack.Remove(group);
        }

        private static IEnumerable<SoundSetItem> GetAllItemTargets(SequenceSoundSet sequenceSoundSet, GroupItemRegisterType registerType, Group group, HashSet<SoundSetItem> enumeratedItems)
        {
            // A sequence sound set contributes only through its child sequence sounds.
            foreach (SequenceSound sequenceSound in sequenceSoundSet.Children)
            {
                foreach (SoundSetItem output in GetAllItemTargets(sequenceSound, registerType, group, enumeratedItems))
                {
                    yield return output;
                }
            }
        }

        private static IEnumerable<SoundSetItem> GetAllItemTargets(SequenceSound sequenceSound, GroupItemRegisterType registerType, Group group, HashSet<SoundSetItem> enumeratedItems)
        {
            // The register type decides only whether the sound itself is yielded. Its banks are
            // still visited below, so a register type covering only wave archives can still reach
            // archives through this sound.
            if (GroupItemRegisterTypeEx.SequenceIncludes(registerType) && !enumeratedItems.Contains(sequenceSound))
            {
                enumeratedItems.Add(sequenceSound);

                yield return sequenceSound;
            }

            // Descent into the banks runs even when this sound was already enumerated, and the set
            // then filters out repeats.
            foreach (SoundSetBank soundSetBank in sequenceSound.SoundSetBanks)
            {
                foreach (SoundSetItem output in GetAllItemTargets(soundSetBank, registerType, group, enumeratedItems))
                {
                    yield return output;
                }
            }
        }

        private static IEnumerable<SoundSetItem> GetAllItemTargets(SoundSetBank soundSetBank, GroupItemRegisterType registerType, Group group, HashSet<SoundSetItem> enumeratedItems)
        {
            // Example: when two sequence sounds share one bank, the first visit adds and yields
            // it, and the second visit skips the yield but still looks up its wave archive.
            if (GroupItemRegisterTypeEx.BankIncludes(registerType) && !enumeratedItems.Contains(soundSetBank))
            {
                enumeratedItems.Add(soundSetBank);

                yield return soundSetBank;
            }

            // The wave archive is the one the bank gives for this group's name, and a null result
            // adds nothing.
            WaveArchive waveArchive = soundSetBank.GetWaveArchiveForGroup(group.Name);
            if (waveArchive != null)
            {
                foreach (SoundSetItem output in GetAllItemTargets(waveArchive, registerType, enumeratedItems))
                {
                    yield return output;
                }
            }
        }

        private static IEnumerable<SoundSetItem> GetAllItemTargets(WaveSoundSet waveSoundSet, GroupItemRegisterType registerType, Group group, HashSet<SoundSetItem> enumeratedItems)
        {
            // The same pattern as for banks applies: the set is yielded only when its register
            // type includes wave sound sets and it has not been seen before.
            if (GroupItemRegisterTypeEx.WaveSoundSetIncludes(registerType) && !enumeratedItems.Contains(waveSoundSet))
            {
                enumeratedItems.Add(waveSoundSet);

                yield return waveSoundSet;
            }

            // The wave archive lookup is keyed by the top-level group's name, which the caller
            // passes as group.
            WaveArchive waveArchive = waveSoundSet.GetWaveArchiveForGroup(group.Name);
            if (waveArchive != null)
            {
                foreach (SoundSetItem output in GetAllItemTargets(waveArchive, registerType, enumeratedItems))
                {
                    yield return output;
                }
            }
        }

        private static IEnumerable<SoundSetItem> GetAllItemTargets(WaveArchive waveArchive, GroupItemRegisterType registerType, HashSet<SoundSetItem> enumeratedItems)
        {
            // When the register type excludes wave archives, the archive is neither yielded nor
            // recorded, so a later item whose register type does include archives can still yield
            // it.
            if (!GroupItemRegisterTypeEx.WaveArchiveIncludes(registerType)) yield break;

            if (!enumeratedItems.Contains(waveArchive))
            {
                enumeratedItems.Add(waveArchive);

                yield return waveArchive;
            }
        }
    }
}
