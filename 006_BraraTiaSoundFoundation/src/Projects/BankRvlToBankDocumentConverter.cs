/*
 * Converts a legacy bank document into a bank document by rebuilding its tree level by level:
 * bank, instruments, key regions, then velocity regions. Convert checks and casts both documents,
 * derives the output file path and the bank's directory, and passes that directory down so each
 * velocity region's wave path is resolved against it. Each level reports upward whether any
 * velocity region received a non-default envelope, and the instrument level uses that to settle
 * its envelope mode. The envelope-selection and wave-encoding mappings fall back to Instrument and
 * Adpcm on unrecognized values.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.SoundFoundation.Core;
    using BraraTia.SoundFoundation.Core.Resources;
    using BraraTia.SoundFoundation.Documents;
    using BraraTia.SoundFoundation.Legacies.FileFormat.Nw4rFileFormat;
    using BraraTia.ToolDevelopmentKit;

    /// <summary>
    /// Represents the conversion features for the BankRvlDocument.
    /// </summary>
    public class BankRvlToBankDocumentConverter : IDocumentConverter
    {
        #region Private Members

        /// <summary>
        /// Reported unchanged by OutputDocumentTypeName; the constructor rejects an empty value.
        /// </summary>
        private readonly string outputDocumentTypeName = string.Empty;
        /// <summary>
        /// Extension given to the output file resource path; unlike the type name, the constructor
        /// stores it without any check.
        /// </summary>
        private readonly string outputFileExtension = string.Empty;
        /// <summary>
        /// Supplies the output Bank; ConvertXmlBankToBank requires it to return a Bank instance.
        /// The two-argument constructor passes a BankComponentFactory.
        /// </summary>
        private IObjectFactory<System.Type, Component> componentFactory;
        #endregion
        /// <summary>
        /// Initializes a new instance of the BankRvlToBankDocumentConverter class.
        /// </summary>
        /// <param name="outputDocumentTypeName">name of the document into which the BankRvlDocument is converted.</param>
        /// <param name="outputFileExtension">file extension of the converted file.</param>
        public BankRvlToBankDocumentConverter(string outputDocumentTypeName, string outputFileExtension) : this(outputDocumentTypeName, outputFileExtension, new BankComponentFactory())
        {
        }

        /// <summary>
        /// Initializes a new instance of the BankRvlToBankDocumentConverter class.
        /// </summary>
        /// <param name="outputDocumentTypeName">name of the document into which the BankRvlDocument is converted.</param>
        /// <param name="outputFileExtension">file extension of the converted file.</param>
        /// <param name="componentFactory">factory used to create Components.</param>
        public BankRvlToBankDocumentConverter(string outputDocumentTypeName, string outputFileExtension, IObjectFactory<System.Type, Component> componentFactory)
        {
            Ensure.Argument.StringNotEmpty(outputDocumentTypeName);
            Ensure.Argument.NotNull(componentFactory);

            this.outputDocumentTypeName = outputDocumentTypeName;
            this.outputFileExtension = outputFileExtension;

            this.componentFactory = componentFactory;
        }

        #region Public Properties

        /// <summary>
        /// Gets the name of the input document type.
        /// </summary>
        /// <value> The name of the input document type. </value>
        public string InputDocumentTypeName
        {
            get
            {
                // Fixed input type name, independent of constructor arguments, unlike the output
                // name.
                return "NW4R Bank LegacyDocument";
            }
        }

        /// <summary>
        /// Gets the name of the output document type.
        /// </summary>
        /// <value> The name of the output document type. </value>
        public string OutputDocumentTypeName
        {
            get
            {
                return this.outputDocumentTypeName;
            }
        }

        #endregion

        #region IDocumentConverter インターフェイスの実装

        /// <summary>
        /// Converts the specified input document into the specified output document.
        /// </summary>
        /// <param name="inputDocument"> a document to be converted. </param>
        /// <param name="outputDocument"> a converted document. </param>
        public void Convert(Document inputDocument, Document outputDocument)
        {
            Ensure.Argument.NotNull(inputDocument);
            Ensure.Argument.NotNull(outputDocument);

            // The as casts yield null for documents of another type, so a mismatched document
            // fails the null checks in ConvertBankRvlDocumentToBankDocument instead of throwing a
            // cast exception here.
            this.ConvertBankRvlDocumentToBankDocument(inputDocument as BankRvlDocument, outputDocument as BankDocument);
        }

        #endregion

        #region ConvertXxx Methods

        /// <summary>
        /// Conver BankRvlDocument to BankDocument.
        /// </summary>
        /// <param name="inputBankRvlDocument"> BankRvlDocument before conversion. </param>
        /// <param name="outputBankDocument"> BankDocument after conversion. </param>
        private void ConvertBankRvlDocumentToBankDocument(BankRvlDocument inputBankRvlDocument, BankDocument outputBankDocument)
        {
            Ensure.Argument.NotNull(inputBankRvlDocument);
            Ensure.Argument.NotNull(outputBankDocument);

            // Only a file-backed input gets a new output resource, keeping the input's directory
            // and base name and swapping the extension, e.g. key "banks/a.x" with extension ".y"
            // gives "banks/a.y". Otherwise the output document's resource is left as it was.
            if (inputBankRvlDocument.Resource is FileResource)
            {
                outputBankDocument.Resource = new FileResource(System.IO.Path.ChangeExtension(inputBankRvlDocument.Resource.Key, this.outputFileExtension));
            }

            // Computed from the input key whatever the resource type; every wave file path in the
            // bank is combined with it, so relative wave paths resolve against the bank file's
            // location.
            string dirPath = System.IO.Path.GetDirectoryName(inputBankRvlDocument.Resource.Key);

            outputBankDocument.Bank = this.ConvertXmlBankToBank(inputBankRvlDocument.Bank, dirPath);
        }

        private Bank ConvertXmlBankToBank(Nw4rXmlBank inputNw4rXmlBank, string dirPath)
        {
            // The as cast yields null if the factory returns something other than a Bank, which
            // the next check turns into an operation failure.
            Bank outputBank = this.componentFactory.Create(typeof(Bank)) as Bank;

            Ensure.Operation.ObjectNotNull(outputBank);

            // Instruments are appended in InstList order, so the output children keep the input
            // order.
            foreach (Nw4rXmlBankInst inputNw4rXmlBankInst in inputNw4rXmlBank.InstList)
            {
                outputBank.Children.Add(this.ConvertXmlBankInstToInstrument(inputNw4rXmlBankInst, dirPath));
            }

            return outputBank;

        }

        /// <summary>
        /// Builds one Instrument with all its key regions, logging its label before its regions so
        /// the import log follows tree order.
        /// </summary>
        private Instrument ConvertXmlBankInstToInstrument(Nw4rXmlBankInst inputNw4rXmlBankInst, string dirPath)
        {
            Instrument outputInstrument;

            ImportLog.WriteLine("  Instrument: ({0})", inputNw4rXmlBankInst.Label);

            // EnvelopeMode here is only the mapped input selection; it survives only when the
            // instrument has its own envelope and is overwritten below otherwise.
            outputInstrument = new Instrument()
            {
                ColorIndex = inputNw4rXmlBankInst.ColorIndex,
                Comment = inputNw4rXmlBankInst.Comment ?? string.Empty,
                EnvelopeMode = this.ConvertEnvelopeMode(inputNw4rXmlBankInst.AdsrEnvelopeSelect),
                IsEnabled = inputNw4rXmlBankInst.Enabled,
                Name = inputNw4rXmlBankInst.Label,
                PitchCents = inputNw4rXmlBankInst.FineTune,
                PitchSemitones = inputNw4rXmlBankInst.CoarseTune,
                ProgramNo = inputNw4rXmlBankInst.PrgNo,
                Volume = inputNw4rXmlBankInst.Volume,
            };

            bool isUsedEnvelope = false;

            // Key regions must be converted before the envelope mode is settled, because the mode
            // depends on whether any of their velocity regions received an envelope.
            foreach (Nw4rXmlBankInstKeyRegion inputXmlBankInstKeyRegion in inputNw4rXmlBankInst)
            {
                bool isUsedKeyEnvelope = false;

                outputInstrument.Children.Add(this.ConvertBankInstKeyRegionToKeyRegion(inputXmlBankInstKeyRegion, dirPath, out isUsedKeyEnvelope));

                if (isUsedKeyEnvelope)
                {
                    isUsedEnvelope = true;
                }
            }

            // An instrument envelope keeps the mapped mode; otherwise the mode becomes
            // VelocityRegion if any velocity region got its own or its key region's envelope, or
            // Instrument if none did. E.g. an instrument without an envelope whose single key
            // region has one yields VelocityRegion, since that envelope was copied into the
            // velocity regions.
            if (inputNw4rXmlBankInst.AdsrEnvelope != null)
            {
                outputInstrument.Envelope = this.ConvertAdsrEnvelopeToEnvelope(inputNw4rXmlBankInst.AdsrEnvelope);
            }
            else if (isUsedEnvelope && inputNw4rXmlBankInst.KeyRegionCount > 0)
            {
                // At least one key region carries region envelopes, so each velocity region keeps
                // its own.
                outputInstrument.EnvelopeMode = InstrumentEnvelopeMode.VelocityRegion;
            }
            else
            {
                // This is reached when no region envelope was used.
                outputInstrument.EnvelopeMode = InstrumentEnvelopeMode.Instrument;
            }

            return outputInstrument;
        }

        /// <summary>
        /// Returns the key region and reports through outIsUsedKeyEnvelope whether any of its
        /// velocity regions received a real envelope.
        /// </summary>
        private KeyRegion ConvertBankInstKeyRegionToKeyRegion(Nw4rXmlBankInstKeyRegion inputNw4rXmlBankInstKeyRegion, string dirPath, out bool outIsUsedKeyEnvelope)
        {
            KeyRegion outputKeyRegion;

            ImportLog.WriteLine("    KeyRegion: ({0}, {1})", inputNw4rXmlBankInstKeyRegion.RangeMin, inputNw4rXmlBankInstKeyRegion.RangeMax);

            outputKeyRegion = new KeyRegion()
            {
                Comment = inputNw4rXmlBankInstKeyRegion.Comment ?? string.Empty,
                KeyMax = inputNw4rXmlBankInstKeyRegion.RangeMax,
                KeyMin = inputNw4rXmlBankInstKeyRegion.RangeMin,
            };

            // Assigned before the loop so the out parameter is set even when the key region has no
            // velocity regions; the loop only ever raises it to true.
            outIsUsedKeyEnvelope = false;
            foreach (Nw4rXmlBankInstVelRegion inputNw4rXmlBankInstVelRegion in inputNw4rXmlBankInstKeyRegion)
            {
                bool isUsedVelEnvelope = false;

                // The key region is passed down so its envelope can serve as the velocity region's
                // fallback; the output KeyRegion itself is given no envelope.
                outputKeyRegion.Children.Add(this.ConvertBankInstVelRegionToVelocityRegion(inputNw4rXmlBankInstVelRegion, dirPath, out isUsedVelEnvelope, inputNw4rXmlBankInstKeyRegion));

                if (isUsedVelEnvelope)
                {
                    outIsUsedKeyEnvelope = true;
                }
            }

            return outputKeyRegion;
        }

        private VelocityRegion ConvertBankInstVelRegionToVelocityRegion(Nw4rXmlBankInstVelRegion inputNw4rXmlBankInstVelRegion, string dirPath, out bool outIsUsedVelEnvelope, Nw4rXmlBankInstKeyRegion inputNw4rXmlBankInstKeyRegion)
        {
            VelocityRegion outputVelocityRegion;

            // Logs the same absolute path that is stored in FilePath below.
            ImportLog.WriteLine("      VelocityRegion: ({0}, {1}) ({2})", inputNw4rXmlBankInstVelRegion.RangeMin, inputNw4rXmlBankInstVelRegion.RangeMax, System.IO.Path.GetFullPath(System.IO.Path.Combine(dirPath, inputNw4rXmlBankInstVelRegion.FilePath)));

            // Interpolation is always Polyphase regardless of input, and PercussionMode is true
            // only for the NoteOffAll note-off type. FilePath is made absolute, e.g. directory
            // "C:\b" combined with "..\w\a.wav" gives "C:\w\a.wav".
            outputVelocityRegion = new VelocityRegion()
            {
                Encoding = this.ConvertNw4rXmlBankPcmFileFormatToWaveEncoding(inputNw4rXmlBankInstVelRegion.FileFormat),
                FilePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(dirPath, inputNw4rXmlBankInstVelRegion.FilePath)),
                KeyGroup = inputNw4rXmlBankInstVelRegion.AlternateAssign,
                InterpolationType = InterpolationType.Polyphase,
                OriginalKey = inputNw4rXmlBankInstVelRegion.OriginalKey,
                Pan = inputNw4rXmlBankInstVelRegion.Pan,
                PercussionMode = inputNw4rXmlBankInstVelRegion.NoteOffType == Nw4rXmlBankInstVelRegionNoteOffType.NoteOffAll,
                PitchCents = inputNw4rXmlBankInstVelRegion.FineTune,
                PitchSemitones = inputNw4rXmlBankInstVelRegion.CoarseTune,
                VelocityMax = inputNw4rXmlBankInstVelRegion.RangeMax,
                VelocityMin = inputNw4rXmlBankInstVelRegion.RangeMin,
                Volume = inputNw4rXmlBankInstVelRegion.Volume,
            };


            // Envelope sources are tried in order: the velocity region's own, then its key
            // region's, then a default Envelope. Only the first two set the flag, so a default
            // envelope never counts as used.
            if (inputNw4rXmlBankInstVelRegion.AdsrEnvelope != null)
            {
                outputVelocityRegion.Envelope = this.ConvertAdsrEnvelopeToEnvelope(inputNw4rXmlBankInstVelRegion.AdsrEnvelope);

                outIsUsedVelEnvelope = true;
            }
            else if (inputNw4rXmlBankInstKeyRegion.AdsrEnvelope != null)
            {
                outputVelocityRegion.Envelope = this.ConvertAdsrEnvelopeToEnvelope(inputNw4rXmlBankInstKeyRegion.AdsrEnvelope);

                outIsUsedVelEnvelope = true;
            }
            else
            {
                outputVelocityRegion.Envelope = new Envelope();
                outIsUsedVelEnvelope = false;
            }

            return outputVelocityRegion;
        }

        /// <summary>
        /// Copies attack, decay, hold, release and sustain field by field; every caller checks the
        /// envelope for null before calling.
        /// </summary>
        private Envelope ConvertAdsrEnvelopeToEnvelope(Nw4rAdsrEnvelope inputNw4rAdsrEnvelope)
        {
            return new Envelope()
            {
                Attack = inputNw4rAdsrEnvelope.Attack,
                Decay = inputNw4rAdsrEnvelope.Decay,
                Hold = inputNw4rAdsrEnvelope.Hold,
                Release = inputNw4rAdsrEnvelope.Release,
                Sustain = inputNw4rAdsrEnvelope.Sustain
            };
        }

        private InstrumentEnvelopeMode ConvertEnvelopeMode(Nw4rXmlBankAdsrEnvelopeSelect inputNw4rEnvelopeMode)
        {
            switch (inputNw4rEnvelopeMode)
            {
                case Nw4rXmlBankAdsrEnvelopeSelect.Instrument:
                    return InstrumentEnvelopeMode.Instrument;

                case Nw4rXmlBankAdsrEnvelopeSelect.VelRegion:
                    return InstrumentEnvelopeMode.VelocityRegion;

                case Nw4rXmlBankAdsrEnvelopeSelect.KeyRegion:
                    return InstrumentEnvelopeMode.KeyRegion;

                case Nw4rXmlBankAdsrEnvelopeSelect.Lower:
                    return InstrumentEnvelopeMode.Lower;

                // Any value outside the four named selections falls back to Instrument.
                default:
                    return InstrumentEnvelopeMode.Instrument;
            }
        }

        private WaveEncoding ConvertNw4rXmlBankPcmFileFormatToWaveEncoding(Nw4rXmlBankPcmFileFormat inputNw4rXmlBankPcmFileFormat)
        {
            switch (inputNw4rXmlBankPcmFileFormat)
            {
                case Nw4rXmlBankPcmFileFormat.Pcm8:
                    return WaveEncoding.Pcm8;

                case Nw4rXmlBankPcmFileFormat.Pcm16:
                    return WaveEncoding.Pcm16;

                case Nw4rXmlBankPcmFileFormat.Adpcm:
                    return WaveEncoding.Adpcm;

                // Any value other than the three named formats is treated as Adpcm.
                default:
                    return WaveEncoding.Adpcm;
            }
        }
        #endregion
    }
}
