namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    using System.Linq;
    using System.Collections;
    using System.Collections.Generic;
    using BraraTia.SoundFoundation.Core.Collections;
    using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
    using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.SoundArchiveElements;
    using BraraTia.SoundFoundation.Projects;
    using BraraTia.ToolDevelopmentKit;

    /// <summary>
    /// Represents a class to build file format of BraraTia for Revolution (sound archive).
    /// </summary>
    internal class SoundArchiveFileBuilder
    {
        #region Private Field

        /// <summary>The signature of binary.</summary>
        private string signature;

        #endregion Private Field

        #region Public Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundArchiveFileBuilder" /> class.
        /// </summary>
        /// <param name="signature">The signature of binary.</param>
        /// <exception cref="System.ArgumentNullException">Argument {signature} is null.</exception>
        public SoundArchiveFileBuilder(string signature)
        {
            // A null signature is rejected here. The Signature setter does not repeat this check.
            Ensure.Argument.NotNull(signature);

            this.Signature = signature;
        }

        #endregion Public Constructor

        #region Public Property

        /// <summary>
        /// Gets or sets a binary signature.
        /// </summary>
        public string Signature
        {
            get { return signature; }
            set { signature = value; }
        }

        #endregion Public Property

        #region Public Method

        /// <summary>
        /// Build a sound archive.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="fileEntityDictionary">The file entity dictionary.</param>
        /// <param name="fileEntities">An array of file entities..</param>
        /// <returns>A file format of BraraTia for Revolution (sound archive).</returns>
        /// <exception cref="System.ArgumentNullException">Argument {context}, {fileEntityDictionary} or {fileEntities} is null .</exception>
        public SoundArchiveBinary Build(
            SoundArchiveContext context,
            IDictionary<IOutputItem, object> fileEntityDictionary,
            object[] fileEntities)
        {
            // All three arguments are required; the file entity array may be empty.
            Ensure.Argument.NotNull(context);
            Ensure.Argument.NotNull(fileEntityDictionary);
            Ensure.Argument.NotNull(fileEntities);
            
            var soundArchiveBinary = new SoundArchiveBinary(
                this.Signature,
                2,
                0,
                0,
                0)
            {
                ExcludeStringBlock = context.Settings.ExcludeStringTable
            };

            // When the string table is excluded, neither the string table nor the lookup tree is
            // built.
            if (!soundArchiveBinary.ExcludeStringBlock)
            {
                this.Build(context, soundArchiveBinary.StringBlock.Body);
            }

            // The info block refers to file entities through fileEntityDictionary. The file block
            // receives the same objects from fileEntities, so both must describe the same set.
            this.Build(context, soundArchiveBinary.InfoBlock.Body, fileEntityDictionary, fileEntities);
            this.Build(soundArchiveBinary.FileBlock.Body, fileEntities);

            return soundArchiveBinary;
        }

        #endregion Public Method

        #region Private Method

        /// <summary>
        /// Build a <see cref="StringBlockBody" /> from <see cref="SoundArchiveContext" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="stringBlockBody">The string block body.</param>
        private void Build(SoundArchiveContext context, StringBlockBody stringBlockBody)
        {
            // string table
            this.Build(context, stringBlockBody.StringTable);

            // patricia tree
            var tree = new PatriciaTree();

            this.Add(tree, context.AllSounds);
            this.Add(tree, context.AllSoundGroups);
            this.Add(tree, context.SoundSetBanks);
            this.Add(tree, context.Players);
            this.Add(tree, context.Groups);
            this.Add(tree, context.WaveArchives);

            this.Build(stringBlockBody.PatriciaTree, tree);
        }

        /// <summary>
        /// Build a <see cref="InfoBlockBody" /> from <see cref="SoundArchiveContext" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="infoBlockBody">The info block body.</param>
        /// <param name="fileEntityDictionary">The file entity dictionary.</param>
        /// <param name="fileEntities">An array of file entities..</param>
        private void Build(
            SoundArchiveContext context,
            InfoBlockBody infoBlockBody,
            IDictionary<IOutputItem, object> fileEntityDictionary,
            object[] fileEntities)
        {
            // Sections are filled in a fixed order. Each one only reads the context, so no section
            // depends on another being filled first.
            this.Build(context, infoBlockBody.SoundInfoSection);

            this.Build(context, infoBlockBody.BankInfoSection);
            this.Build(context, infoBlockBody.WaveArchiveInfoSection);
            this.Build(context, infoBlockBody.PlayerInfoSection);

            this.Build(context, infoBlockBody.SoundGroupInfoSection);
            this.Build(context, infoBlockBody.GroupInfoSection);
            this.Build(context, infoBlockBody.FileInfoSection, fileEntityDictionary, fileEntities);
            this.Build(context, infoBlockBody.SoundArchivePlayerInfoSection);
        }

        /// <summary>
        /// Build a <see cref="FileBlockBody" /> from an array of file entities.
        /// </summary>
        /// <param name="fileBlockBody">The file block body.</param>
        /// <param name="fileEntities">An array of file entities.</param>
        private void Build(FileBlockBody fileBlockBody, object[] fileEntities)
        {
            // Entities are added in array order, one item per entity. An empty array leaves the
            // file block empty.
            foreach (var fileEntity in fileEntities)
            {
                fileBlockBody.Items.Add(fileEntity);
            }
        }

        /// <summary>
        /// Build a <see cref="StringTable" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="stringTable">The string table.</param>
        private void Build(SoundArchiveContext context, StringTable stringTable)
        {
            foreach (var soundSetItem in context.StringTableItems)
            {
                // Strings are written in the order of context.StringTableItems, each
                // null-terminated.
                stringTable.Items.Add(new NullTerminateString(soundSetItem.Name));
            }
        }

        /// <summary>
        /// Add.
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="enumerator"></param>
        private void Add(PatriciaTree tree, IEnumerable enumerator)
        {
            // The explicit cast in foreach means every element must be a SoundSetItem; any other
            // element throws InvalidCastException.
            foreach (Projects.SoundSetItem soundSetItem in enumerator)
            {
                if (soundSetItem.Name.EndsWith("@AutoGenerated"))
                {
                    continue;
                }

                tree.Add(new PatriciaTreeLeaf(soundSetItem));
            }
        }

        /// <summary>
        /// Build a <see cref="PatriciaTreeBinary" /> from <see cref="PatriciaTree" />.
        /// </summary>
        /// <param name="patriciaTree">The <see cref="PatriciaTreeBinary" />.</param>
        /// <param name="tree">The <see cref="PatriciaTree" />.</param>
        private void Build(PatriciaTreeBinary patriciaTree, PatriciaTree tree)
        {
            // An empty tree has no root. The int -1 is cast unchecked to uint, so RootIndex
            // becomes 0xFFFFFFFF (uint.MaxValue), the same "none" value used for string IDs.
            patriciaTree.RootIndex = (uint)(tree.Root != null ? tree.Root.Index : -1);
            // Nodes are written in the order tree.Nodes yields them, and the stored indices point
            // into this list. Each node is converted by Build(PatriciaTree.INode).
            patriciaTree.Nodes = tree.Nodes
                .Cast<PatriciaTree.INode>().Select(this.GetPatriciaTreeNodeBinary).ToList();
        }

        /// <summary>
        /// Build a <see cref="PatriciaTreeNodeBinary" /> from <see cref="PatriciaTree.INode" />.
        /// </summary>
        /// <param name="node">The <see cref="PatriciaTree.INode" />.</param>
        /// <returns>A <see cref="PatriciaTreeNodeBinary" />.</returns>
        private PatriciaTreeNodeBinary Build(PatriciaTree.INode node)
        {
            // Only leaf nodes carry an item. Internal nodes are written with ItemID.InvalidValue
            // and a StringID of uint.MaxValue.
            var patriciaTreeLeaf = node is PatriciaTree.ILeaf
                ? (node as PatriciaTree.ILeaf).Item as PatriciaTreeLeaf
                : null;

            // uint.MaxValue means "no string ID" throughout this builder; every StringID check
            // below compares against it.
            var binary = new PatriciaTreeNodeBinary
            {
                Node = node,
                StringID = uint.MaxValue
            };

            if (patriciaTreeLeaf == null)
            {
                binary.ItemID = ItemID.InvalidValue;
                return binary;
            }

            // StringID
            if (patriciaTreeLeaf.SoundSetItem.Parameters
                .ContainsKey("StringID@Temporary"))
            {
                // A string ID is read only when the item has the "StringID@Temporary" parameter.
                // Otherwise the leaf keeps uint.MaxValue.
                binary.StringID = SoundSetItemEx.GetStringID(
                    patriciaTreeLeaf.SoundSetItem);
            }

            // ItemID
            binary.ItemID = patriciaTreeLeaf != null
                ? SoundSetItemEx.GetID(patriciaTreeLeaf.SoundSetItem)
                : ItemID.InvalidValue;

            return binary;
        }

        /// <summary>
        /// Build a <see cref="SoundInfoSection" /> from <see cref="SoundArchiveContext" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="soundInfoSection">The sound info section.</param>
        private void Build(SoundArchiveContext context, SoundInfoSection soundInfoSection)
        {
            // stream sound
            foreach (var item in context.StreamSounds)
            {
                // Items are appended by category, so the section lists every stream sound, then
                // every wave sound, then every sequence sound.
                soundInfoSection.Items.Add(this.Build(context, item));
            }

            // wave sound
            foreach (var item in context.WaveSounds)
            {
                soundInfoSection.Items.Add(this.Build(context, item));
            }

            // sequence sound
            foreach (var item in context.SequenceSounds)
            {
                soundInfoSection.Items.Add(this.Build(context, item));
            }
        }

        /// <summary>
        /// Build a stream sound from <see cref="StreamSound" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="sound">The stream sound.</param>
        /// <returns>The sound info.</returns>
        private SoundInfo Build(SoundArchiveContext context, StreamSound sound)
        {
            var soundInfo = new SoundInfo();

            this.Build(context, sound, soundInfo);

            // pan-param
            soundInfo.Parameters.PanParam = new ParameterPanParam
            {
                PanMode = sound.PanMode,
                PanCurve = sound.PanCurve
            };

            // string id
            if (SoundSetItemEx.GetStringID(sound) != uint.MaxValue)
            {
                soundInfo.Parameters.StringID = new ParameterUInt32
                {
                    Value = SoundSetItemEx.GetStringID(sound)
                };
            }

            // track allocation flags
            var trackAllocationFlags = (ushort)~(ushort.MaxValue << sound.Children.Count);

            // type-dependent info
            var streamSoundInfo = new StreamSoundInfo
            {
                TrackAllocationFlags = trackAllocationFlags,
                TotalChannelCount = (ushort)sound.GetChannelCount(),
            };

            // TrackAllocationFlags above holds one low bit per child track. ushort.MaxValue is
            // promoted to int before the shift. With 3 children, 0xFFFF << 3 = 0x7FFF8; its
            // complement cast to ushort is 0x0007. No children gives 0. A count from 16 up to 31
            // sets all 16 bits. C# masks an int shift count to its low five bits, so larger counts
            // wrap.
            soundInfo.TypeDependentInfo = streamSoundInfo;

            return soundInfo;
        }

        /// <summary>
        /// Build a wave sound from <see cref="WaveSound" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="sound">The wave sound.</param>
        /// <returns>The sound info.</returns>
        private SoundInfo Build(SoundArchiveContext context, WaveSound sound)
        {
            var soundInfo = new SoundInfo();

            // Below, AllocateTrackFlags is always 1, setting only bit 0. The send and priority
            // casts to byte keep the low 8 bits; for example, 300 becomes 44.
            this.Build(context, sound, soundInfo);

            // pan-param
            soundInfo.Parameters.PanParam = new ParameterPanParam
            {
                PanMode = sound.PanMode,
                PanCurve = sound.PanCurve
            };

            // string id
            if (SoundSetItemEx.GetStringID(sound) != uint.MaxValue)
            {
                soundInfo.Parameters.StringID = new ParameterUInt32
                {
                    Value = SoundSetItemEx.GetStringID(sound)
                };
            }

            // type-dependent info
            var waveSoundInfo = new WaveSoundInfo
            {
                Index = sound.GetIndex(),
                AllocateTrackFlags = 1u,
            };

            // sends
            waveSoundInfo.Parameters.Sends = new ParameterSends
            {
                MainSend = (byte)sound.Sends.MainSend,
                FxSends = new byte[]
                {
                    (byte)sound.Sends.AuxASend,
                    (byte)sound.Sends.AuxBSend,
                }
            };

            // sound-priority
            waveSoundInfo.Parameters.Priority = new ParameterSoundPriority
            {
                ChannelPriority = (byte)sound.ChannelPriority,
                ReleasePriorityFixed = sound.ReleasePriorityFixed ? (byte)0x1 : (byte)0x0
            };

            soundInfo.TypeDependentInfo = waveSoundInfo;

            return soundInfo;
        }

        /// <summary>
        /// Build a sequence sound from <see cref="SequenceSound" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="sound">The sequence sound.</param>
        /// <returns>The sound info.</returns>
        private SoundInfo Build(SoundArchiveContext context, SequenceSound sound)
        {
            var soundInfo = new SoundInfo();

            // Common parameters are set first. The pan parameter that follows is always Dual with
            // a Sqrt curve, whatever the sequence sound's own settings are.
            this.Build(context, sound, soundInfo);

            // pan-param
            soundInfo.Parameters.PanParam = new ParameterPanParam
            {
                PanMode = PanMode.Dual,
                PanCurve = PanCurve.Sqrt
            };

            // string id
            if (SoundSetItemEx.GetStringID(sound) != uint.MaxValue)
            {
                soundInfo.Parameters.StringID = new ParameterUInt32
                {
                    Value = SoundSetItemEx.GetStringID(sound)
                };
            }

            // type-dependent info
            var sequenceSoundInfo = new SequenceSoundInfo
            {
                AllocateTrackFlags = sound.GetAllocateTrackFlags()
            };

            // Sequence track flags must fit in 16 bits. A larger value stops the build with an
            // exception instead of being written.
            Ensure.Operation.True(
                sequenceSoundInfo.AllocateTrackFlags <= 0xFFFF,
                "sequence sound allocate track flags are invalid.");

            // sound banks
            foreach (var soundSetBank in sound.SoundSetBanks)
            {
                // Bank IDs follow the order of sound.SoundSetBanks, and duplicates are kept.
                sequenceSoundInfo.BankIDTable.Items
                    .Add(SoundSetItemEx.GetID(soundSetBank));
            }

            // start offset
            sequenceSoundInfo.Parameters.StartOffset = new ParameterUInt32
            {
                Value = sound.GetStartOffset()
            };

            // sound priority
            var soundPriority = new ParameterSoundPriority
            {
                ChannelPriority = (byte)sound.ChannelPriority,
                ReleasePriorityFixed = sound.ReleasePriorityFixed ? (byte)0x1 : (byte)0x0
            };

            sequenceSoundInfo.Parameters.Priority = soundPriority;

            soundInfo.TypeDependentInfo = sequenceSoundInfo;

            return soundInfo;
        }

        /// <summary>
        /// Build a common parameters.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="sound">The sound.</param>
        /// <param name="soundInfo">The sound info.</param>
        private void Build(
            SoundArchiveContext context,
            Sound sound,
            SoundInfo soundInfo)
        {
            // file ID
            soundInfo.FileID = this.GetFileIndex(context, sound);

            // player ID
            soundInfo.PlayerID = SoundSetItemEx.GetID(sound.TargetPlayer);

            // volume
            soundInfo.Volume = (byte)sound.Volume;

            // sound-3d param
            soundInfo.Parameters.Sound3D = new ParameterSound3D
            {
                DecayRatio = sound.Sound3D.DecayRatio3D,
                DecayCurveType = sound.Sound3D.DecayCurve3D,
                DopplerFactor = (byte)sound.Sound3D.DopplerFactor3D,
                Volume3D = sound.Sound3D.Enable3DVolume,
                Priority3D = sound.Sound3D.Enable3DPriority,
                Pan3D = sound.Sound3D.Enable3DPan,
                SPan3D = sound.Sound3D.Enable3DSurroundPan,
                Filter3D = sound.Sound3D.Enable3DFilter
            };

            // player param
            soundInfo.Parameters.PlayerParam = new ParameterPlayerParam
            {
                PlayerPriority = (byte)sound.PlayerPriority,
                ActoryPlayerID = (byte)sound.ActorPlayer
            };

            // CTR param
            soundInfo.Parameters.CTRParam = new ParameterUInt32
            {
                Value = (uint)(sound.CTRParameter.FrontBypass ? 1 : 0)
            };

            // user param
            soundInfo.Parameters.UserParam = new ParameterUInt32
            {
                Value = (uint)sound.UserParameter
            };
        }

        /// <summary>
        /// Build a <see cref="BankInfoSection" /> from <see cref="SoundArchiveContext" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="bankInfoSection">The bank info section.</param>
        private void Build(SoundArchiveContext context, BankInfoSection bankInfoSection)
        {
            foreach (var item in context.SoundSetBanks)
            {
                bankInfoSection.Items.Add(this.Build(context, item));
            }
        }

        /// <summary>
        /// Build a <see cref="BankInfo" /> from <see cref="SoundSetBank" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="soundSetBank">The sound set bank.</param>
        /// <returns>A <see cref="BankInfo" />.</returns>
        private BankInfo Build(SoundArchiveContext context, SoundSetBank soundSetBank)
        {
            var bankInfo = new BankInfo
            {
                FileID = this.GetFileIndex(context, soundSetBank)
            };

            // not auto-shared bank
            if (soundSetBank.WaveArchiveReference != "(AutoShared)")
            {
                // As with wave sound sets, an "(AutoShared)" bank gets no wave archive IDs.
                // Otherwise IDs follow the dictionary's value order.
                foreach (var waveArchive in soundSetBank.GetWaveArchiveDictionary().Values)
                {
                    bankInfo.WaveArchiveIDTable.Items
                        .Add((uint)SoundSetItemEx.GetID(waveArchive));
                }
            }

            if (SoundSetItemEx.GetStringID(soundSetBank) != uint.MaxValue)
            {
                bankInfo.Parameters.StringID = new ParameterUInt32
                {
                    Value = SoundSetItemEx.GetStringID(soundSetBank)
                };
            }

            return bankInfo;
        }

        /// <summary>
        /// Build a <see cref="WaveArchiveInfoSection" /> from <see cref="SoundArchiveContext" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="waveArchiveInfoSection">The wave archive info section.</param>
        private void Build(SoundArchiveContext context, WaveArchiveInfoSection waveArchiveInfoSection)
        {
            foreach (var item in context.WaveArchives)
            {
                waveArchiveInfoSection.Items.Add(this.Build(context, item));
            }
        }

        /// <summary>
        /// Build a <see cref="WaveArchiveInfo" /> from <see cref="WaveArchive" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="waveArchive">The wave archive.</param>
        /// <returns>A <see cref="WaveArchiveInfo" />.</returns>
        private WaveArchiveInfo Build(SoundArchiveContext context, WaveArchive waveArchive)
        {
            var waveArchiveInfo = new WaveArchiveInfo
            {
                FileID = this.GetFileIndex(context, waveArchive),
                IsLoadTypeIndividual = waveArchive.LoadType == WaveArchiveLoadType.Individual
            };

            if (SoundSetItemEx.GetStringID(waveArchive) != uint.MaxValue)
            {
                waveArchiveInfo.Parameters.StringID = new ParameterUInt32()
                {
                    Value = SoundSetItemEx.GetStringID(waveArchive)
                };
            }

            // individually loaded wave archive
            if (waveArchiveInfo.IsLoadTypeIndividual)
            {
                // WaveCount is written only for individually loaded wave archives. It equals the
                // number of item output targets.
                waveArchiveInfo.Parameters.WaveCount = new ParameterUInt32()
                {
                    Value = (uint)WaveArchiveEx.GetItemOutputTargets(waveArchive).Count
                };
            }

            return waveArchiveInfo;
        }

        /// <summary>
        /// Build a <see cref="PlayerInfoSection" /> from <see cref="SoundArchiveContext" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="playerInfoSection">The player info section.</param>
        private void Build(SoundArchiveContext context, PlayerInfoSection playerInfoSection)
        {
            foreach (var item in context.Players)
            {
                playerInfoSection.Items.Add(this.Build(context, item));
            }
        }

        /// <summary>
        /// Build a <see cref="PlayerInfo" /> from <see cref="Player" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="player">The player.</param>
        /// <returns>A <see cref="PlayerInfo" />.</returns>
        private PlayerInfo Build(SoundArchiveContext context, Player player)
        {
            var playerInfo = new PlayerInfo
            {
                PlayableSoundMax = (uint)player.SoundLimit
            };

            // HeapSize is always written, even when it is zero.
            playerInfo.Parameters.HeapSize = new ParameterUInt32
            {
                Value = (uint)player.HeapSize
            };

            if (SoundSetItemEx.GetStringID(player) != uint.MaxValue)
            {
                playerInfo.Parameters.StringID = new ParameterUInt32
                {
                    Value = SoundSetItemEx.GetStringID(player)
                };
            }

            return playerInfo;
        }

        /// <summary>
        /// Build a <see cref="SoundGroupInfoSection" /> from <see cref="SoundArchiveContext" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="soundGroupInfoSection">The sound group info section.</param>
        private void Build(SoundArchiveContext context, SoundGroupInfoSection soundGroupInfoSection)
        {
            // wave sound set
            foreach (var item in context.WaveSoundSets)
            {
                // Sound groups are appended with all wave sound sets first, then all sequence
                // sound sets.
                soundGroupInfoSection.Items.Add(this.Build(context, item));
            }

            // sequence sound set
            foreach (var item in context.SequenceSoundSets)
            {
                soundGroupInfoSection.Items.Add(this.Build(context, item));
            }
        }

        /// <summary>
        /// Build a <see cref="SoundGroupInfo" /> from <see cref="WaveSoundSet" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="waveSoundSet">The wave sound set.</param>
        /// <returns>A <see cref="SoundGroupInfo" />.</returns>
        private SoundGroupInfo Build(SoundArchiveContext context, WaveSoundSet waveSoundSet)
        {
            var soundGroupInfo = new SoundGroupInfo();

            // first and last sound
            WaveSound firstSound = null, lastSound = null;

            foreach (WaveSound sound in waveSoundSet.Children)
            {
                // Disabled sounds are skipped, so the range runs from the first enabled sound to
                // the last enabled one.
                if (!sound.IsEnabled)
                {
                    continue;
                }

                if (firstSound == null)
                {
                    firstSound = sound;
                }

                lastSound = sound;
            }

            // With no enabled child, SoundIDFirst and SoundIDLast keep whatever the new
            // SoundGroupInfo holds.
            if (firstSound != null && lastSound != null)
            {
                soundGroupInfo.SoundIDFirst = SoundSetItemEx.GetID(firstSound);
                soundGroupInfo.SoundIDLast = SoundSetItemEx.GetID(lastSound);
            }

            // A wave sound set always contributes exactly one file ID, its own, however many
            // children it has.
            soundGroupInfo.FileIDTable.Items
                .Add(this.GetFileIndex(context, waveSoundSet));

            // string id
            if (SoundSetItemEx.GetStringID(waveSoundSet) != uint.MaxValue)
            {
                soundGroupInfo.Parameters.StringID = new ParameterUInt32
                {
                    Value = SoundSetItemEx.GetStringID(waveSoundSet)
                };
            }

            var typeDependentInfo = new WaveSoundGroupInfo();

            // not auto-shared sound
            if (waveSoundSet.WaveArchiveReference != "(AutoShared)")
            {
                // An "(AutoShared)" reference leaves this table empty. Any other value adds one ID
                // per wave archive, in the dictionary's value order.
                foreach (var waveArchive in waveSoundSet.GetWaveArchiveDictionary().Values)
                {
                    typeDependentInfo.WaveArchiveIDTable.Items
                        .Add((uint)SoundSetItemEx.GetID(waveArchive));
                }
            }

            soundGroupInfo.TypeDependentInfo = typeDependentInfo;

            return soundGroupInfo;
        }

        /// <summary>
        /// Build a <see cref="SoundGroupInfo" /> from <see cref="SequenceSoundSet" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="sequenceSoundSet">The sequence sound set.</param>
        /// <returns>A <see cref="SoundGroupInfo" />.</returns>
        private SoundGroupInfo Build(SoundArchiveContext context, SequenceSoundSet sequenceSoundSet)
        {
            // File IDs in a sequence sound set are kept unique and in first-seen order. Children
            // using files 4, 4 and 7 give a table of [4, 7].
            var fileIndices = new HashSet<uint>();
            var soundGroupInfo = new SoundGroupInfo();

            // first and last sound
            SequenceSound firstSound = null, lastSound = null;

            // file indices must be not duplicate
            foreach (SequenceSound childSound in sequenceSoundSet.Children)
            {
                // Disabled children add neither a file nor a place in the first/last range.
                if (!childSound.IsEnabled)
                {
                    continue;
                }

                if (firstSound == null)
                {
                    firstSound = childSound;
                }

                lastSound = childSound;

                var fileIndex = this.GetFileIndex(context, childSound);

                // A repeated file is skipped only after firstSound and lastSound are updated. A
                // child that shares a file still counts toward the sound ID range.
                if (fileIndices.Contains(fileIndex))
                {
                    continue;
                }

                fileIndices.Add(fileIndex);
                soundGroupInfo.FileIDTable.Items
                    .Add(fileIndex);
            }

            if (firstSound != null && lastSound != null)
            {
                soundGroupInfo.SoundIDFirst = SoundSetItemEx.GetID(firstSound);
                soundGroupInfo.SoundIDLast = SoundSetItemEx.GetID(lastSound);
            }

            // string id
            if (SoundSetItemEx.GetStringID(sequenceSoundSet) != uint.MaxValue)
            {
                soundGroupInfo.Parameters.StringID = new ParameterUInt32
                {
                    Value = SoundSetItemEx.GetStringID(sequenceSoundSet)
                };
            }

            return soundGroupInfo;
        }

        /// <summary>
        /// Build a <see cref="GroupInfoSection" /> from <see cref="SoundArchiveContext" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="group_infoSection">The group info section.</param>
        private void Build(SoundArchiveContext context,GroupInfoSection group_infoSection)
        {
            foreach (var item in context.Groups)
            {
                group_infoSection.Items.Add(this.Build(context, item));
            }
        }

        /// <summary>
        /// Build a <see cref="GroupInfo" /> from <see cref="Projects.Group" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="group">The group.</param>
        /// <returns>A <see cref="GroupInfo" />.</returns>
        private GroupInfo Build(SoundArchiveContext context, Projects.Group group)
        {
            var groupInfo = new GroupInfo
            {
                FileID = this.GetFileIndex(context, group)
            };

            if (SoundSetItemEx.GetStringID(group) != uint.MaxValue)
            {
                groupInfo.Parameters.StringID = new ParameterUInt32
                {
                    Value = SoundSetItemEx.GetStringID(group)
                };
            }

            return groupInfo;
        }

        /// <summary>
        /// Build a <see cref="FileInfoSection" /> from <see cref="SoundArchiveContext" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="file_infoSection">The file info section.</param>
        /// <param name="fileEntityDictionary">The file entity dictionary.</param>
        /// <param name="fileEntities">An array of file entities.</param>
        private void Build(
            SoundArchiveContext context,
            FileInfoSection file_infoSection,
            IDictionary<IOutputItem, object> fileEntityDictionary,
            object[] fileEntities)
        {
            foreach (var item in context.Files)
            {
                file_infoSection.Items.Add(this.Build(context, item, fileEntityDictionary));
            }
        }

        /// <summary>
        /// Build a <see cref="FileInfo" /> from <see cref="ComponentFile" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="file">The component file.</param>
        /// <param name="fileEntityDictionary">The file entity dictionary.</param>
        /// <returns>A <see cref="FileInfo" />.</returns>
        private FileInfo Build(
            SoundArchiveContext context,
            ComponentFile file,
            IDictionary<IOutputItem, object> fileEntityDictionary)
        {
            var info = new FileInfo();
            
            IOutputItem outputItem = null;
            // Only a file with an output item gets an OriginalFileInfo. Without one, the FileInfo
            // is returned with no source set.
            file.OutputTarget.ItemDictionary.TryGetValue(string.Empty, out outputItem);

            // source file
            if (outputItem != null)
            {
                // A non-empty external path is stored as a path, and the file's content is not
                // referenced from the info block.
                if (file.ExternalFilePath.Length != 0)
                {
                    info.OriginalFileInfo = new ExternalFileInfo
                    {
                        FilePath = new NullTerminateString(file.ExternalFilePath)
                    };
                }
                else
                {
                    // The indexer throws KeyNotFoundException if outputItem is missing from
                    // fileEntityDictionary. Every file with an output item and no external path
                    // needs an entry there.
                    info.OriginalFileInfo = new InternalFileInfo
                    {
                        File = fileEntityDictionary[outputItem]
                    };
                }
            }

            return info;
        }

        /// <summary>
        /// Build a <see cref="SoundArchivePlayerInfo" /> from <see cref="SoundArchiveContext" />.
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="soundArchivePlayerInfo">The sound archive player info.</param>
        private void Build(SoundArchiveContext context, SoundArchivePlayerInfo soundArchivePlayerInfo)
        {
            // The ushort casts keep only the low 16 bits of each project count; for example, 70000
            // becomes 4464. StreamTrackMax takes the stream sound count, and WaveTrackMax takes
            // the wave sound count.
            soundArchivePlayerInfo.SequenceSoundMax = (ushort)context.Project.SoundArchivePlayerSequenceSoundCount;
            soundArchivePlayerInfo.SequenceTrackMax = (ushort)context.Project.SoundArchivePlayerSequenceTrackCount;
            soundArchivePlayerInfo.StreamChannelMax = (ushort)context.Project.SoundArchivePlayerStreamChannelCount;
            soundArchivePlayerInfo.StreamSoundMax = (ushort)context.Project.SoundArchivePlayerStreamSoundCount;
            soundArchivePlayerInfo.StreamTrackMax = (ushort)context.Project.SoundArchivePlayerStreamSoundCount;
            soundArchivePlayerInfo.WaveSoundMax = (ushort)context.Project.SoundArchivePlayerWaveSoundCount;
            soundArchivePlayerInfo.WaveTrackMax = (ushort)context.Project.SoundArchivePlayerWaveSoundCount;
        }

        /// <summary>
        /// Gets a file index from <see cref="SoundArchiveContext" /> .
        /// </summary>
        /// <param name="context">The sound archive exporting context.</param>
        /// <param name="component">The project component.</param>
        /// <returns>A file index.</returns>
        /// <exception cref="System.Exception">Component file not found</exception>
        private uint GetFileIndex(SoundArchiveContext context, Component component)
        {
            // A wave sound inside a wave sound set has no file of its own. It resolves to the
            // set's file, so every sound in the set shares one file index.
            var target = component;
            if (target is WaveSound &&
                target.Parent is WaveSoundSet)
            {
                target = target.Parent;
            }

            ComponentFile file;

            try
            {
                // Any failure to resolve the output target's file is rethrown as a plain
                // Exception, with the original attached as the inner exception.
                file = context.GetFile(target.GetOutputTarget());
            }
            catch (System.Exception e)
            {
                throw new System.Exception("internal error : component file not found.", e);
            }

            // The file index is the file's position in context.Files. If the file is not in that
            // list, IndexOf returns -1, which the cast turns into uint.MaxValue.
            return (uint)context.Files.IndexOf(file);
        }

        /// <summary>
        /// Build a <see cref="PatriciaTreeNodeBinary" /> from <see cref="PatriciaTree.INode" />.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>A <see cref="PatriciaTreeNodeBinary" />.</returns>
        private PatriciaTreeNodeBinary GetPatriciaTreeNodeBinary(PatriciaTree.INode node)
        {
            // Wraps Build(PatriciaTree.INode) as a method group so Select can resolve the overload
            // unambiguously.
            return this.Build(node);
        }

        #endregion Private Method

        /// <summary>
        /// This class represents a patricia tree leaf.
        /// </summary>
        private class PatriciaTreeLeaf : IPatriciaTreeItem
        {
            /// <summary>The sound set item.</summary>
            private SoundSetItem soundSetItem;

            /// <summary>
            /// Initializes a new instance of the <see cref="PatriciaTreeLeaf" /> class.
            /// </summary>
            /// <param name="soundSetItem">The sound set item.</param>
            public PatriciaTreeLeaf(SoundSetItem soundSetItem)
            {
                // A leaf without an item would have no key, so null is rejected.
                Ensure.Argument.NotNull(soundSetItem);

                this.SoundSetItem = soundSetItem;
            }

            /// <summary>Gets the sound set item.</summary>
            public BraraTia.SoundFoundation.Projects.SoundSetItem SoundSetItem
            {
                get { return soundSetItem; }
                private set { soundSetItem = value; }
            }

            /// <summary>Gets a key.</summary>
            public string Key
            {
                // The tree keys each leaf by the item's Name.
                get { return this.SoundSetItem.Name; }
            }
        }
    }
}
