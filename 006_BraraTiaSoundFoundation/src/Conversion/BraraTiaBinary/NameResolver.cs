/*
 * Resolves names that project components refer to while a sound archive is converted. Each name is
 * looked up in a ComponentDictionary supplied at construction, and an ErrorLine is logged to
 * context.Logger when the target is absent, is not of the expected type, or is disabled.
 * NameResolver seals the two-argument RunInternal and forwards it to an abstract three-argument
 * overload, so every subclass receives the stored dictionary. Players and banks that resolve are
 * marked used, and groups are attached to their enabled item targets. Enabled wave sounds and
 * velocity regions are added to the item collection of the wave archive they reference.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// This is the base for the resolvers of one component type, and subclasses implement only the
    /// overload that takes the dictionary.
    /// </summary>
    internal abstract class NameResolver<TComponent> : ComponentProcessor<SoundArchiveContext, TComponent>
        where TComponent : Component
    {
        private ComponentDictionary _componentDictionary;

        public NameResolver(ComponentDictionary componentDictionary)
        {
            // Rejects a null dictionary through Ensure.Argument.NotNull, so subclasses index the
            // stored dictionary without null checks.
            Ensure.Argument.NotNull(componentDictionary);

            _componentDictionary = componentDictionary;
        }

        protected abstract void RunInternal(SoundArchiveContext context, ComponentDictionary componentDictionary, TComponent component);

        /// <summary>
        /// This is sealed, so derived resolvers override the three-argument form and always work
        /// against the dictionary passed at construction.
        /// </summary>
        protected sealed override void RunInternal(SoundArchiveContext context, TComponent component)
        {
            RunInternal(context, this._componentDictionary, component);
        }
    }

    internal class GroupNameResolver : NameResolver<Group>
    {
        public GroupNameResolver(ComponentDictionary componentDictionary)
            : base(componentDictionary)
        {
        }

        /// <summary>
        /// Runs two independent passes. The first reports group items whose Target is null, and the
        /// second attaches this group to each enabled item target.
        /// </summary>
        protected override void RunInternal(SoundArchiveContext context, ComponentDictionary componentDictionary, Group component)
        {
            // A missing target is only logged and the loop continues, so every unresolved item of
            // the group is reported.
            foreach (var item in component.GetAllItems())
            {
                if (item.Target == null)
                {
                    context.Logger.AddLine(new ErrorLine(
                        string.Format(MessageResource.Message_GroupItemTargetNotFound, item.TargetItemReference),
                        component));
                }
            }

            foreach (var soundSetItem in component.GetAllItemTargets())
            {
                // Targets whose IsHierarchyEnabled is false do not get this group attached.
                if (!soundSetItem.IsHierarchyEnabled)
                {
                    continue;
                }

                this.AddGroup(context, soundSetItem, component);
            }
        }

        /// <summary>
        /// Adds the group to the collection returned by GetAttachedGroups, so the same group never
        /// appears twice in it when the same target is reached more than once.
        /// </summary>
        private void AddGroup(SoundArchiveContext context, SoundSetItem soundSetItem, Group group)
        {
            ICollection<Group> groups = soundSetItem.GetAttachedGroups();

            // アタッチ済みなら何もしない
            if (groups.Contains(group))
            {
                return;
            }

            groups.Add(group);
        }
    }

    internal class SoundNameResolver<TComponent> : NameResolver<TComponent>
        where TComponent : Sound
    {
        public SoundNameResolver(ComponentDictionary componentDictionary)
            : base(componentDictionary)
        {
        }

        /// <summary>
        /// Marks the sound's referenced player as used. The same PlayerNotFound error is logged
        /// whether the name is absent, resolves to something other than a Player, or resolves to a
        /// disabled player, and in those cases no player is marked.
        /// </summary>
        protected override void RunInternal(SoundArchiveContext context, ComponentDictionary componentDictionary, TComponent component)
        {
            if (!componentDictionary.Contains(component.PlayerReference))
            {
                context.Logger.AddLine(new ErrorLine(
                    string.Format(MessageResource.Message_PlayerNotFound, component.PlayerReference),
                    component));
                return;
            }

            // Only the first component registered under the name is considered, and the as cast
            // yields null when that component is not a Player.
            var player = componentDictionary[component.PlayerReference][0] as Player;

            if (player == null || !player.IsEnabled)
            {
                context.Logger.AddLine(new ErrorLine(
                    string.Format(MessageResource.Message_PlayerNotFound, component.PlayerReference),
                    component));
                return;
            }

            player.SetIsUsed(true);
        }
    }

    internal class SequenceSoundNameResolver : SoundNameResolver<SequenceSound>
    {
        public SequenceSoundNameResolver(ComponentDictionary componentDictionary)
            : base(componentDictionary)
        {
        }

        /// <summary>
        /// Resolves the player through the base first, then each bank reference. A failed player
        /// lookup does not stop bank resolution, because the base returns only from its own method.
        /// </summary>
        protected override void RunInternal(SoundArchiveContext context, ComponentDictionary componentDictionary, SequenceSound component)
        {
            base.RunInternal(context, componentDictionary, component);

            foreach (var soundSetBankReference in component.SoundSetBankReferences)
            {
                if (!componentDictionary.Contains(soundSetBankReference.TargetName))
                {
                    context.Logger.AddLine(new ErrorLine(
                        string.Format(MessageResource.Message_BankNotFound, soundSetBankReference.TargetName),
                        component));
                    // Returning here rather than continuing leaves the remaining bank references
                    // of this sequence sound unchecked and unmarked.
                    return;
                }

                // As with players, only the first entry under the name is used, and a component
                // that is not a SoundSetBank yields null.
                var bank = componentDictionary[soundSetBankReference.TargetName][0] as SoundSetBank;

                if (bank == null || !bank.IsEnabled)
                {
                    context.Logger.AddLine(new ErrorLine(
                        string.Format(MessageResource.Message_BankNotFound, soundSetBankReference.TargetName),
                        component));
                    return;
                }

                bank.SetIsUsed(true);
            }
        }
    }

    internal class SoundSetBankNameResolver : NameResolver<SoundSetBank>
    {
        public SoundSetBankNameResolver(ComponentDictionary componentDictionary)
            : base(componentDictionary)
        {
        }

        /// <summary>
        /// Adds the enabled velocity regions of this bank to the item collection of the referenced
        /// wave archive, skipping any region already present.
        /// </summary>
        protected override void RunInternal(SoundArchiveContext context, ComponentDictionary componentDictionary, SoundSetBank component)
        {
            // References for which WaveArchiveConsts.IsConstValue returns true are not looked up,
            // logged or filled.
            if (WaveArchiveConsts.IsConstValue(component.WaveArchiveReference))
            {
                return;
            }

            WaveArchive waveArchive = this.SearchWaveArchive(componentDictionary, component);

            if (waveArchive == null || !waveArchive.IsEnabled)
            {
                context.Logger.AddLine(new ErrorLine(
                    string.Format(MessageResource.Message_WaveArchiveNotFound, component.WaveArchiveReference),
                    component));
                return;
            }

            // The bank must already be present in context.BankDictionary. Unlike a missing wave
            // archive, its absence is thrown as an exception instead of being logged.
            if (!context.BankDictionary.ContainsKey(component))
            {
                throw new System.Exception("internal error : bank not found.");
            }

            var itemList = waveArchive.GetItems();

            var bank = context.BankDictionary[component];
            // A region is added only when the region, its Parent and its Parent.Parent are all
            // enabled. For example, an enabled region whose Parent.Parent is disabled is skipped.
            foreach (var velocityRegion in bank.GetVelocityRegions())
            {
                if (!velocityRegion.IsEnabled)
                {
                    continue;
                }

                if (!velocityRegion.Parent.IsEnabled)
                {
                    continue;
                }

                if (!velocityRegion.Parent.Parent.IsEnabled)
                {
                    continue;
                }

                // This check keeps each region in the collection at most once across repeated
                // adds.
                if (itemList.Contains(velocityRegion))
                {
                    continue;
                }

                itemList.Add(velocityRegion);
            }
        }

        /// <summary>
        /// Returns null when the name is absent or its first entry is not a WaveArchive, and the
        /// caller handles null the same way as a disabled archive.
        /// </summary>
        private WaveArchive SearchWaveArchive(ComponentDictionary componentDictionary, SoundSetBank soundSetBank)
        {
            if (!componentDictionary.Contains(soundSetBank.WaveArchiveReference))
            {
                return null;
            }

            return componentDictionary[soundSetBank.WaveArchiveReference][0] as WaveArchive;
        }
    }

    internal class WaveSoundSetNameResolver : NameResolver<WaveSoundSet>
    {
        public WaveSoundSetNameResolver(ComponentDictionary componentDictionary)
            : base(componentDictionary)
        {
        }

        /// <summary>
        /// Follows the same flow as the bank resolver, but the items come directly from the set's
        /// Children and no context dictionary is consulted.
        /// </summary>
        protected override void RunInternal(SoundArchiveContext context, ComponentDictionary componentDictionary, WaveSoundSet component)
        {
            if (WaveArchiveConsts.IsConstValue(component.WaveArchiveReference))
            {
                return;
            }

            WaveArchive waveArchive = this.SearchWaveArchive(componentDictionary, component);

            if (waveArchive == null || !waveArchive.IsEnabled)
            {
                context.Logger.AddLine(new ErrorLine(
                    string.Format(MessageResource.Message_WaveArchiveNotFound, component.WaveArchiveReference),
                    component));
                return;
            }

            var itemList = waveArchive.GetItems();

            foreach (var waveSoundOrSub in component.Children)
            {
                // Every child is expected to be a WaveSound, since the direct cast throws
                // InvalidCastException for any other type.
                var waveSound = (WaveSound)waveSoundOrSub;

                if (!waveSound.IsEnabled)
                {
                    continue;
                }

                // Wave sounds already in the archive's collection are skipped, so each appears in
                // it once.
                if (itemList.Contains(waveSound))
                {
                    continue;
                }

                itemList.Add(waveSound);
            }
        }

        /// <summary>
        /// Like the bank version, this returns null for an absent name or for a first entry that is
        /// not a WaveArchive.
        /// </summary>
        private WaveArchive SearchWaveArchive(ComponentDictionary componentDictionary, WaveSoundSet waveSoundSet)
        {
            if (!componentDictionary.Contains(waveSoundSet.WaveArchiveReference))
            {
                return null;
            }

            return componentDictionary[waveSoundSet.WaveArchiveReference][0] as WaveArchive;
        }
    }
}
