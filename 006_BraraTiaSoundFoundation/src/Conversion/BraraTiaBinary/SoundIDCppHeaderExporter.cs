/*
 * Writes a C++ header of static const unsigned int constants, one per enabled project item, in six
 * sections and in a fixed order: sounds, sound groups, banks, players, wave archives, groups. Each
 * section numbers its enabled items from zero in enumeration order and pairs the index with the
 * section's ItemType in an ItemID. AppendSoundSetItemInfo then prints the item name with
 * ItemID.Value. Disabled items are skipped without using an index, so enabling or disabling one
 * shifts the IDs of every later item in its section.
 */
using System.IO;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public class SoundIDCppHeaderExporter
    {
        /// <summary>
        /// サウンドプロジェクトからSoundID.hを出力する。
        /// </summary>
        /// <param name="writer">出力先のライター。</param>
        /// <param name="projectService">SoundIDを取得するサウンドプロジェクト。</param>
        public void Export(TextWriter writer, SoundProjectService projectService)
        {
            // SoundIDの生成
            Ensure.Argument.NotNull(writer);
            // Both arguments are checked before anything is written, so a null project leaves the
            // writer untouched.
            Ensure.Argument.NotNull(projectService);

            // SoundID
            ExportSoundIDs(writer, projectService);
            // A blank line separates each section; every section starts its own counter at zero
            // because each ItemType numbers its items independently.
            writer.WriteLine();

            // SoundGroupID
            ExportSoundGroupIDs(writer, projectService);
            writer.WriteLine();

            // BankID
            ExportSoundSetBankIDs(writer, projectService);
            writer.WriteLine();

            // PlayerID
            ExportPlayerIDs(writer, projectService);
            writer.WriteLine();

            // WaveArchiveID
            ExportWaveArchiveIDs(writer, projectService);
            writer.WriteLine();

            // GroupID
            ExportGroupIDs(writer, projectService);
        }

        /// <summary>
        /// ストリームサウンド、シーケンスサウンド、ウェーブサウンドのIDを出力する。
        /// </summary>
        /// <param name="writer">出力先のライター。</param>
        /// <param name="projectService">サウンドプロジェクト。</param>
        public void ExportSoundIDs(TextWriter writer, SoundProjectService projectService)
        {
            // Stream, wave and sequence sounds share one counter, so streams take the lowest
            // indices, then wave sounds, then sequence sounds; with 2 enabled streams and 3
            // enabled wave sounds, the first enabled sequence sound gets index 5.
            writer.WriteLine("// SoundIDs");
            //ItemIDの2byte目から0~4までのビットの値
            uint soundIndex = 0;
            //---ストリームサウンド---
            foreach (var stream in projectService.StreamSounds)
            {
                if (false == stream.IsEnabled)
                {
                    continue;
                }
                AppendSoundSetItemInfo(writer, stream, new ItemID(ItemType.Sound, soundIndex));
                soundIndex++;
            }
            //---ウェーブサウンド---
            foreach (var waveSoundSet in projectService.WaveSoundSets)
            {
                if (false == waveSoundSet.IsEnabled)
                {
                    continue;
                }
                // A wave sound is emitted only when both it and its set are enabled, because a
                // disabled set is skipped before its children are visited; the foreach casts each
                // child to WaveSound.
                foreach (WaveSound waveSound in waveSoundSet.Children)
                {
                    if (false == waveSound.IsEnabled)
                    {
                        continue;
                    }
                    AppendSoundSetItemInfo(writer, waveSound, new ItemID(ItemType.Sound, soundIndex));
                    soundIndex++;
                }
            }
            //---シーケンスサウンド---
            foreach (var sequenceSound in projectService.SequenceSounds)
            {
                if (false == sequenceSound.IsEnabled)
                {
                    continue;
                }
                // Sequence sounds come from a flat list rather than through their sets, so the
                // parent set's flag is checked here; a sequence sound whose parent is not a
                // SequenceSoundSet is filtered only by its own flag.
                if (sequenceSound.Parent is SequenceSoundSet)
                {
                    if (false == sequenceSound.Parent.IsEnabled)
                    {
                        continue;
                    }
                }
                AppendSoundSetItemInfo(writer, sequenceSound, new ItemID(ItemType.Sound, soundIndex));
                soundIndex++;
            }
        }

        /// <summary>
        /// WaveSoundSet、SequenceSoundSetのIDを出力する。
        /// </summary>
        /// <param name="writer">出力先のライター。</param>
        /// <param name="projectService">サウンドプロジェクト。</param>
        public void ExportSoundGroupIDs(TextWriter writer, SoundProjectService projectService)
        {
            // Wave sound sets and sequence sound sets share the SoundGroup numbering: the count of
            // enabled wave sound sets returned by the first call becomes the starting index for
            // sequence sound sets.
            writer.WriteLine("// SoundGroupIDs");
            //ItemIDの2byte目から0~4までのビットの値
            uint soundGroupIndex = 0;
            // WaveSoundSet
            soundGroupIndex = ExportSoundGroupWaveSoundSetIDs(writer, projectService);
            // SequenceSoundSet
            ExportSoundGroupSequenceSoundSetIDs(writer, projectService, soundGroupIndex);
        }

        /// <summary>
        /// WaveSoundSetのIDを出力する。
        /// </summary>
        /// <param name="writer">出力先のライター。</param>
        /// <param name="projectService">サウンドプロジェクト。</param>
        /// <returns>サウンドグループのidの終了地点。</returns>
        public uint ExportSoundGroupWaveSoundSetIDs(TextWriter writer, SoundProjectService projectService)
        {
            writer.WriteLine("// WaveSoundSetIDs");
            // Counts from zero independently of ExportSoundIDs, since these IDs use
            // ItemType.SoundGroup.
            uint soundGroupIndex = 0;
            // WaveSoundSet
            foreach (var waveSoundSet in projectService.WaveSoundSets)
            {
                if (false == waveSoundSet.IsEnabled)
                {
                    continue;
                }
                AppendSoundSetItemInfo(writer,
                                        waveSoundSet,
                                        new ItemID(ItemType.SoundGroup,
                                                            soundGroupIndex));
                soundGroupIndex++;
            }
            // The value returned is one past the last index used, which is also the number of
            // enabled sets; three enabled wave sound sets use 0 to 2 and return 3.
            return soundGroupIndex;
        }

        /// <summary>
        /// SequenceSoundSetのIDを出力する。
        /// </summary>
        /// <param name="writer">出力先のライター。</param>
        /// <param name="projectService">サウンドプロジェクト。</param>
        public void ExportSoundGroupSequenceSoundSetIDs(TextWriter writer, SoundProjectService projectService,
                                                        uint soundGroupIndex)
        {
            // soundGroupIndex arrives by value, so incrementing it here leaves the caller's
            // variable unchanged; after three wave sound sets, the first enabled sequence sound
            // set gets index 3.
            writer.WriteLine("// SequenceSoundSetIDs");
            // SequenceSoundSet
            foreach (var sequenceSoundSet in projectService.SequenceSoundSets)
            {
                if (false == sequenceSoundSet.IsEnabled)
                {
                    continue;
                }
                AppendSoundSetItemInfo(writer, sequenceSoundSet,
                                        new ItemID(ItemType.SoundGroup, soundGroupIndex));
                soundGroupIndex++;
            }
        }

        /// <summary>
        /// サウンドセットバンクのIDを出力する。
        /// </summary>
        /// <param name="writer">出力先のライター。</param>
        /// <param name="projectService">サウンドプロジェクト。</param>
        public void ExportSoundSetBankIDs(TextWriter writer,
                                                 SoundProjectService projectService)
        {
            // Only enabled sound set banks are numbered, and the bank index runs independently of
            // every other section.
            writer.WriteLine("// BankIDs");
            //ItemIDの2byte目から0~4までのビットの値
            uint bankIndex = 0;
            //---バンク---
            foreach (var soundSetBank in projectService.SoundSetBanks)
            {
                if (false == soundSetBank.IsEnabled)
                {
                    continue;
                }
                AppendSoundSetItemInfo(writer, soundSetBank,
                                        new ItemID(ItemType.Bank, bankIndex));
                bankIndex++;
            }
        }

        /// <summary>
        /// プレイヤーのIDを出力する。
        /// </summary>
        /// <param name="writer">出力先のライター。</param>
        /// <param name="projectService">サウンドプロジェクト。</param>
        public void ExportPlayerIDs(TextWriter writer, SoundProjectService projectService)
        {
            // The foreach casts each element of projectService.Players to Player; only enabled
            // players consume an index.
            writer.WriteLine("// PlayerIDs");
            //ItemIDの2byte目から0~4までのビットの値
            uint playerIndex = 0;
            //---プレイヤー---
            foreach (Player player in projectService.Players)
            {
                if (false == player.IsEnabled)
                {
                    continue;
                }
                AppendSoundSetItemInfo(writer, player,
                                                new ItemID(ItemType.Player, playerIndex));
                playerIndex++;
            }
        }

        /// <summary>
        /// ウェーブアーカイブのIDを出力する。
        /// </summary>
        /// <param name="writer">出力先のライター。</param>
        /// <param name="projectService">サウンドプロジェクト。</param>
        public void ExportWaveArchiveIDs(TextWriter writer, SoundProjectService projectService)
        {
            // Disabled wave archives are left out of the header and do not advance the index.
            writer.WriteLine("// WaveArchiveIDs");
            //ItemIDの2byte目から0~4までのビットの値
            uint waveArchiveIndex = 0;
            //---ウェーブアーカイブ---
            foreach (WaveArchive waveArchive in projectService.WaveArchives)
            {
                if (false == waveArchive.IsEnabled)
                {
                    continue;
                }
                AppendSoundSetItemInfo(writer, waveArchive,
                                            new ItemID(ItemType.WaveArchive, waveArchiveIndex));
                waveArchiveIndex++;
            }
        }

        /// <summary>
        /// グループのIDを出力する。
        /// </summary>
        /// <param name="writer">出力先のライター。</param>
        /// <param name="projectService">サウンドプロジェクト。</param>
        public void ExportGroupIDs(TextWriter writer, SoundProjectService projectService)
        {
            writer.WriteLine("// GroupIDs");
            //ItemIDの2byte目から0~4までのビットの値
            uint waveArchiveIndex = 0;
            //---グループ---
            foreach (Group group in projectService.Groups)
            {
                if (false == group.IsEnabled)
                {
                    continue;
                }
                AppendSoundSetItemInfo(writer, group, new ItemID(ItemType.Group, waveArchiveIndex));
                waveArchiveIndex++;
            }
        }

        private void AppendSoundSetItemInfo(TextWriter writer, SoundSetItem item, ItemID itemID)
        {
            // Prints one line per item, such as static const unsigned int NAME = 0x0000001F; for a
            // value of 31. The item name becomes the C++ identifier unchanged, and the X8 format
            // pads ItemID.Value to eight uppercase hex digits.
            writer.WriteLine(string.Format("static const unsigned int {0} = 0x{1:X8};",
                             item.Name,
                             itemID.Value));
        }
    }
}
