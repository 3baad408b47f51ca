/*
 * Turns a Bank project tree of instruments, key regions and velocity regions into a BankBinary
 * whose info block holds a wave ID table and an instrument set. Build runs in two passes.
 * BuildOrderedParameterPair walks every velocity region and gives each distinct output target a
 * sequential index, recording it in both a table and a dictionary. The Create methods then build
 * the instrument, key region and velocity region info, and each velocity region looks up its wave
 * index in that dictionary. The public Create methods therefore depend on an earlier Build having
 * filled the dictionary for the same bank.
 */
using System;
using System.Collections.Generic;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.BankElements;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class BankFileBuilder
    {
        public BankFileBuilder(string signature)
        {
            Ensure.Argument.NotNull(signature);

            this.Signature = signature;
        }

        public string Signature
        {
            get { return this.signature; }
            set { this.signature = value; }
        }
        string signature;

        /// <summary>
        /// Maps each output target to its position in waveIDTable. The two are filled together and
        /// cleared together, so they stay aligned in length and order.
        /// </summary>
        Dictionary<IOutput, uint> waveIDDictionary = new Dictionary<IOutput, uint>();
        List<WaveID> waveIDTable = new List<WaveID>();

        public BankBinary Build(Bank bank, WaveArchive waveArchive)
        {
            Ensure.Argument.NotNull(bank);
            Ensure.Argument.NotNull(waveArchive);

            // Must run before BuildInfoBlock because CreateVelocityRegionInfo reads
            // waveIDDictionary.
            BuildOrderedParameterPair(bank, waveArchive);

            var bankBinary = new BankBinary(this.Signature, 1, 0, 1, 0);
            this.BuildInfoBlock(bankBinary.InfoBlock.Body, bank);

            return bankBinary;
        }

        public void BuildInfoBlock(InfoBlockBody body, Bank bank)
        {
            // Entries are added in first-seen order, so position n here is the index stored in the
            // dictionary for that output.
            foreach (var waveID in waveIDTable)
            {
                body.WaveIDTable.Items.Add(waveID);
            }

            foreach (Instrument instrument in bank.Children)
            {
                body.InstrumentSet.Items.Add(CreateInstrumentInfo(instrument));
            }
        }

        public InstrumentInfo CreateInstrumentInfo(Instrument instrument)
        {
            var instrumentInfo = new InstrumentInfo()
            {
                ProgramNo = instrument.ProgramNo,
                Name = instrument.Name,
                IsEnabled = instrument.IsEnabled,
            };

            foreach (KeyRegion keyRegion in instrument.Children)
            {
                instrumentInfo.Items.Add(CreateKeyRegionInfo(keyRegion));
            }

            return instrumentInfo;
        }

        public KeyRegionInfo CreateKeyRegionInfo(KeyRegion keyRegion)
        {
            var keyRegionInfo = new KeyRegionInfo()
            {
                RangeMin = (byte)keyRegion.KeyMin,
                RangeMax = (byte)keyRegion.KeyMax,
            };

            foreach (VelocityRegion velocityRegion in keyRegion.Children)
            {
                keyRegionInfo.Items.Add(CreateVelocityRegionInfo(velocityRegion));
            }

            return keyRegionInfo;
        }

        public VelocityRegionInfo CreateVelocityRegionInfo(VelocityRegion velocityRegion)
        {
            var velocityRegionInfo = new VelocityRegionInfo()
            {
                RangeMin = (byte)velocityRegion.VelocityMin,
                RangeMax = (byte)velocityRegion.VelocityMax,
                WaveIDIndex = this.waveIDDictionary[velocityRegion.GetOutputTarget()],
            };

            velocityRegionInfo.Parameters.Key = new ParameterKey()
            {
                OriginalKey = (byte)velocityRegion.OriginalKey,
            };

            velocityRegionInfo.Parameters.Volume = new ParameterVolume()
            {
                Volume = this.GetVolume(velocityRegion),
            };

            velocityRegionInfo.Parameters.Pan = new ParameterPan()
            {
                Pan = this.GetPan(velocityRegion),
            };

            velocityRegionInfo.Parameters.Pitch = new ParameterSingle()
            {
                Value = this.GetPitch(velocityRegion),
            };

            var envelope = this.GetEnvelope(velocityRegion);
            velocityRegionInfo.Parameters.Envelope = new ParameterEnvelope()
            {
                Data = new ParameterAdshrEnvelope()
                {
                    Attack = (byte)envelope.Attack,
                    Decay = (byte)envelope.Decay,
                    Sustain = (byte)envelope.Sustain,
                    Hold = (byte)envelope.Hold,
                    Release = (byte)envelope.Release,
                }
            };

            velocityRegionInfo.Parameters.InstrumentNoteParam = new ParameterInstrumentNoteParam()
            {
                IsIgnoreNoteOff = velocityRegion.PercussionMode,
                KeyGroup = (byte)velocityRegion.KeyGroup,
                InterpolationType = (byte)velocityRegion.InterpolationType,
            };

            return velocityRegionInfo;
        }

        private byte GetVolume(VelocityRegion velocityRegion)
        {
            // The grandparent of a velocity region (its key region's parent) must be an
            // Instrument, otherwise this throws.
            var instrument = velocityRegion.Parent.Parent as Instrument;
            if (instrument == null) { throw new Exception("internal error"); }

            // Both volumes are treated as fractions of 127 and multiplied, then truncated. For
            // example, 64 and 64 give 0.504 × 0.504 × 127 ≈ 32.25, which becomes 32, and 100 with
            // 127 gives 100.
            var volume = (instrument.Volume / 127.0) * (velocityRegion.Volume / 127.0);
            var i = (int)(127.0 * volume);

            // Clamps results from out-of-range inputs to the 0..127 byte range.
            if (i < 0) { return 0; }
            if (i > 127) { return 127; }
            return (byte)i;
        }

        private byte GetPan(VelocityRegion velocityRegion)
        {
            var i = velocityRegion.Pan;

            // Pan is clamped to 0..127 and not scaled.
            if (i < 0) { return 0; }
            if (i > 127) { return 127; }
            return (byte)i;
        }

        private float GetPitch(VelocityRegion velocityRegion)
        {
            var instrument = velocityRegion.Parent.Parent as Instrument;
            if (instrument == null) { throw new Exception("internal error"); }

            // Region and instrument cents and semitones combine into one frequency ratio as a
            // product of powers of two. For example, +12 semitones gives 2.0, and adding -1200
            // cents brings the result back to 1.0.
            var ratio = 1.0;
            ratio *= Math.Pow(2.0, velocityRegion.PitchCents / 1200.0f);
            ratio *= Math.Pow(2.0, instrument.PitchCents / 1200.0f);
            ratio *= Math.Pow(2.0, velocityRegion.PitchSemitones / 12.0f);
            ratio *= Math.Pow(2.0, instrument.PitchSemitones / 12.0f);
            return Convert.ToSingle(ratio);
        }

        private Envelope GetEnvelope(VelocityRegion velocityRegion)
        {
            var instrument = velocityRegion.Parent.Parent as Instrument;
            if (instrument == null) { throw new Exception("internal error"); }

            // Only the Instrument and VelocityRegion modes are supported. KeyRegion, Lower and any
            // other value throw.
            switch (instrument.EnvelopeMode)
            {
                case InstrumentEnvelopeMode.Instrument:
                    return instrument.Envelope;
                case InstrumentEnvelopeMode.VelocityRegion:
                    return velocityRegion.Envelope;
                case InstrumentEnvelopeMode.KeyRegion:
                case InstrumentEnvelopeMode.Lower:
                default:
                    throw new Exception("internal error : invalid envelope mode.");
            }
        }

        void BuildOrderedParameterPair(Bank bank, WaveArchive waveArchive)
        {
            // Clearing both collections lets one builder instance run Build again for a different
            // bank without stale indices.
            this.waveIDDictionary.Clear();
            this.waveIDTable.Clear();

            foreach (VelocityRegion velocityRegion in bank.GetVelocityRegions())
            {
                var output = velocityRegion.GetOutputTarget();
                Ensure.Operation.ObjectNotNull(output);

                // Outputs repeated across velocity regions get only one table entry. For example,
                // regions with outputs A, B, A receive indices 0, 1, 0.
                if (!this.waveIDDictionary.ContainsKey(output))
                {
                    this.waveIDDictionary.Add(output, (uint)this.waveIDTable.Count);

                    this.waveIDTable.Add(new WaveID()
                    {
                        WaveArchiveID = waveArchive.GetID(),
                        WaveIndex = this.GetWaveIndex(waveArchive, output),
                    });
                }
            }
        }

        uint GetWaveIndex(WaveArchive waveArchive, IOutput output)
        {
            // Looks up the output's position in the archive's item output target list. The cast
            // requires that list to be a ListDecorator.
            return (uint)((ListDecorator<IOutput>)waveArchive.GetItemOutputTargets()).IndexOf(output);
        }
    }
}
