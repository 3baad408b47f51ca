/*
 * Holds the state for a sound archive conversion: the settings, the project, one name-keyed list
 * per item kind, and a map from SoundSetBank to Bank. Each typed list raises CollectionChanged
 * when an item is added, and OnItemChanged copies that item into a combined list exposed as
 * AllItems. The string-table list is not subscribed, so its items stay out of AllItems. Project
 * starts null and has to be assigned before code that reads it runs; StreamSoundOutputFactory
 * reads Project.ExternalFileOutputDirectoryPath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Collections;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public class SoundArchiveContext : ComponentContext
    {
        /// <summary>
        /// Keys each list by the item's Name, so lookups in the public IKeyedList views go by name.
        /// The list is built on an ObservableList, and that is what raises the CollectionChanged
        /// events the constructor subscribes to.
        /// </summary>
        private class ItemList<TItem> : KeyedListDecorator<string, TItem> where TItem : SoundSetItem
        {
            private static string GetItemKey(TItem item)
            {
                return item.Name;
            }

            public ItemList()
                : base(new ObservableList<TItem>(), GetItemKey)
            {
            }
        }

        private SoundProjectConversionSettings mSettings;
        private SoundProject mProject;

        private ItemList<StreamSound> mStreamSounds = new ItemList<StreamSound>();
        private ItemList<WaveSound> mWaveSounds = new ItemList<WaveSound>();
        private ItemList<SequenceSound> mSequenceSounds = new ItemList<SequenceSound>();

        private ItemList<WaveSoundSet> mWaveSoundSets = new ItemList<WaveSoundSet>();
        private ItemList<SequenceSoundSet> mSequenceSoundSets = new ItemList<SequenceSoundSet>();
        private ItemList<SoundSetBank> mSoundSetBanks = new ItemList<SoundSetBank>();

        private ItemList<WaveArchive> mWaveArchives = new ItemList<WaveArchive>();
        private ItemList<Player> mPlayers = new ItemList<Player>();
        private ItemList<Group> mGroups = new ItemList<Group>();

        /// <summary>
        /// Fed only by OnItemChanged. It uses one name key across every item kind, so a stream
        /// sound and a player share the same key space here.
        /// </summary>
        private ItemList<SoundSetItem> mAllItems = new ItemList<SoundSetItem>();
        /// <summary>
        /// No handler is attached to this list, so adding to StringTableItems never changes
        /// AllItems.
        /// </summary>
        private ItemList<SoundSetItem> mStringTableItems = new ItemList<SoundSetItem>();

        private Dictionary<SoundSetBank, Bank> mBankDictionary = new Dictionary<SoundSetBank, Bank>();

        /// <summary>
        /// Only settings is null-checked here; traits goes to the base constructor unchecked.
        /// </summary>
        public SoundArchiveContext(SoundProjectConversionTraits traits, SoundProjectConversionSettings settings)
            : base(traits)
        {
            Ensure.Argument.NotNull(settings);

            mSettings = settings;

            mStreamSounds.CollectionChanged += this.OnItemChanged;
            mWaveSounds.CollectionChanged += this.OnItemChanged;
            mSequenceSounds.CollectionChanged += this.OnItemChanged;

            mWaveSoundSets.CollectionChanged += this.OnItemChanged;
            mSequenceSoundSets.CollectionChanged += this.OnItemChanged;
            mSoundSetBanks.CollectionChanged += this.OnItemChanged;

            mWaveArchives.CollectionChanged += this.OnItemChanged;
            mPlayers.CollectionChanged += this.OnItemChanged;
            mGroups.CollectionChanged += this.OnItemChanged;
        }

        /// <summary>
        /// Hides the base property and casts with "as", so it returns null if the base holds traits
        /// of another type.
        /// </summary>
        public new SoundProjectConversionTraits Traits 
        { get { return base.Traits as SoundProjectConversionTraits; } }

        public SoundProjectConversionSettings Settings 
        { get { return mSettings; } }

        /// <summary>
        /// Stays null until a caller assigns it, because the constructor does not set it.
        /// </summary>
        public SoundProject Project
        {
            get { return mProject; }
            set { mProject = value; }
        }

        public IEnumerable<SoundSetItem> AllItems
        { get { return mAllItems; } }

        /// <summary>
        /// Built lazily with yield, so each enumeration reads the current lists in a fixed order:
        /// stream sounds first, then wave sounds, then sequence sounds.
        /// </summary>
        public IEnumerable<Sound> AllSounds 
        { 
            get 
            {
                foreach (StreamSound item in this.StreamSounds)
                {
                    yield return item;
                }
                foreach (WaveSound item in this.WaveSounds)
                {
                    yield return item;
                }
                foreach (SequenceSound item in this.SequenceSounds)
                {
                    yield return item;
                }
            } 
        }
        /// <summary>
        /// Like AllSounds, this reads the lists on each enumeration, yielding wave sound sets
        /// before sequence sound sets.
        /// </summary>
        public IEnumerable<SoundSetItem> AllSoundGroups
        {
            get
            {
                foreach (var item in this.WaveSoundSets)
                {
                    yield return item;
                }
                foreach (var item in this.SequenceSoundSets)
                {
                    yield return item;
                }
            }
        }

        public IKeyedList<string, StreamSound> StreamSounds 
        { get { return mStreamSounds; } }

        public IKeyedList<string, WaveSound> WaveSounds 
        { get { return mWaveSounds; } }

        public IKeyedList<string, SequenceSound> SequenceSounds 
        { get { return mSequenceSounds; } }

        public IKeyedList<string, WaveSoundSet> WaveSoundSets 
        { get { return mWaveSoundSets; } }

        public IKeyedList<string, SequenceSoundSet> SequenceSoundSets 
        { get { return mSequenceSoundSets; } }

        public IKeyedList<string, SoundSetBank> SoundSetBanks 
        { get { return mSoundSetBanks; } }

        public IKeyedList<string, WaveArchive> WaveArchives 
        { get { return mWaveArchives; } }

        public IKeyedList<string, Player> Players 
        { get { return mPlayers; } }

        public IKeyedList<string, Group> Groups 
        { get { return mGroups; } }

        public IKeyedList<string, SoundSetItem> StringTableItems 
        { get { return mStringTableItems; } }

        public IDictionary<SoundSetBank, Bank> BankDictionary 
        { get { return mBankDictionary; } }

        /// <summary>
        /// Mirrors each item added to any of the nine subscribed lists into mAllItems. For example,
        /// adding a WaveSound and then a Player gives AllItems in that order.
        /// </summary>
        private void OnItemChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (SoundSetItem item in e.NewItems)
                    {
                        mAllItems.Add(item);
                    }
                    break;

                // Any action other than Add, such as Remove, Replace, Move or Reset on a
                // subscribed list, throws NotImplementedException. Those lists can therefore only
                // grow while this context is in use.
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
