/*
 * Models a legacy sound set XML file as objects. Nw4rSoundSet is the root and holds one list per
 * kind of item. Streams, wave sounds and sequences share the Nw4rSoundSetSound settings, and sets
 * and groups are themselves lists of their items. A document, a factory and a reader fit this into
 * the document system and are paired by the type name they share. The reader loads through
 * Nw4rSoundSet.Load from a file path; IsSupported does a full load and turns any exception into
 * false.
 */
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Legacies.FileFormat.Nw4rFileFormat
{
    /// <summary>Root element "SoundSet" of a legacy sound set file.</summary>
    public class Nw4rSoundSet : Nw4rXmlFile
    {
        /// <summary>
        /// Every list starts empty, so a new sound set can be enumerated without null checks. The
        /// setters are public, so each list can still be replaced.
        /// </summary>
        public Nw4rSoundSet()
        {
            this.StrmList = new Nw4rSoundSetStrmList();
            this.WaveSoundSetList = new Nw4rSoundSetWaveSoundSetList();
            this.SeqSoundSetList = new Nw4rSoundSetSeqSoundSetList();
            this.SeqList = new Nw4rSoundSetSeqList();
            this.BankList = new Nw4rSoundSetBankList();
            this.PlayerList = new Nw4rSoundSetPlayerList();
            this.GroupList = new Nw4rSoundSetGroupList();
        }

        /// <summary>
        /// Gives the Nw4rXmlFile base the root element name "SoundSet".
        /// </summary>
        protected override string RootElementName { get { return "SoundSet"; } }

        public Nw4rSoundSetStrmList StrmList { get; set; }
        public Nw4rSoundSetWaveSoundSetList WaveSoundSetList { get; set; }
        public Nw4rSoundSetSeqSoundSetList SeqSoundSetList { get; set; }
        public Nw4rSoundSetSeqList SeqList { get; set; }
        public Nw4rSoundSetBankList BankList { get; set; }
        public Nw4rSoundSetPlayerList PlayerList { get; set; }
        public Nw4rSoundSetGroupList GroupList { get; set; }
    }

    /// <summary>The settings every legacy sound shares.</summary>
    public class Nw4rSoundSetSound : Nw4rXmlItem
    {
        /// <summary>Names not given in the file are empty, as the new model wants them.</summary>
        public Nw4rSoundSetSound()
        {
            // Player starts empty rather than null, so a sound whose file gives no player still
            // has a usable string.
            this.Player = string.Empty;
            // A fresh Sound3DParam means the 3D settings are never null unless something sets them
            // to null.
            this.Sound3DParam = new Nw4rSound3DParam();
        }

        public int Volume { get; set; }
        public string Player { get; set; }
        public int PlayerPrio { get; set; }
        public int ActorPlayer { get; set; }
        public ulong UserParam { get; set; }
        public Nw4rSound3DParam Sound3DParam { get; set; }
    }

    public enum Nw4rSoundSetStrmFileFormat { Adpcm, Pcm16, Pcm8 }

    public class Nw4rSoundSetStrm : Nw4rSoundSetSound
    {
        /// <summary>
        /// Starts with no tracks.
        /// </summary>
        public Nw4rSoundSetStrm() { this.TrackList = new Nw4rXmlItemList<Track>(); }

        public Nw4rXmlPanMode PanMode { get; set; }
        public Nw4rXmlPanCurve PanCurve { get; set; }
        public Nw4rXmlItemList<Track> TrackList { get; set; }

        /// <summary>
        /// One entry for each track of a stream, with its own file format, volume and pan.
        /// </summary>
        public class Track : Nw4rXmlItem
        {
            public Nw4rSoundSetStrmFileFormat FileFormat { get; set; }
            public int Volume { get; set; }
            public int Pan { get; set; }
        }
    }

    public class Nw4rSoundSetStrmList : Nw4rXmlItemList<Nw4rSoundSetStrm> { }

    public enum Nw4rSoundSetWaveSoundFileFormat { Adpcm, Pcm16, Pcm8 }

    public class Nw4rSoundSetWaveSound : Nw4rSoundSetSound
    {
        /// <summary>
        /// Starts with a default envelope so AdsrEnvelope is not null on a new wave sound.
        /// </summary>
        public Nw4rSoundSetWaveSound() { this.AdsrEnvelope = new Nw4rAdsrEnvelope(); }

        public Nw4rSoundSetWaveSoundFileFormat FileFormat { get; set; }
        public double Pitch { get; set; }
        public int Pan { get; set; }
        public int SurroundPan { get; set; }
        public Nw4rXmlPanMode PanMode { get; set; }
        public Nw4rXmlPanCurve PanCurve { get; set; }
        public int ChannelPrio { get; set; }
        public bool ReleasePrioFixFlag { get; set; }
        public int MainSend { get; set; }
        public int FxSendA { get; set; }
        public int FxSendB { get; set; }
        public int FxSendC { get; set; }
        public Nw4rAdsrEnvelope AdsrEnvelope { get; set; }
    }

    /// <summary>
    /// A wave sound set is itself the list of its wave sounds; the next class is the list of such
    /// sets.
    /// </summary>
    public class Nw4rSoundSetWaveSoundSet : Nw4rXmlItemList<Nw4rSoundSetWaveSound> { }

    public class Nw4rSoundSetWaveSoundSetList : Nw4rXmlItemList<Nw4rSoundSetWaveSoundSet> { }

    /// <summary>SequenceSound is the name the importer gives the text sequences.</summary>
    public enum Nw4rSoundSetSeqFileType { Text, Smf, Binary, SequenceSound = Text }

    public class Nw4rSoundSetSeq : Nw4rSoundSetSound
    {
        /// <summary>
        /// Bank starts empty rather than null, like Player in the base class.
        /// </summary>
        public Nw4rSoundSetSeq() { this.Bank = string.Empty; }

        public Nw4rSoundSetSeqFileType FileType { get; set; }
        public string Bank { get; set; }
        public string StartPosition { get; set; }
        public int ChannelPrio { get; set; }
        public bool ReleasePrioFixFlag { get; set; }
    }

    public class Nw4rSoundSetSeqList : Nw4rXmlItemList<Nw4rSoundSetSeq> { }

    /// <summary>
    /// Holds the same item class as Nw4rSoundSetSeqList, grouped into one set; the next class lists
    /// those sets.
    /// </summary>
    public class Nw4rSoundSetSeqSoundSet : Nw4rXmlItemList<Nw4rSoundSetSeq> { }

    public class Nw4rSoundSetSeqSoundSetList : Nw4rXmlItemList<Nw4rSoundSetSeqSoundSet> { }

    public class Nw4rSoundSetBank : Nw4rXmlItem { }

    public class Nw4rSoundSetBankList : Nw4rXmlItemList<Nw4rSoundSetBank> { }

    public class Nw4rSoundSetPlayer : Nw4rXmlItem
    {
        public int SoundLimit { get; set; }
        public int HeapSize { get; set; }
    }

    public class Nw4rSoundSetPlayerList : Nw4rXmlItemList<Nw4rSoundSetPlayer> { }

    public class Nw4rSoundSetGroupItem : Nw4rXmlItem { }

    public class Nw4rSoundSetGroup : Nw4rXmlItemList<Nw4rSoundSetGroupItem>
    {
        /// <summary>
        /// A group is marked for output unless OutputFlag is set to false.
        /// </summary>
        public Nw4rSoundSetGroup() { this.OutputFlag = true; }

        public bool OutputFlag { get; set; }
    }

    public class Nw4rSoundSetGroupList : Nw4rXmlItemList<Nw4rSoundSetGroup> { }

    /// <summary>Holds a sound set read from the legacy XML format. TypeName must match the factory and reader.</summary>
    public class SoundSetRvlDocument : Document
    {
        public Nw4rSoundSet SoundSet { get; set; }

        public override string TypeName { get { return "NW4R SoundSet LegacyDocument"; } }

        public override object Clone() { return null; }
    }

    public class SoundSetRvlDocumentFactory : IDocumentFactory
    {
        public string TypeName { get { return "NW4R SoundSet LegacyDocument"; } }

        /// <summary>
        /// The new document has a null SoundSet until Read fills it.
        /// </summary>
        public Document CreateDocument() { return new SoundSetRvlDocument(); }
    }

    /// <summary>As BankRvlDocumentReader: a file that does not load is not supported.</summary>
    public class SoundSetRvlDocumentReader : IDocumentReader
    {
        public string DocumentTypeName { get { return "NW4R SoundSet LegacyDocument"; } }

        /// <summary>
        /// GetSoundSet never returns null, so this is true exactly when the load throws nothing. A
        /// resource that is not a FileResource fails the cast and also gives false.
        /// </summary>
        public bool IsSupported(Core.Resources.IStreamResource resource)
        {
            try { return this.GetSoundSet(resource) != null; }
            catch { return false; }
        }

        /// <summary>
        /// Unlike IsSupported, this lets load errors and a wrong document class
        /// (InvalidCastException) reach the caller.
        /// </summary>
        public void Read(Core.Resources.IStreamResource resource, Document document)
        {
            ((SoundSetRvlDocument)document).SoundSet = this.GetSoundSet(resource);
        }

        /// <summary>
        /// Builds and loads a new object on every call, so calling IsSupported and then Read parses
        /// the file twice.
        /// </summary>
        private Nw4rSoundSet GetSoundSet(Core.Resources.IStreamResource resource)
        {
            Nw4rSoundSet soundSet = new Nw4rSoundSet();
            // Only a FileResource works here, because loading needs a file path.
            soundSet.Load(((Core.Resources.FileResource)resource).FilePath);
            return soundSet;
        }
    }
}
