/*
 * Converts a legacy sound set document, which holds a parsed sound archive text, into a current
 * sound set document, one component at a time. The public Convert casts both documents, builds a
 * SoundSet whose children are eight packs in a fixed order, and gives a file resource the current
 * sound set extension. Bank conversion records each bank's wave archive label in a list, and the
 * later wave archive pass keeps only archives named there, so banks must be converted first.
 * Sequence sounds that lack a player or bank label find one by number in the sound sets of the
 * project document stored at the start of ConvertSoundSetComponent.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using BraraTia.SoundFoundation.Core;
    using BraraTia.SoundFoundation.Core.Resources;
    using BraraTia.SoundFoundation.Documents;
    using BraraTia.SoundFoundation.Legacies.FileFormat.NitroFileFormat;
    using BraraTia.ToolDevelopmentKit;

    /// <summary>
    /// Provides a class that converts from the legacy soundset document to the current soundset document.
    /// </summary>
    public class SoundSetNtrToSoundSetDocumentConverter : IDocumentConverter
    {
        #region - Private Fields -

        /// <summary>
        /// Supplies the output document type name and the file extensions used for sound sets,
        /// banks and text sequences.
        /// </summary>
        private readonly SoundIntermediateOutputTraits _intermediateOutputTraits;
        /// <summary>
        /// Creates only the root SoundSet; every pack and item below it is constructed directly
        /// with new.
        /// </summary>
        private IObjectFactory<Type, Component> _componentFactory;

        private NitroTextSndArc _sndArc;
        /// <summary>
        /// Project holding the legacy sound sets; sequence sounds search it for players and banks
        /// by number, so it must be set before any sequence sound is converted.
        /// </summary>
        private SoundProjectNtrDocument _soundProjectNtrDocument;
        /// <summary>
        /// Labels of wave archives referenced by converted banks, kept without duplicates. Nothing
        /// clears it, so labels gathered in one Convert call remain for later calls on the same
        /// instance.
        /// </summary>
        private List<string> _waveArchiveNameList = new List<string>();
        #endregion

        #region - Public Constructors -

        /// <summary>
        /// Uses a SoundSetComponentFactory to create the root SoundSet.
        /// </summary>
        public SoundSetNtrToSoundSetDocumentConverter(SoundIntermediateOutputTraits intermediateOutputTraits)
            : this(intermediateOutputTraits, new SoundSetComponentFactory())
        {
            // do nothing.
        }

        public SoundSetNtrToSoundSetDocumentConverter(SoundIntermediateOutputTraits intermediateOutputTraits,
            IObjectFactory<Type, Component> componentFactory)
        {
            Ensure.Argument.NotNull(intermediateOutputTraits);
            Ensure.Argument.NotNull(componentFactory);

            _intermediateOutputTraits = intermediateOutputTraits;
            _componentFactory = componentFactory;
        }
        #endregion

        #region - Public Properties -

        public NitroTextSndArc SndArc
        {
            get { return _sndArc; }
            set { _sndArc = value; }
        }

        public SoundProjectNtrDocument SoundProjectNtrDocument
        {
            get { return _soundProjectNtrDocument; }
            set { _soundProjectNtrDocument = value; }
        }

        #endregion

        #region - Public Methods -

        public string InputDocumentTypeName
        {
            // Fixed name for the legacy input kind, while the output name comes from the traits.
            get { return "Nitro SoundSet LegacyDocument"; }
        }

        public string OutputDocumentTypeName
        {
            get { return _intermediateOutputTraits.SoundSetDocumentTypeName; }
        }

        /// <summary>
        /// Both documents are cast with as, so a document of another type arrives as null at the
        /// argument checks of the private overload.
        /// </summary>
        public void Convert(Document inputDocument, Document outputDocument)
        {
            Ensure.Argument.NotNull(inputDocument);
            Ensure.Argument.NotNull(outputDocument);

            Convert(inputDocument as SoundSetNtrDocument, outputDocument as SoundSetDocument);
        }

        #endregion

        #region - Private Methods -

        private void Convert(SoundSetNtrDocument soundSetNtrDocument, SoundSetDocument soundSetDocument)
        {
            Ensure.Argument.NotNull(soundSetNtrDocument);
            Ensure.Argument.NotNull(soundSetDocument);

            // The legacy sound set carries its own project document, which becomes the search
            // scope for player and bank lookups.
            soundSetDocument.SoundSet = ConvertSoundSetComponent(soundSetNtrDocument.SoundSet.SndArc, soundSetNtrDocument.SoundProjectNtrDocument);

            // Only file-backed resources are replaced; Path.ChangeExtension keeps the directory
            // and file name and swaps only the last extension. Other resource kinds leave the
            // output resource as it was.
            if (soundSetNtrDocument.Resource is FileResource)
            {
                var newFilePath = Path.ChangeExtension(soundSetNtrDocument.Resource.Key,
                    _intermediateOutputTraits.SoundSetFileExtension);
                soundSetDocument.Resource = new FileResource(newFilePath);
            }
        }

        private SoundSet ConvertSoundSetComponent(NitroTextSndArc nitroTextSndArc,
            SoundProjectNtrDocument soundProjectNtrDocument)
        {
            // Stored before any child conversion because ConvertSequenceSoundComponent reads
            // SoundProjectNtrDocument while building sequence sounds.
            SndArc = nitroTextSndArc;
            SoundProjectNtrDocument = soundProjectNtrDocument;

            var soundSet = _componentFactory.Create(typeof (SoundSet)) as SoundSet;

            // The factory result is cast with as, so a factory returning some other component type
            // yields null here.
            Ensure.Operation.ObjectNotNull(soundSet);

            soundSet.Children.Add(ConvertStreamSoundPackComponent(nitroTextSndArc.StrmList));
            soundSet.Children.Add(ConvertWaveSoundSetPackComponent());
            soundSet.Children.Add(ConvertSequenceSoundSetPackComponent(nitroTextSndArc.SeqArcList));
            soundSet.Children.Add(ConvertSequenceSoundPackComponent(nitroTextSndArc.SeqList));
            // Must run before the wave archive pack: bank conversion fills _waveArchiveNameList,
            // and with the two swapped a fresh converter would see an empty list and emit no wave
            // archives.
            soundSet.Children.Add(ConvertSoundSetBankPackComponent(nitroTextSndArc.BankList));
            soundSet.Children.Add(ConvertWaveArchivePackComponent(nitroTextSndArc.WaveArcList));
            soundSet.Children.Add(ConvertGroupPackComponent(nitroTextSndArc.GroupList));
            soundSet.Children.Add(ConvertPlayerPackComponent(nitroTextSndArc));

            return soundSet;
        }

        private StreamSoundPack ConvertStreamSoundPackComponent(NitroTextSndArcStrmList nitroTextSndArcStrmList)
        {
            var streamSoundPack = new StreamSoundPack();

            foreach (NitroTextSndArcStrm nitroTextSndArcStrm in nitroTextSndArcStrmList)
            {
                streamSoundPack.Children.Add(ConvertStreamSoundComponent(nitroTextSndArcStrm));
            }

            return streamSoundPack;
        }

        /// <summary>
        /// Nothing in the legacy archive is mapped to wave sound sets, so this pack is always empty
        /// but still present in the sound set.
        /// </summary>
        private WaveSoundSetPack ConvertWaveSoundSetPackComponent()
        {
            return new WaveSoundSetPack();
        }

        private SequenceSoundSetPack ConvertSequenceSoundSetPackComponent(NitroTextSndArcSeqArcList nitroTextSndArcSeqArcList)
        {
            var sequenceSoundSetPack = new SequenceSoundSetPack();

            foreach (NitroTextSndArcSeqArc nitroTextSndArcSeqArc in nitroTextSndArcSeqArcList)
            {
                sequenceSoundSetPack.Children.Add(ConvertSequenceSoundSetComponent(nitroTextSndArcSeqArc));
            }

            return sequenceSoundSetPack;
        }

        private SequenceSoundPack ConvertSequenceSoundPackComponent(NitroTextSndArcSeqList nitroTextSndArcSeqList)
        {
            var sequenceSoundPack = new SequenceSoundPack();

            foreach (NitroTextSndArcSeq nitroTextSndArcSeq in nitroTextSndArcSeqList)
            {
                sequenceSoundPack.Children.Add(ConvertSequenceSoundComponent(nitroTextSndArcSeq));
            }

            return sequenceSoundPack;
        }

        private SoundSetBankPack ConvertSoundSetBankPackComponent(NitroTextSndArcBankList nitroTextSndArcBankList)
        {
            var soundSetBankPack = new SoundSetBankPack();

            foreach (NitroTextSndArcBank nitroTextSndArcBank in nitroTextSndArcBankList)
            {
                soundSetBankPack.Children.Add(ConvertSoundSetBankComponent(nitroTextSndArcBank));
            }

            return soundSetBankPack;
        }

        private WaveArchivePack ConvertWaveArchivePackComponent(NitroTextSndArcWaveArcList nitroTextSndArcWaveArcList)
        {
            var waveArchivePack = new WaveArchivePack();

            foreach (NitroTextSndArcWaveArc nitroTextSndArcWaveArc in nitroTextSndArcWaveArcList)
            {
                // Archives that no converted bank points to are dropped. For example, if the banks
                // reference only WA_A and the legacy list holds WA_A and WA_B, the pack contains
                // just WA_A.
                if (!_waveArchiveNameList.Contains(nitroTextSndArcWaveArc.Label))
                {
                    continue;
                }

                waveArchivePack.Children.Add(ConvertWaveArchiveComponent(nitroTextSndArcWaveArc));
            }

            return waveArchivePack;
        }

        /// <summary>
        /// Ordinary players are added first and stream players after them, both turned into the
        /// same Player type inside one pack.
        /// </summary>
        private PlayerPack ConvertPlayerPackComponent(NitroTextSndArc nitroTextSndArc)
        {
            var playerPack = new PlayerPack();

            foreach (NitroTextSndArcPlayer nitroTextSndArcPlayer in nitroTextSndArc.PlayerList)
            {
                playerPack.Children.Add(ConvertPlayerComponent(nitroTextSndArcPlayer));
            }

            foreach (NitroTextSndArcStrmPlayer nitroTextSndArcStrmPlayer in nitroTextSndArc.StrmPlayerList)
            {
                playerPack.Children.Add(ConvertPlayerComponent(nitroTextSndArcStrmPlayer));
            }

            return playerPack;
        }

        private GroupPack ConvertGroupPackComponent(NitroTextSndArcGroupList nitroTextSndArcGroupList)
        {
            var groupPack = new GroupPack();

            foreach (NitroTextSndArcGroup nitroTextSndArcGroup in nitroTextSndArcGroupList)
            {
                groupPack.Children.Add(ConvertGroupComponent(nitroTextSndArcGroup));
            }

            return groupPack;
        }

        private StreamSound ConvertStreamSoundComponent(NitroTextSndArcStrm nitroTextSndArcStrm)
        {
            ImportLog.WriteLine("  Stream Sound: ({0})", nitroTextSndArcStrm.Label);

            // The legacy file format goes through ConvertToWaveEncoding, so an unlisted format
            // becomes Adpcm.
            var streamSound = new StreamSound()
            {
                Encoding = ConvertToWaveEncoding(nitroTextSndArcStrm.FileFormat),
                FilePath = nitroTextSndArcStrm.FilePath,
                Name = nitroTextSndArcStrm.Label,
                PlayerPriority = nitroTextSndArcStrm.PlayerPriority,
                PlayerReference = nitroTextSndArcStrm.PlayerLabel,
                Volume = nitroTextSndArcStrm.Volume
            };

            // Each stream sound gets exactly one track, which shares the stream's file path.
            streamSound.Children.Add(ConvertStreamSoundTrackComponent(nitroTextSndArcStrm));

            return streamSound;
        }

        private StreamSoundTrack ConvertStreamSoundTrackComponent(NitroTextSndArcStrm nitroTextSndArcStrm)
        {
            ImportLog.WriteLine("  Stream Sound Track: ({0})", nitroTextSndArcStrm.FilePath);

            var streamSoundTrack = new StreamSoundTrack()
            {
                FilePath = nitroTextSndArcStrm.FilePath,
            };

            return streamSoundTrack;
        }

        private SequenceSoundSet ConvertSequenceSoundSetComponent(NitroTextSndArcSeqArc nitroTextSndArcSeqArc)
        {
            ImportLog.WriteLine("  Sequence Sound Set: ({0})", nitroTextSndArcSeqArc.Label);

            var sequenceSoundSet = new SequenceSoundSet()
            {
                Name = nitroTextSndArcSeqArc.Label
            };

            foreach (NitroTextSndArcSeq nitroTextSndArcSeq in nitroTextSndArcSeqArc.SeqList)
            {
                // Sequences inside a sequence archive are converted by the same method as
                // standalone sequences, so they follow the same lookup and extension rules.
                sequenceSoundSet.Children.Add(ConvertSequenceSoundComponent(nitroTextSndArcSeq));
            }

            return sequenceSoundSet;
        }

        private SequenceSound ConvertSequenceSoundComponent(NitroTextSndArcSeq nitroTextSndArcSeq)
        {
            ImportLog.WriteLine("  Sequence Sound: ({0})", nitroTextSndArcSeq.Label);

            var sequenceSound = new SequenceSound()
            {
                ChannelPriority = nitroTextSndArcSeq.ChannelPriority,
                FilePath = nitroTextSndArcSeq.FilePath,
                FileType = ConvertToSequenceSoundFileType(nitroTextSndArcSeq.FileType),
                Name = nitroTextSndArcSeq.Label,
                PlayerPriority = nitroTextSndArcSeq.PlayerPriority,
                Volume = nitroTextSndArcSeq.Volume,
            };

            // The legacy value replaces the component's start position only when it is non-empty;
            // otherwise the component's default stays.
            if (nitroTextSndArcSeq.StartPosition != null && nitroTextSndArcSeq.StartPosition != string.Empty)
            {
                sequenceSound.StartPosition = nitroTextSndArcSeq.StartPosition;
            }

            // This also covers unknown legacy file types, since ConvertToSequenceSoundFileType
            // maps them to Text.
            if (sequenceSound.FileType == SequenceSoundFileType.Text)
            {
                var textSequenceFileExtension = this._intermediateOutputTraits.TextSequenceSoundFileExtension;

                // Path.GetExtension returns the extension with its dot and the comparison is
                // case-sensitive. With extension x, bgm.smft becomes bgm.x, while bgm.txt becomes
                // bgm.txt.x because the else branch appends a dot and the extension.
                if (Path.GetExtension(sequenceSound.FilePath) == ".smft")
                {
                    sequenceSound.FilePath = Path.ChangeExtension(sequenceSound.FilePath, textSequenceFileExtension);
                }
                else
                {
                    sequenceSound.FilePath = sequenceSound.FilePath + "." + textSequenceFileExtension;
                }
            }

            // An explicit player label wins; the number lookup runs only when the label is null or
            // empty.
            if (nitroTextSndArcSeq.PlayerLabel != null && nitroTextSndArcSeq.PlayerLabel != string.Empty)
            {
                sequenceSound.PlayerReference = nitroTextSndArcSeq.PlayerLabel;
            }
            else
            {
                ////Find player reference
                foreach (var soundSetDocument in this.SoundProjectNtrDocument.SoundSetNtrDocuments)
                {
                    // The break leaves only this sound set's player list, so the outer loop goes
                    // on and a match in a later sound set replaces an earlier one. With no match
                    // PlayerReference is left unset.
                    foreach (NitroTextSndArcPlayer player in soundSetDocument.SoundSet.SndArc.PlayerList)
                    {
                        if (nitroTextSndArcSeq.PlayerNumber == player.Index)
                        {
                            sequenceSound.PlayerReference = player.Label;
                            break;
                        }
                    }
                }
            }

            // A bank reference is added in every case, even when neither the label nor the number
            // lookup yields a name, in which case TargetName stays unset.
            ComponentReference soundSetBankReference = new ComponentReference();

            // reference sound set bank
            if (nitroTextSndArcSeq.BankLabel != null && nitroTextSndArcSeq.BankLabel != string.Empty)
            {
                soundSetBankReference.TargetName = nitroTextSndArcSeq.BankLabel;
            }
            else
            {
                ////Find bank reference
                bool bankFound = false;

                // Unlike the player search, bankFound also stops the outer loop, so the first
                // sound set holding a bank with a matching index supplies the name.
                foreach (var soundSetDocument in this.SoundProjectNtrDocument.SoundSetNtrDocuments)
                {
                    foreach (NitroTextSndArcBank bank in soundSetDocument.SoundSet.SndArc.BankList)
                    {
                        if (nitroTextSndArcSeq.BankNumber == bank.Index)
                        {
                            soundSetBankReference.TargetName = bank.Label;
                            bankFound = true;
                            break;
                        }
                    }

                    if (bankFound)
                    {
                        break;
                    }
                }
            }

            sequenceSound.SoundSetBankReferences.Add(soundSetBankReference);

            return sequenceSound;
        }

        private SoundSetBank ConvertSoundSetBankComponent(NitroTextSndArcBank nitroTextSndArcBank)
        {
            ImportLog.WriteLine("  Bank: ({0})", nitroTextSndArcBank.Label);

            // The file keeps its path and name but takes the bank extension from the traits, and
            // only the first entry of WaveArcLabel becomes the wave archive reference.
            var soundSetBank = new SoundSetBank()
            {
                FilePath = Path.ChangeExtension(nitroTextSndArcBank.FilePath,
                    _intermediateOutputTraits.BankFileExtension),
                Name = nitroTextSndArcBank.Label,
                WaveArchiveReference = nitroTextSndArcBank.WaveArcLabel[0]
            };

            // reference wave archive
            if (_waveArchiveNameList.Contains(soundSetBank.WaveArchiveReference))
            {
                return soundSetBank;
            }

            // Each label is recorded once, so ConvertWaveArchivePackComponent emits one archive
            // for every distinct label any bank references.
            _waveArchiveNameList.Add(soundSetBank.WaveArchiveReference);

            return soundSetBank;
        }

        private WaveArchive ConvertWaveArchiveComponent(NitroTextSndArcWaveArc nitroTextSndArcWaveArc)
        {
            ImportLog.WriteLine("  WaveArchive: ({0})", nitroTextSndArcWaveArc.Label);

            // A set SingleLoadFlag maps to SingleLoad; a clear flag maps to PartialLoad.
            var waveArchive = new WaveArchive()
                {
                    Name = nitroTextSndArcWaveArc.Label,
                    LoadType = nitroTextSndArcWaveArc.SingleLoadFlag ? WaveArchiveLoadType.SingleLoad : WaveArchiveLoadType.PartialLoad
            };

            return waveArchive;
        }

        /// <summary>
        /// Takes the common item type so both player lists share one method; an item of neither
        /// type yields a Player with default values and no log line.
        /// </summary>
        private Player ConvertPlayerComponent(NitroTextSndArcItem nitroTextSndArcItem)
        {
            var player = new Player();

            var nitroTextSndArcPlayer = nitroTextSndArcItem as NitroTextSndArcPlayer;
            var nitroTextSndArcStrmPlayer = nitroTextSndArcItem as NitroTextSndArcStrmPlayer;

            if (nitroTextSndArcPlayer != null)
            {
                ImportLog.WriteLine("  Player: ({0})", nitroTextSndArcPlayer.Label);

                player.Name = (nitroTextSndArcPlayer).Label;
                // The legacy heap size is cast to int, and the maximum sequence count becomes the
                // sound limit.
                player.HeapSize = (int)(nitroTextSndArcPlayer).HeapSize;
                player.SoundLimit = (nitroTextSndArcPlayer).SeqMax;
            }
            else if (nitroTextSndArcStrmPlayer != null)
            {
                ImportLog.WriteLine("  Stream Player -> Player: ({0})", nitroTextSndArcStrmPlayer.Label);

                // Stream players carry only their label; heap size and sound limit keep their
                // defaults.
                player.Name = (nitroTextSndArcStrmPlayer).Label;
            }
            return player;
        }

        private Group ConvertGroupComponent(NitroTextSndArcGroup nitroTextSndArcGroup)
        {
            ImportLog.WriteLine("  Group: ({0})", nitroTextSndArcGroup.Label);

            var groupComponent = new Group()
            {
                Name = nitroTextSndArcGroup.Label,
            };

            // The legacy group is enumerated directly to reach its items, and each becomes one
            // child in the same order.
            foreach (NitroTextSndArcGroupItem nitroTextSndArcGroupItem in nitroTextSndArcGroup)
            {
                groupComponent.Children.Add(ConvertGroupItemComponent(nitroTextSndArcGroupItem));
            }

            return groupComponent;
        }

        private GroupItem ConvertGroupItemComponent(NitroTextSndArcGroupItem nitroTextSndArcGroupItem)
        {
            ImportLog.WriteLine("  Group Item: ({0})", nitroTextSndArcGroupItem.Label);

            // The item refers to its target by label alone; the label is copied without checking
            // that a component of that name exists.
            var groupItemComponent = new GroupItem()
            {
                TargetItemReference = nitroTextSndArcGroupItem.Label,
            };

            return groupItemComponent;
        }

        /// <summary>
        /// The three legacy formats map one to one; any other value falls back to Adpcm.
        /// </summary>
        private WaveEncoding ConvertToWaveEncoding(NitroTextSndArcStrmFileFormat nitroTextSndArcStrmFileFormat)
        {
            switch (nitroTextSndArcStrmFileFormat)
            {
                case NitroTextSndArcStrmFileFormat.Adpcm:
                    return WaveEncoding.Adpcm;
                case NitroTextSndArcStrmFileFormat.Pcm16:
                    return WaveEncoding.Pcm16;
                case NitroTextSndArcStrmFileFormat.Pcm8:
                    return WaveEncoding.Pcm8;
                default:
                    return WaveEncoding.Adpcm;
            }
        }

        /// <summary>
        /// Any value other than Text or Smf becomes Text, which also makes
        /// ConvertSequenceSoundComponent rewrite the file path with the text sequence extension.
        /// </summary>
        private SequenceSoundFileType ConvertToSequenceSoundFileType(NitroTextSndArcSeqFileType nitroTextSndArcSeqFileType)
        {
            switch (nitroTextSndArcSeqFileType)
            {
                case NitroTextSndArcSeqFileType.Text:
                    return SequenceSoundFileType.Text;
                case NitroTextSndArcSeqFileType.Smf:
                    return SequenceSoundFileType.Smf;
                default:
                    return SequenceSoundFileType.Text;
            }
        }
        #endregion
    }
}
