using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Legacies.FileFormat.NitroFileFormat
{
    /// <summary>
    /// A legacy project text file: "@SoundSets" lists "Name: FilePath=file.sarc" entries;
    /// "@PreConvertCommands" and "@PostConvertCommands" list one command a line.
    /// </summary>
    public class NitroSoundMakerProject
    {
        private List<SoundSet> soundSets = new List<SoundSet>();

        public NitroSoundMakerProject()
        {
            this.PreConvertCommands = new List<string>();
            this.PostConvertCommands = new List<string>();
        }

        public string FilePath { get; set; }

        public List<SoundSet> SoundSets { get { return this.soundSets; } }

        public List<string> PreConvertCommands { get; set; }

        public List<string> PostConvertCommands { get; set; }

        public void Load(string filePath)
        {
            LegacyTextReader.Read(filePath, this, null);
        }

        public class SoundSet
        {
            public string Name { get; set; }

            public string FilePath { get; set; }
        }

        public class SndArcFileCollection : List<SndArcFile>
        {
        }

        /// <summary>A sound archive text file of the project, kept in the collection it belongs to.</summary>
        public class SndArcFile
        {
            public SndArcFile(SndArcFileCollection collection)
            {
                collection.Add(this);
                this.SndArc = new NitroTextSndArc();
            }

            public string FilePath { get; set; }

            public NitroTextSndArc SndArc { get; private set; }

            public void Load(string filePath)
            {
                LegacyTextReader.Read(filePath, this.SndArc, null);
            }
        }
    }

    /// <summary>
    /// The items of a sound archive text file, one section per list, e.g.
    /// "@BankList" then "BANK_A: FilePath=a.bnk, WaveArcLabel=WA_A".
    /// </summary>
    public class NitroTextSndArc
    {
        public NitroTextSndArc()
        {
            this.StrmList = new NitroTextSndArcStrmList();
            this.SeqArcList = new NitroTextSndArcSeqArcList();
            this.SeqList = new NitroTextSndArcSeqList();
            this.BankList = new NitroTextSndArcBankList();
            this.WaveArcList = new NitroTextSndArcWaveArcList();
            this.GroupList = new NitroTextSndArcGroupList();
            this.PlayerList = new NitroTextSndArcList<NitroTextSndArcPlayer>();
            this.StrmPlayerList = new NitroTextSndArcList<NitroTextSndArcStrmPlayer>();
        }

        public NitroTextSndArcStrmList StrmList { get; private set; }
        public NitroTextSndArcSeqArcList SeqArcList { get; private set; }
        public NitroTextSndArcSeqList SeqList { get; private set; }
        public NitroTextSndArcBankList BankList { get; private set; }
        public NitroTextSndArcWaveArcList WaveArcList { get; private set; }
        public NitroTextSndArcGroupList GroupList { get; private set; }
        public NitroTextSndArcList<NitroTextSndArcPlayer> PlayerList { get; private set; }
        public NitroTextSndArcList<NitroTextSndArcStrmPlayer> StrmPlayerList { get; private set; }
    }

    /// <summary>An item of a sound archive; Index is its number in its list.</summary>
    public class NitroTextSndArcItem
    {
        public NitroTextSndArcItem() { this.Label = string.Empty; }

        public string Label { get; set; }
        public int Index { get; set; }
    }

    public class NitroTextSndArcList<T> : List<T>
    {
        public string Label { get; set; }
    }

    public enum NitroTextSndArcStrmFileFormat { Adpcm, Pcm16, Pcm8 }

    /// <summary>A stream; its player is given by label (empty when left out).</summary>
    public class NitroTextSndArcStrm : NitroTextSndArcItem
    {
        public NitroTextSndArcStrm() { this.PlayerLabel = string.Empty; }

        public string FilePath { get; set; }
        public NitroTextSndArcStrmFileFormat FileFormat { get; set; }
        public int Volume { get; set; }
        public int PlayerPriority { get; set; }
        public string PlayerLabel { get; set; }
    }

    public class NitroTextSndArcStrmList : NitroTextSndArcList<NitroTextSndArcStrm> { }

    public enum NitroTextSndArcSeqFileType { Text, Smf }

    /// <summary>A sequence; the player and bank are given by label or, without one, by number.</summary>
    public class NitroTextSndArcSeq : NitroTextSndArcItem
    {
        public string FilePath { get; set; }
        public NitroTextSndArcSeqFileType FileType { get; set; }
        public string StartPosition { get; set; }
        public string BankLabel { get; set; }
        public int BankNumber { get; set; }
        public string PlayerLabel { get; set; }
        public int PlayerNumber { get; set; }
        public int Volume { get; set; }
        public int ChannelPriority { get; set; }
        public int PlayerPriority { get; set; }
    }

    public class NitroTextSndArcSeqList : NitroTextSndArcList<NitroTextSndArcSeq> { }

    /// <summary>A sequence archive; its block lists its sequences.</summary>
    public class NitroTextSndArcSeqArc : NitroTextSndArcItem
    {
        public NitroTextSndArcSeqArc() { this.SeqList = new NitroTextSndArcSeqList(); }

        public NitroTextSndArcSeqList SeqList { get; private set; }
    }

    public class NitroTextSndArcSeqArcList : NitroTextSndArcList<NitroTextSndArcSeqArc> { }

    /// <summary>A bank; WaveArcLabel lists its wave archives separated by '|'.</summary>
    public class NitroTextSndArcBank : NitroTextSndArcItem
    {
        public string FilePath { get; set; }
        public string[] WaveArcLabel { get; set; }
    }

    public class NitroTextSndArcBankList : NitroTextSndArcList<NitroTextSndArcBank> { }

    public class NitroTextSndArcWaveArc : NitroTextSndArcItem
    {
        public bool SingleLoadFlag { get; set; }
    }

    public class NitroTextSndArcWaveArcList : NitroTextSndArcList<NitroTextSndArcWaveArc> { }

    public class NitroTextSndArcPlayer : NitroTextSndArcItem
    {
        public int SeqMax { get; set; }
        public uint HeapSize { get; set; }
    }

    public class NitroTextSndArcStrmPlayer : NitroTextSndArcItem { }

    public class NitroTextSndArcGroupItem : NitroTextSndArcItem { }

    /// <summary>A group; its block lists the labels of its items.</summary>
    public class NitroTextSndArcGroup : NitroTextSndArcList<NitroTextSndArcGroupItem> { }

    public class NitroTextSndArcGroupList : NitroTextSndArcList<NitroTextSndArcGroup> { }
}
