/*
 * Builds a WaveSoundBinary from a wave sound set and the wave archive holding its waves. Build
 * first runs BuildWaveIDs, which fills two shared fields: a table with one WaveID per distinct
 * output target of the enabled wave sounds, and a map from each target to its row in that table.
 * BuildInfoBlock then writes one metadata item per enabled sound, whose note info refers to that
 * table by row, and copies the table into the block. The fields are reset only by BuildWaveIDs, so
 * calling the public BuildInfoBlock alone uses whatever the last Build left behind.
 */
using System.Collections.Generic;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.WaveSoundElements;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class WaveSoundFileBuilder
    {
        #region constructor

        public WaveSoundFileBuilder(string signature)
        {
            Ensure.Argument.NotNull(signature);

            this.Signature = signature;
        }

        #endregion
        #region public properties

        public string Signature
        {
            get { return this.m_signature; }
            set { this.m_signature = value; }
        }

        #endregion
        #region public methods

        public WaveSoundBinary Build(WaveSoundSet waveSoundSet, WaveArchive waveArchive)
        {
            Ensure.Argument.NotNull(waveSoundSet);

            // Must run before BuildInfoBlock, because CreateNoteInfo looks each sound's output
            // target up in the map this fills.
            this.BuildWaveIDs(waveSoundSet, waveArchive);

            // The four numbers after the signature are fixed at 1, 0, 0, 0 here.
            var file = new WaveSoundBinary(this.Signature, 1, 0, 0, 0);

            this.BuildInfoBlock(file.InfoBlock.Body, waveSoundSet);

            return file;
        }

        /// <summary>
        /// Children are cast to WaveSound, so any other child type throws InvalidCastException.
        /// </summary>
        public void BuildInfoBlock(InfoBlockBody body, WaveSoundSet waveSoundSet)
        {
            foreach (Component child in waveSoundSet.Children)
            {
                WaveSound waveSound = (WaveSound)child;
                // The same enabled filter as in BuildWaveIDs, so every sound reaching
                // CreateNoteInfo has a map entry.
                if (!waveSound.IsEnabled) continue;

                body.Items.Add(this.CreateWaveSoundMetaData(waveSound));
            }

            // The table goes into the block in the order BuildWaveIDs first met each output
            // target.
            foreach (var waveID in this.m_waveIDs)
            {
                body.WaveIDTable.Items.Add(waveID);
            }
        }
        #endregion
        #region private methods

        private WaveSoundMetaData CreateWaveSoundMetaData(WaveSound waveSound)
        {
            return new WaveSoundMetaData
            {
                WaveSoundInfo   = this.CreateWaveSoundInfo(waveSound),
                TrackInfos      = this.CreateTrackInfoList(waveSound),
                NoteInfos       = this.CreateNoteInfoList(waveSound),
            };
        }

        private WaveSoundInfo CreateWaveSoundInfo(WaveSound waveSound)
        {
            // Attack, decay, sustain and hold are fixed at 127; only the release comes from the
            // wave sound. The byte casts keep the low 8 bits of each value, and FxSends holds
            // exactly two entries: AuxA, then AuxB.
            return new WaveSoundInfo
            {
                Parameters =
                {
                    Pan = new ParameterPan
                    {
                        Pan                             = (byte)waveSound.Pan,
                        SurroundPan                     = (byte)waveSound.SurroundPan,
                    },
                    Pitch = new ParameterSingle
                    {
                        Value                           = System.Convert.ToSingle(waveSound.Pitch),
                    },
                    Sends = new ParameterSends
                    {
                        MainSend                        = (byte)waveSound.Sends.MainSend,
                        FxSends                         = new byte[]
                        {
                            (byte)waveSound.Sends.AuxASend,
                            (byte)waveSound.Sends.AuxBSend,
                        },
                    },
                    Envelope = new ParameterEnvelope
                    {
                        Data                = new ParameterAdshrEnvelope
                        {
                            Attack          = 127,
                            Decay           = 127,
                            Sustain         = 127,
                            Hold            = 127,
                            Release         = (byte)waveSound.ReleaseEnvelope,
                        },
                    },
                },
            };
        }

        private TrackInfoList CreateTrackInfoList(WaveSound waveSound)
        {
            return new TrackInfoList
            {
                Items =
                {
                    this.CreateTrackInfo(waveSound),
                },
            };
        }

        private TrackInfo CreateTrackInfo(WaveSound waveSound)
        {
            // Every wave sound gets one track holding a single default NoteEvent.
            return new TrackInfo
            {
                NoteEvents =
                {
                    Items =
                    {
                        new NoteEvent
                        {
                            // 特になにもしない
                        }
                    }
                },
            };
        }

        private NoteInfoList CreateNoteInfoList(WaveSound waveSound)
        {
            return new NoteInfoList
            {
                Items =
                {
                    this.CreateNoteInfo(waveSound),
                },
            };
        }

        private NoteInfo CreateNoteInfo(WaveSound waveSound)
        {
            // The indexer throws KeyNotFoundException if the target was not registered by
            // BuildWaveIDs.
            return new NoteInfo
            {
                WaveIDIndex                             = this.m_waveIDIndexMap[waveSound.GetOutputTarget()],
            };
        }

        private void BuildWaveIDs(WaveSoundSet waveSoundSet, WaveArchive waveArchive)
        {
            // Both collections are cleared first, so each Build starts from an empty table.
            this.m_waveIDIndexMap.Clear();
            this.m_waveIDs.Clear();

            foreach (Component child in waveSoundSet.Children)
            {
                WaveSound waveSound = (WaveSound)child;
                if (!waveSound.IsEnabled) continue;

                IOutput output = waveSound.GetOutputTarget();
                Ensure.Operation.ObjectNotNull(output);

                // Deduplicates shared targets: sounds A, B and C with targets X, X and Y give two
                // table rows, with X mapped to 0 and Y to 1, so A and B both refer to row 0.
                if (this.m_waveIDIndexMap.ContainsKey(output)) continue;

                // The row index is the table count before adding, which keeps map values and list
                // positions in step.
                this.m_waveIDIndexMap.Add(output, (uint)this.m_waveIDs.Count);
                this.m_waveIDs.Add(new WaveID
                {
                    WaveArchiveID           = waveArchive.GetID(),
                    WaveIndex               = this.GetWaveIndex(waveArchive, output),
                });
            }
        }

        private uint GetWaveIndex(WaveArchive waveArchive, IOutput output)
        {
            // IndexOf returns -1 when the target is not in the archive, and the default unchecked
            // cast turns that into uint.MaxValue.
            uint index = (uint)waveArchive.GetItemOutputTargets().IndexOf(output);

            if (index == uint.MaxValue)
            {
                throw new System.Exception("failed to get wave index.");
            }

            return index;
        }

        #endregion
        #region data members

        /// <summary>
        /// Maps an output target to its row in m_waveIDs; both are rebuilt together by
        /// BuildWaveIDs.
        /// </summary>
        private readonly Dictionary<IOutput, uint>                  m_waveIDIndexMap    = new Dictionary<IOutput, uint>();
        private readonly List<WaveID>                               m_waveIDs           = new List<WaveID>();

        private string                  m_signature;

        #endregion
    }
}
