/*
 * Converts a legacy NW4R sound-set document into the newer sound-set document model, rebuilding
 * its tree of packs and items one level at a time. Convert checks its arguments and casts both
 * documents, then builds the root SoundSet through the component factory and adds one pack per
 * legacy list in a fixed order. Each pack is filled by walking its legacy list and passing every
 * entry to a matching overload of _Convert, which copies fields across and logs the entry to
 * ImportLog. Small switch helpers translate legacy enum values, falling back to a default for any
 * value they do not list. File paths and the document resource get their extensions rewritten from
 * the intermediate output traits.
 */
using System;
using System.IO;
using BraraTia.SoundFoundation.Legacies.FileFormat.Nw4rFileFormat;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// Document converter selected by its input and output type names; it keeps no state between
    /// calls apart from the two fields set in the constructor.
    /// </summary>
    public class SoundSetRvlToSoundSetDocumentConverter : IDocumentConverter
    {
        /// <summary>
        /// Supplies the output document type name and the file extensions written for the resource,
        /// text sequences and banks.
        /// </summary>
        private readonly SoundIntermediateOutputTraits _intermediateOutputTraits;
        /// <summary>
        /// Used only to create the root SoundSet; every pack and item below it is built directly
        /// with new.
        /// </summary>
        private IObjectFactory<Type, Component> _componentFactory;
    
        /// <summary>
        /// Convenience constructor that uses a SoundSetComponentFactory as the component factory.
        /// </summary>
        public SoundSetRvlToSoundSetDocumentConverter(SoundIntermediateOutputTraits intermediateOutputTraits)
            : this(intermediateOutputTraits, new SoundSetComponentFactory())
        {
        }
        /// <summary>
        /// Both arguments are required; a null for either fails here instead of later, during
        /// Convert.
        /// </summary>
        public SoundSetRvlToSoundSetDocumentConverter(SoundIntermediateOutputTraits intermediateOutputTraits, IObjectFactory<Type, Component> componentFactory)
        {
            Ensure.Argument.NotNull(intermediateOutputTraits);
            Ensure.Argument.NotNull(componentFactory);
    
            _intermediateOutputTraits = intermediateOutputTraits;
            _componentFactory = componentFactory;
        }
    
        public string InputDocumentTypeName
        {
            get { return "NW4R SoundSet LegacyDocument"; }
        }
        public string OutputDocumentTypeName
        {
            // Read from the traits on each access, so it matches whatever traits instance the
            // converter was built with.
            get { return (_intermediateOutputTraits.SoundSetDocumentTypeName); }
        }
    
        public void Convert(Document inputDocument, Document outputDocument)
        {
            Ensure.Argument.NotNull(inputDocument);
            Ensure.Argument.NotNull(outputDocument);
    
            // The as casts yield null when a document is not of the expected concrete type, so a
            // document of the wrong type is rejected by the null checks in the private overload
            // rather than by the checks above.
            _Convert(inputDocument as SoundSetRvlDocument, outputDocument as SoundSetDocument);
        }
    
        private void _Convert(SoundSetRvlDocument inputDocument, SoundSetDocument outputDocument)
        {
            Ensure.Argument.NotNull(inputDocument);
            Ensure.Argument.NotNull(outputDocument);
    
            // The whole SoundSet tree is built before it is assigned, so an exception thrown while
            // converting any item leaves the output's SoundSet unchanged.
            outputDocument.SoundSet = _Convert(inputDocument.SoundSet);
    
            // Only file-backed resources are replaced; for any other resource kind the output
            // document keeps whatever resource it already had.
            if (inputDocument.Resource is FileResource)
            {
                // Keeps the input path and swaps only its extension, e.g. a key "dir/main.old"
                // with the extension ".new" becomes "dir/main.new".
                outputDocument.Resource = new FileResource(Path.ChangeExtension(inputDocument.Resource.Key, _intermediateOutputTraits.SoundSetFileExtension));
            }
        }
    
        private SoundSet _Convert(Nw4rSoundSet inputSoundSet)
        {
            // Created through the factory so a caller-supplied factory can decide the concrete
            // instance; the as cast turns a wrong type into null, which the check below rejects.
            var soundSet = _componentFactory.Create(typeof(SoundSet)) as SoundSet;
            Ensure.Operation.ObjectNotNull(soundSet);
    
            // Children go in this order: streams, wave sound sets, sequence sound sets, sequences,
            // banks, wave archives, groups, players; the legacy document has its own order and is
            // read field by field.
            soundSet.Children.Add(_Convert(inputSoundSet.StrmList));
            soundSet.Children.Add(_Convert(inputSoundSet.WaveSoundSetList));
            soundSet.Children.Add(_Convert(inputSoundSet.SeqSoundSetList));
            soundSet.Children.Add(_Convert(inputSoundSet.SeqList));
            soundSet.Children.Add(_Convert(inputSoundSet.BankList));
            // The wave archive pack is always empty here; the wave sound sets and banks below
            // refer to "(AutoShared)" instead of naming an archive.
            soundSet.Children.Add(new WaveArchivePack());
            soundSet.Children.Add(_Convert(inputSoundSet.GroupList));
            soundSet.Children.Add(_Convert(inputSoundSet.PlayerList));
    
            return soundSet;
        }
        /// <summary>
        /// Each pack overload follows the same pattern: a new pack whose children are the converted
        /// entries in input order, so an empty legacy list yields an empty pack rather than no
        /// pack.
        /// </summary>
        private StreamSoundPack _Convert(Nw4rSoundSetStrmList inputSoundSetStrmList)
        {
            var streamSoundPack = new StreamSoundPack();
    
            foreach (Nw4rSoundSetStrm inputSoundSetStrm in inputSoundSetStrmList)
            {
                streamSoundPack.Children.Add(_Convert(inputSoundSetStrm));
            }
    
            return streamSoundPack;
        }
        private WaveSoundSetPack _Convert(Nw4rSoundSetWaveSoundSetList inputSoundSetList)
        {
            var waveSoundSetPack = new WaveSoundSetPack();
    
            foreach (Nw4rSoundSetWaveSoundSet inputSoundSet in inputSoundSetList)
            {
                waveSoundSetPack.Children.Add(_Convert(inputSoundSet));
            }
    
            return waveSoundSetPack;
        }
        private SequenceSoundSetPack _Convert(Nw4rSoundSetSeqSoundSetList inputSoundSetList)
        {
            var sequenceSoundSetPack = new SequenceSoundSetPack();
    
            foreach (Nw4rSoundSetSeqSoundSet inputSoundSet in inputSoundSetList)
            {
                sequenceSoundSetPack.Children.Add(_Convert(inputSoundSet));
            }
    
            return sequenceSoundSetPack;
        }
        /// <summary>
        /// Top-level sequences share the per-item overload with sequences nested in sequence sound
        /// sets.
        /// </summary>
        private SequenceSoundPack _Convert(Nw4rSoundSetSeqList inputSoundSetSeqList)
        {
            var sequenceSoundPack = new SequenceSoundPack();
    
            foreach (Nw4rSoundSetSeq inputSoundSetSeq in inputSoundSetSeqList)
            {
                sequenceSoundPack.Children.Add(_Convert(inputSoundSetSeq));
            }
    
            return sequenceSoundPack;
        }
        private SoundSetBankPack _Convert(Nw4rSoundSetBankList inputSoundSetBankList)
        {
            var soundSetBankPack = new SoundSetBankPack();
    
            foreach (Nw4rSoundSetBank inputSoundSetBank in inputSoundSetBankList)
            {
                soundSetBankPack.Children.Add(_Convert(inputSoundSetBank));
            }
    
            return soundSetBankPack;
        }
        private PlayerPack _Convert(Nw4rSoundSetPlayerList inputSoundSetPlayerList)
        {
            var playerPack = new PlayerPack();
    
            foreach (Nw4rSoundSetPlayer inputSoundSetPlayer in inputSoundSetPlayerList)
            {
                playerPack.Children.Add(_Convert(inputSoundSetPlayer));
            }
    
            return playerPack;
        }
        private GroupPack _Convert(Nw4rSoundSetGroupList inputSoundSetGroupList)
        {
            var groupPack = new GroupPack();
    
            foreach (Nw4rSoundSetGroup inputSoundSetGroup in inputSoundSetGroupList)
            {
                groupPack.Children.Add(_Convert(inputSoundSetGroup));
            }
    
            return groupPack;
        }
    
        /// <summary>
        /// Converts one stream sound; its tracks become children in the same order as the input
        /// track list.
        /// </summary>
        private StreamSound _Convert(Nw4rSoundSetStrm inputStrm)
        {
            ImportLog.WriteLine("  Stream Sound: ({0})", inputStrm.Label);
    
            // A stream with no tracks has nothing to take an encoding from, so it is rejected;
            // nothing in this class catches the exception, which ends the whole conversion.
            if (inputStrm.TrackList.Count == 0)
            {
                throw new Exception("invalid stream sound found.");
            }
    
            // A null comment is stored as an empty string, as in every other item overload.
            var comment = inputStrm.Comment ?? string.Empty;
    
            // Encoding comes from the first track alone; formats of later tracks are not read.
            var sound = new StreamSound
            {
                Comment = comment,
                Encoding = _Convert(inputStrm.TrackList[0].FileFormat),
                IsEnabled = inputStrm.Enabled,
                Name = inputStrm.Label,
                PanCurve = _Convert(inputStrm.PanCurve),
                PanMode = _Convert(inputStrm.PanMode),
                PlayerPriority = inputStrm.PlayerPrio,
                PlayerReference = inputStrm.Player,
                Sound3D = _Convert(inputStrm.Sound3DParam),
                UserParameter = inputStrm.UserParam,
                Volume = inputStrm.Volume,
                ActorPlayer = inputStrm.ActorPlayer,
                ColorIndex = inputStrm.ColorIndex
            };
    
            foreach (var inputTrack in inputStrm.TrackList)
            {
                sound.Children.Add(_Convert(inputTrack));
            }
            return sound;
        }
        /// <summary>
        /// The log shows the track's FilePath, while the stored path is its FullPath.
        /// </summary>
        private StreamSoundTrack _Convert(Nw4rSoundSetStrm.Track inputTrack)
        {
            ImportLog.WriteLine("  Stream Sound Track: ({0})", inputTrack.FilePath);
    
            var track = new StreamSoundTrack
            {
                FilePath = inputTrack.FullPath,
                Pan = inputTrack.Pan,
                Volume = inputTrack.Volume
            };
            return track;
        }
        /// <summary>
        /// Every converted wave sound set gets the fixed archive reference "(AutoShared)", the same
        /// value banks receive.
        /// </summary>
        private WaveSoundSet _Convert(Nw4rSoundSetWaveSoundSet inputWaveSoundSet)
        {
            ImportLog.WriteLine("  Wave Sound Set: ({0})", inputWaveSoundSet.Label);
    
            var comment = inputWaveSoundSet.Comment ?? string.Empty;
    
            var waveSoundSet = new WaveSoundSet
            {
                Comment = comment,
                IsEnabled = inputWaveSoundSet.Enabled,
                Name = inputWaveSoundSet.Label,
                WaveArchiveReference = "(AutoShared)",
                ColorIndex = inputWaveSoundSet.ColorIndex
            };
    
            foreach (Nw4rSoundSetWaveSound inputWaveSound in inputWaveSoundSet)
            {
                waveSoundSet.Children.Add(_Convert(inputWaveSound));
            }
            return waveSoundSet;
        }
        /// <summary>
        /// Wave sounds have no children; all their settings are copied flat into one object.
        /// </summary>
        private WaveSound _Convert(Nw4rSoundSetWaveSound inputWaveSound)
        {
            ImportLog.WriteLine("  Wave Sound: ({0})", inputWaveSound.Label);
    
            var comment = inputWaveSound.Comment ?? string.Empty;
    
            // Only the release value of the legacy ADSR envelope is carried over, and the three
            // effect sends plus the main send map to the Aux A, B, C and main sends.
            var waveSound = new WaveSound
            {
                ActorPlayer = inputWaveSound.ActorPlayer,
                ChannelPriority = inputWaveSound.ChannelPrio,
                Comment = comment,
                Encoding = _Convert(inputWaveSound.FileFormat),
                FilePath = inputWaveSound.FullPath,
                IsEnabled = inputWaveSound.Enabled,
                Name = inputWaveSound.Label,
                Pan = inputWaveSound.Pan,
                PanCurve = _Convert(inputWaveSound.PanCurve),
                PanMode = _Convert(inputWaveSound.PanMode),
                Pitch = (float)inputWaveSound.Pitch,
                PlayerPriority = inputWaveSound.PlayerPrio,
                PlayerReference = inputWaveSound.Player,
                ReleaseEnvelope = inputWaveSound.AdsrEnvelope.Release,
                ReleasePriorityFixed = inputWaveSound.ReleasePrioFixFlag,
                Sends = new Sends
                {
                    AuxASend = inputWaveSound.FxSendA,
                    AuxBSend = inputWaveSound.FxSendB,
                    AuxCSend = inputWaveSound.FxSendC,
                    MainSend = inputWaveSound.MainSend
                },
                Sound3D = _Convert(inputWaveSound.Sound3DParam),
                SurroundPan = inputWaveSound.SurroundPan,
                UserParameter = inputWaveSound.UserParam,
                Volume = inputWaveSound.Volume,
                ColorIndex = inputWaveSound.ColorIndex
            };
            return waveSound;
        }
        /// <summary>
        /// Nested sequences are converted with the same overload used for the top-level sequence
        /// list.
        /// </summary>
        private SequenceSoundSet _Convert(Nw4rSoundSetSeqSoundSet inputSequenceSoundSet)
        {
            ImportLog.WriteLine("  Sequence Sound Set: ({0})", inputSequenceSoundSet.Label);
    
            var comment = inputSequenceSoundSet.Comment ?? string.Empty;
    
            var sequenceSoundSet = new SequenceSoundSet
            {
                Comment = comment,
                IsEnabled = inputSequenceSoundSet.Enabled,
                Name = inputSequenceSoundSet.Label,
                ColorIndex = inputSequenceSoundSet.ColorIndex
            };
    
            foreach (Nw4rSoundSetSeq inputSequenceSound in inputSequenceSoundSet)
            {
                sequenceSoundSet.Children.Add(_Convert(inputSequenceSound));
            }
    
            return sequenceSoundSet;
        }
        /// <summary>
        /// Unlike other items, the comment and start position are both null-coalesced inline, so
        /// neither is ever stored as null.
        /// </summary>
        private SequenceSound _Convert(Nw4rSoundSetSeq inputSequenceSound)
        {
            ImportLog.WriteLine("  Sequence Sound: ({0})", inputSequenceSound.Label);
    
            var sequenceSound = new SequenceSound
            {
                ActorPlayer = inputSequenceSound.ActorPlayer,
                ChannelPriority = inputSequenceSound.ChannelPrio,
                ColorIndex = inputSequenceSound.ColorIndex,
                Comment = inputSequenceSound.Comment ?? string.Empty,
                FilePath = inputSequenceSound.FullPath,
                FileType = _Convert(inputSequenceSound.FileType),
                IsEnabled = inputSequenceSound.Enabled,
                Name = inputSequenceSound.Label,
                PlayerPriority = inputSequenceSound.PlayerPrio,
                PlayerReference = inputSequenceSound.Player,
                ReleasePriorityFixed = inputSequenceSound.ReleasePrioFixFlag,
                Sound3D = _Convert(inputSequenceSound.Sound3DParam),
                StartPosition = inputSequenceSound.StartPosition ?? string.Empty,
                UserParameter = inputSequenceSound.UserParam,
                Volume = inputSequenceSound.Volume
            };
    
            // The check reads the already-mapped file type, which also covers binary input because
            // it maps to Text. A text sequence at "dir/song.old" is stored as "dir/song" plus the
            // traits' text sequence extension.
            if (sequenceSound.FileType == SequenceSoundFileType.Text)
            {
                sequenceSound.FilePath = Path.ChangeExtension(sequenceSound.FilePath, _intermediateOutputTraits.TextSequenceSoundFileExtension);
            }
    
            // Adds exactly one bank reference, holding only the legacy bank label as a target
            // name, even when that label is null or empty.
            sequenceSound.SoundSetBankReferences.Add(new ComponentReference { TargetName = inputSequenceSound.Bank });
    
            return sequenceSound;
        }
        /// <summary>
        /// Banks are stored with their path's extension replaced by the traits' bank extension and
        /// the fixed "(AutoShared)" archive reference.
        /// </summary>
        private SoundSetBank _Convert(Nw4rSoundSetBank inputBank)
        {
            ImportLog.WriteLine("  Bank: ({0})", inputBank.Label);
    
            var comment = inputBank.Comment ?? string.Empty;
    
            var bank = new SoundSetBank
            {
                Comment = comment,
                FilePath = Path.ChangeExtension(inputBank.FullPath, _intermediateOutputTraits.BankFileExtension),
                IsEnabled = inputBank.Enabled,
                Name = inputBank.Label,
                WaveArchiveReference = "(AutoShared)",
                ColorIndex = inputBank.ColorIndex
            };
            return bank;
        }
        /// <summary>
        /// Copies the heap size and sound limit straight across with no range checks.
        /// </summary>
        private Player _Convert(Nw4rSoundSetPlayer inputPlayer)
        {
            ImportLog.WriteLine("  Player: ({0})", inputPlayer.Label);
    
            var comment = inputPlayer.Comment ?? string.Empty;
    
            var player = new Player
            {
                Comment = comment,
                HeapSize = inputPlayer.HeapSize,
                IsEnabled = inputPlayer.Enabled,
                Name = inputPlayer.Label,
                SoundLimit = inputPlayer.SoundLimit,
                ColorIndex = inputPlayer.ColorIndex
            };
            return player;
        }
        private Group _Convert(Nw4rSoundSetGroup inputGroup)
        {
            ImportLog.WriteLine("  Group: ({0})", inputGroup.Label);
    
            var group = new Group
            {
                Comment = inputGroup.Comment ?? string.Empty,
                IsEnabled = inputGroup.Enabled,
                OutputType = inputGroup.OutputFlag ? GroupOutputType.Embedding : GroupOutputType.None,
                Name = inputGroup.Label,
                ColorIndex = inputGroup.ColorIndex
            };
    
            foreach (Nw4rSoundSetGroupItem inputItem in inputGroup)
            {
                group.Children.Add(_Convert(inputItem));
            }
            return group;
        }
        /// <summary>
        /// A group item keeps only the label of its target; the kind of item it points at is not
        /// recorded.
        /// </summary>
        private GroupItem _Convert(Nw4rSoundSetGroupItem inputGroupItem)
        {
            ImportLog.WriteLine("  Group Item: ({0})", inputGroupItem.Label);
    
            var groupItem = new GroupItem
            {
                TargetItemReference = inputGroupItem.Label
            };
            return groupItem;
        }
        /// <summary>
        /// Shared by streams, wave sounds and sequences; the decay ratio is narrowed to float, and
        /// each on/off flag is copied one to one.
        /// </summary>
        private Sound3D _Convert(Nw4rSound3DParam inputSound3dParam)
        {
            return new Sound3D
            {
                DecayCurve3D = _Convert(inputSound3dParam.DecayCurve),
                DecayRatio3D = (float)inputSound3dParam.DecayRatio,
                DopplerFactor3D = inputSound3dParam.DopplerFactor,
                Enable3DFilter = inputSound3dParam.FilterCtrl,
                Enable3DPan = inputSound3dParam.PanCtrl,
                Enable3DPriority = inputSound3dParam.PriorityCtrl,
                Enable3DSurroundPan = inputSound3dParam.SurroundPanCtrl,
                Enable3DVolume = inputSound3dParam.VolumeCtrl
            };
        }
        /// <summary>
        /// Maps each listed legacy curve to its counterpart by name; any unlisted value falls back
        /// to Sqrt.
        /// </summary>
        private PanCurve _Convert(Nw4rXmlPanCurve inputPanCurve)
        {
            switch (inputPanCurve)
            {
                case Nw4rXmlPanCurve.Sqrt0Db: return PanCurve.Sqrt_0Db;
                case Nw4rXmlPanCurve.Sqrt0DbClamp: return PanCurve.Sqrt_0Db_Clamp;
                case Nw4rXmlPanCurve.SinCos0Db: return PanCurve.SinCos_0Db;
                case Nw4rXmlPanCurve.SinCos0DbClamp: return PanCurve.SinCos_0Db_Clamp;
                case Nw4rXmlPanCurve.Sqrt: return PanCurve.Sqrt;
                case Nw4rXmlPanCurve.SinCos: return PanCurve.SinCos;
                case Nw4rXmlPanCurve.Linear0Db: return PanCurve.Linear_0Db;
                case Nw4rXmlPanCurve.Linear0DbClamp: return PanCurve.Linear_0Db_Clamp;
                case Nw4rXmlPanCurve.Linear: return PanCurve.Linear;
            }
            return PanCurve.Sqrt;
        }
        /// <summary>
        /// Any value other than Dual or Balance falls back to Dual.
        /// </summary>
        private PanMode _Convert(Nw4rXmlPanMode inputPanMode)
        {
            switch (inputPanMode)
            {
                case Nw4rXmlPanMode.Dual: return PanMode.Dual;
                case Nw4rXmlPanMode.Balance: return PanMode.Balance;
            }
            return PanMode.Dual;
        }
        /// <summary>
        /// Any value other than Log or Linear falls back to Log.
        /// </summary>
        private DecayCurve3D _Convert(Nw4rDecayCurve inputDecayCurve3D)
        {
            switch (inputDecayCurve3D)
            {
                case Nw4rDecayCurve.Log: return DecayCurve3D.Log;
                case Nw4rDecayCurve.Linear: return DecayCurve3D.Linear;
            }
            return DecayCurve3D.Log;
        }
        /// <summary>
        /// Stream and wave-sound formats use separate legacy enums but map to the same encodings,
        /// each falling back to Adpcm for unlisted values.
        /// </summary>
        private WaveEncoding _Convert(Nw4rSoundSetStrmFileFormat inputStreamFileFormat)
        {
            switch (inputStreamFileFormat)
            {
                case Nw4rSoundSetStrmFileFormat.Adpcm: return WaveEncoding.Adpcm;
                case Nw4rSoundSetStrmFileFormat.Pcm8: return WaveEncoding.Pcm8;
                case Nw4rSoundSetStrmFileFormat.Pcm16: return WaveEncoding.Pcm16;
            }
            return WaveEncoding.Adpcm;
        }
        private WaveEncoding _Convert(Nw4rSoundSetWaveSoundFileFormat inputWaveSoundFileFormat)
        {
            switch (inputWaveSoundFileFormat)
            {
                case Nw4rSoundSetWaveSoundFileFormat.Adpcm: return WaveEncoding.Adpcm;
                case Nw4rSoundSetWaveSoundFileFormat.Pcm8: return WaveEncoding.Pcm8;
                case Nw4rSoundSetWaveSoundFileFormat.Pcm16: return WaveEncoding.Pcm16;
            }
            return WaveEncoding.Adpcm;
        }
        /// <summary>
        /// Text and Smf map by name; Binary and any unlisted value both map to Text.
        /// </summary>
        private SequenceSoundFileType _Convert(Nw4rSoundSetSeqFileType inputSequenceSoundFileType)
        {
            switch (inputSequenceSoundFileType)
            {
                case Nw4rSoundSetSeqFileType.Text: return SequenceSoundFileType.Text;
                case Nw4rSoundSetSeqFileType.Smf: return SequenceSoundFileType.Smf;
                case Nw4rSoundSetSeqFileType.Binary: return SequenceSoundFileType.Text;
            }
            return SequenceSoundFileType.Text;
        }
    }
}
