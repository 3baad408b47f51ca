using System;
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Legacies.FileFormat.NitroFileFormat
{
    /// <summary>
    /// A legacy bank text file: "@InstList" then one instrument a line, e.g.
    /// "PIANO: Type=Pcm, Index=0, SrcFilePath=piano.wav, OriginalKey=60". Type is Pcm, Swav, Psg,
    /// Noise, Null, KeySplit or DrumSet; a KeySplit or DrumSet entry ends with "{" and lists its
    /// instruments, each Index being the highest key (KeySplit) or the first key (DrumSet) it plays.
    /// </summary>
    public class NitroTextBank
    {
        private List<NitroTextBankInst> instList = new List<NitroTextBankInst>();

        public List<NitroTextBankInst> InstList { get { return this.instList; } }
    }

    public class NitroTextBankReader
    {
        public NitroTextBank Read(string filePath)
        {
            NitroTextBank bank = new NitroTextBank();
            LegacyTextReader.Read(filePath, bank, kind => Type.GetType(typeof(NitroTextBank).Namespace + ".NitroTextBank" + kind + "Inst"));
            return bank;
        }
    }

    public class NitroTextBankInst
    {
        public NitroTextBankInst() { this.Label = string.Empty; }

        public string Label { get; set; }
        public int Index { get; set; }
    }

    public class NitroTextBankNullInst : NitroTextBankInst { }

    /// <summary>A Release of 255 marks a percussion sound.</summary>
    public class NitroTextBankInstWithParams : NitroTextBankInst
    {
        public int OriginalKey { get; set; }
        public int Attack { get; set; }
        public int Decay { get; set; }
        public int Sustain { get; set; }
        public int Release { get; set; }
        public int Pan { get; set; }
    }

    public enum NitroTextBankPcmFileType { Adpcm, Pcm16, Pcm8 }

    public class NitroTextBankPcmInst : NitroTextBankInstWithParams
    {
        public string SrcFilePath { get; set; }
        public NitroTextBankPcmFileType PcmFileType { get; set; }
        public int WaveGroupNo { get; set; }
    }

    public class NitroTextBankSwavInst : NitroTextBankPcmInst { }

    public enum NitroTextBankDuty { Duty_1_8, Duty_2_8, Duty_3_8, Duty_4_8, Duty_5_8, Duty_6_8, Duty_7_8 }

    public class NitroTextBankPsgInst : NitroTextBankInstWithParams
    {
        public NitroTextBankDuty Duty { get; set; }
    }

    public class NitroTextBankNoiseInst : NitroTextBankInstWithParams { }

    public class NitroTextBankKeySplit : List<NitroTextBankInst> { }

    public class NitroTextBankKeySplitInst : NitroTextBankInst
    {
        public NitroTextBankKeySplitInst() { this.KeySplit = new NitroTextBankKeySplit(); }

        public NitroTextBankKeySplit KeySplit { get; private set; }
    }

    /// <summary>The last key of a drum set is the first key of its last instrument.</summary>
    public class NitroTextBankDrumSet : List<NitroTextBankInst>
    {
        public int KeyMax { get { return this.Count == 0 ? 0 : this[this.Count - 1].Index; } }
    }

    public class NitroTextBankDrumSetInst : NitroTextBankInst
    {
        public NitroTextBankDrumSetInst() { this.DrumSet = new NitroTextBankDrumSet(); }

        public NitroTextBankDrumSet DrumSet { get; private set; }
    }
}
