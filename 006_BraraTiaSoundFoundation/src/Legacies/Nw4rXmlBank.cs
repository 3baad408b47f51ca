/*
 * Models a legacy bank XML file as three levels of lists. The root "Bank" holds instruments, each
 * instrument is a list of key regions, and each key region is a list of velocity regions. Each
 * level adds its own ranges, tuning or envelope fields to the list it inherits, and
 * AdsrEnvelopeSelect holds one of the level names.
 */
namespace BraraTia.SoundFoundation.Legacies.FileFormat.Nw4rFileFormat
{
    /// <summary>Root element "Bank" of a legacy bank file; InstList holds the instruments.</summary>
    public class Nw4rXmlBank : Nw4rXmlFile
    {
        /// <summary>
        /// Created with the bank and exposed without a setter, so InstList is never null.
        /// </summary>
        private Nw4rXmlItemList<Nw4rXmlBankInst> instList = new Nw4rXmlItemList<Nw4rXmlBankInst>();

        protected override string RootElementName { get { return "Bank"; } }

        public Nw4rXmlItemList<Nw4rXmlBankInst> InstList { get { return this.instList; } }
    }

    public enum Nw4rXmlBankAdsrEnvelopeSelect { Instrument, KeyRegion, VelRegion, Lower }

    public enum Nw4rXmlBankPcmFileFormat { Adpcm, Pcm16, Pcm8 }

    public enum Nw4rXmlBankInstVelRegionNoteOffType { Release, NoteOffAll }

    /// <summary>An instrument; its items are the key regions. AdsrEnvelope is null unless the file gives one.</summary>
    public class Nw4rXmlBankInst : Nw4rXmlItemList<Nw4rXmlBankInstKeyRegion>
    {
        public int PrgNo { get; set; }
        public int Volume { get; set; }
        public int CoarseTune { get; set; }
        public int FineTune { get; set; }
        public Nw4rXmlBankAdsrEnvelopeSelect AdsrEnvelopeSelect { get; set; }
        public Nw4rAdsrEnvelope AdsrEnvelope { get; set; }
        /// <summary>
        /// Derived from the list rather than stored, e.g. an instrument holding 3 key regions
        /// reports 3.
        /// </summary>
        public int KeyRegionCount { get { return this.Count; } }
    }

    public class Nw4rXmlBankInstKeyRegion : Nw4rXmlItemList<Nw4rXmlBankInstVelRegion>
    {
        public int RangeMin { get; set; }
        public int RangeMax { get; set; }
        public Nw4rAdsrEnvelope AdsrEnvelope { get; set; }
    }

    public class Nw4rXmlBankInstVelRegion : Nw4rXmlItem
    {
        public int RangeMin { get; set; }
        public int RangeMax { get; set; }
        public Nw4rXmlBankPcmFileFormat FileFormat { get; set; }
        public int OriginalKey { get; set; }
        public int Volume { get; set; }
        public int Pan { get; set; }
        public int CoarseTune { get; set; }
        public int FineTune { get; set; }
        public int AlternateAssign { get; set; }
        public Nw4rXmlBankInstVelRegionNoteOffType NoteOffType { get; set; }
        public Nw4rAdsrEnvelope AdsrEnvelope { get; set; }
    }
}
