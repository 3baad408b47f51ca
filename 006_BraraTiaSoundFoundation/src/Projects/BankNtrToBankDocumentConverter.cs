/*
 * Converts a Nitro text bank document into a bank document built from components. Convert casts
 * both documents and hands them to ConvertBank, which builds the Bank and, for file-backed input,
 * points the output resource at the same path with a new extension. Each source instrument becomes
 * an Instrument whose key regions come from a key split, a drum set, or a single 0–127 range, and
 * each key region holds exactly one velocity region carrying the sample path, encoding and
 * envelope. Unsupported sample kinds are still converted but marked with an [ERR] comment and a
 * log warning, and progress is written to ImportLog as the tree is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Documents;
using BraraTia.ToolDevelopmentKit;
using static BraraTia.ToolDevelopmentKit.Ensure;
using S = BraraTia.SoundFoundation.Legacies.FileFormat.NitroFileFormat;
using F = BraraTia.SoundFoundation.Core.Resources;

namespace BraraTia.SoundFoundation.Projects
{
  public class BankNtrToBankDocumentConverter : IDocumentConverter
  {
    #region Constructors
    /// <summary>
    /// Uses a BankComponentFactory to create the Bank root.
    /// </summary>
    public BankNtrToBankDocumentConverter(string outputDocumentTypeName,
        string outputFileExtension)
        : this(outputDocumentTypeName, outputFileExtension,
            new BankComponentFactory())
    {
    }

    public BankNtrToBankDocumentConverter(
        string outputDocumentTypeName,
        string outputFileExtension,
        IObjectFactory<Type, Component> componentFactory)
    {
      // The output file extension is not checked here, only the type name and the factory.
      Argument.StringNotEmpty(outputDocumentTypeName);
      Argument.NotNull(componentFactory);
      
      this._outputDocumentTypeName = outputDocumentTypeName;
      this._outputFileExtension = outputFileExtension;
      this._componentFactory = componentFactory;
    }
    #endregion
    
    #region Properties
    public string InputDocumentTypeName
    {
      get
      {
        return "Nitro Bank LegacyDocument";
      }
    }

    public string OutputDocumentTypeName
    {
      get
      {
        return this._outputDocumentTypeName;
      }
    }
    #endregion

    #region Public methods
    public void Convert(Document inputDocument, Document outputDocument)
    {
      Argument.NotNull(inputDocument);
      Argument.NotNull(outputDocument);

      // A wrong input or output document type becomes null here and is then rejected by the
      // NotNull checks in ConvertBank.
      BankNtrDocument document = inputDocument as BankNtrDocument;
      BankDocument outputBankDocument = outputDocument as BankDocument;

      this.ConvertBank(document, outputBankDocument);
    }
    #endregion

    #region Private methods

    void ConvertBank(BankNtrDocument sourceDocument, 
        BankDocument convertedDocument)
    {
      Argument.NotNull(sourceDocument);
      Argument.NotNull(convertedDocument);

      // Sample paths in the bank are resolved against the directory of the source resource's key.
      string directory = Path.GetDirectoryName(sourceDocument.Resource.Key);
      convertedDocument.Bank = this.CreateNw4rBank(sourceDocument.Bank, 
          directory);
      // Only file-backed sources get a new output resource, whose key is the source path with its
      // final extension replaced by the configured one; other sources leave the output resource
      // unchanged.
      if (sourceDocument.Resource is F.FileResource)
      {
        convertedDocument.Resource = new F.FileResource(
            Path.ChangeExtension(sourceDocument.Resource.Key,
            this._outputFileExtension));
      }
    }

    Bank CreateNw4rBank(S.NitroTextBank sourceBank, string directory)
    {
      // The factory must yield a Bank; a null or other component type fails the check below.
      Bank convertedBank = this._componentFactory.Create(
          typeof(Bank)) as Bank;
      Operation.ObjectNotNull(convertedBank);

      foreach (S.NitroTextBankInst sourceInstrument in sourceBank.InstList)
      {
        convertedBank.Children.Add(this.CreateInstrument(sourceInstrument,
                                                         directory));
      }
      return convertedBank;
    }

    /// <summary>
    /// Builds one Instrument and its key regions; which branch runs depends on whether the source
    /// is a key split, a drum set or a single sample.
    /// </summary>
    Instrument CreateInstrument(S.NitroTextBankInst sourceInstrument, 
        string directory)
    {
      // A labelled instrument is logged here under its label; an unlabelled one is logged after
      // its generated name is set.
      if (sourceInstrument.Label != string.Empty)
      {
        ImportLog.WriteLine("  Instrument: ({0})", sourceInstrument.Label);
      }
      Instrument convertedInstrument = new Instrument
      {
        Comment = string.Empty,
        EnvelopeMode = InstrumentEnvelopeMode.Instrument,
        Name = sourceInstrument.Label,
        PitchCents = 0,
        PitchSemitones = 0,
        ProgramNo = sourceInstrument.Index,
        Volume = 127
      };
      if (sourceInstrument.Label == string.Empty)
      {
        // For example, an unlabelled instrument with Index 5 is named "INST_5".
        convertedInstrument.Name = "INST_" + sourceInstrument.Index;
        ImportLog.WriteLine("  Instrument: ({0})", convertedInstrument.Name);
      }

      S.NitroTextBankInstWithParams withParams = 
          sourceInstrument as S.NitroTextBankInstWithParams;
      // This envelope stays only for single-sample instruments; both split branches replace it
      // through SetInstrumentEnvelope.
      convertedInstrument.Envelope = this.CreateEnvelope(withParams);

      if (sourceInstrument is S.NitroTextBankKeySplitInst)
      {
        S.NitroTextBankKeySplit sourceKeySplit = 
            ((S.NitroTextBankKeySplitInst)sourceInstrument).KeySplit;
        // Each split entry's Index is the top key of its region, and the next region starts one
        // key higher: entries with Index 59 and 127 give key regions 0–59 and 60–127.
        int start = 0;
        foreach (S.NitroTextBankInst inst in sourceKeySplit)
        {
          // Flags every entry that is not a PCM instrument, and SWAV entries in any case; the key
          // region is still added, and only the comment and warning mark it.
          if (inst is S.NitroTextBankSwavInst ||
              !(inst is S.NitroTextBankPcmInst))
          {
            string message = this.GetUnsupportedSampleType(inst);
            convertedInstrument.Comment = "[ERR] " + message + " not supported.";
            ImportLog.Warning("Instrument: ({0}) {1}", 
                convertedInstrument.Name, message);
          }
          convertedInstrument.Children.Add(CreateKeyRegion(start, inst.Index,
              inst, directory));
          start = inst.Index + 1;
        }
        this.SetInstrumentEnvelope(convertedInstrument);
        // More than one key region switches the envelope mode to per velocity region.
        if (sourceKeySplit.Count > 1)
        {
          convertedInstrument.EnvelopeMode = 
              InstrumentEnvelopeMode.VelocityRegion;
        }
      }
      else if (sourceInstrument is S.NitroTextBankDrumSetInst)
      {
        S.NitroTextBankDrumSet sourceKeySplit = 
            ((S.NitroTextBankDrumSetInst)sourceInstrument).DrumSet;
        List<S.NitroTextBankInst> instruments = 
            new List<S.NitroTextBankInst>();
        foreach (S.NitroTextBankInst inst in sourceKeySplit)
        {
          instruments.Add(inst);
        }
        // The drum set's KeyMax closes the last region.
        this.GenerateVelocityRegions(convertedInstrument, instruments, 
            directory, sourceKeySplit.KeyMax);
        this.SetInstrumentEnvelope(convertedInstrument);
        // Null drum entries add no region, so the count of created regions, not of entries,
        // decides the mode.
        if (convertedInstrument.Children.Count > 1)
        {
          convertedInstrument.EnvelopeMode = 
              InstrumentEnvelopeMode.VelocityRegion;
        }
      }
      else
      {
        if (sourceInstrument is S.NitroTextBankSwavInst ||
            !(sourceInstrument is S.NitroTextBankPcmInst))
        {
          string message = this.GetUnsupportedSampleType(sourceInstrument);
          convertedInstrument.Comment = "[ERR] " + message + " not supported.";
          ImportLog.Warning("Instrument: ({0}) {1}", 
              convertedInstrument.Name, message);
        }
        // A plain instrument covers the full key range 0–127 with one region.
        convertedInstrument.Children.Add(CreateKeyRegion(0, 127,
            sourceInstrument, directory));
      }
      return convertedInstrument;
    }

    /// <summary>
    /// Returns an empty string for any type other than PSG, noise or SWAV, and for a PSG duty not
    /// listed below, so the message then has no type name.
    /// </summary>
    string GetUnsupportedSampleType(S.NitroTextBankInst sourceInstrument)
    {
      string instrumentName = string.Empty;
      S.NitroTextBankSwavInst swavInst = 
          sourceInstrument as S.NitroTextBankSwavInst;
      S.NitroTextBankPsgInst psgInst = 
          sourceInstrument as S.NitroTextBankPsgInst;
      S.NitroTextBankNoiseInst noiseInst = 
          sourceInstrument as S.NitroTextBankNoiseInst;
      if (psgInst != null)
      {
        S.NitroTextBankDuty duty = psgInst.Duty;
        switch (duty)
        {
          case S.NitroTextBankDuty.Duty_1_8:
            instrumentName = "PSG(1/8)";
            break;
          case S.NitroTextBankDuty.Duty_2_8:
            instrumentName = "PSG(2/8)";
            break;
          case S.NitroTextBankDuty.Duty_3_8:
            instrumentName = "PSG(3/8)";
            break;
          case S.NitroTextBankDuty.Duty_4_8:
            instrumentName = "PSG(4/8)";
            break;
          case S.NitroTextBankDuty.Duty_5_8:
            instrumentName = "PSG(5/8)";
            break;
          case S.NitroTextBankDuty.Duty_6_8:
            instrumentName = "PSG(6/8)";
            break;
          case S.NitroTextBankDuty.Duty_7_8:
            instrumentName = "PSG(7/8)";
            break;
        }
      }
      else if (noiseInst != null)
      {
        instrumentName = "NOISE";
      }
      else if (swavInst != null)
      {
        instrumentName = "SWAV";
      }
      return instrumentName;
    }

    /// <summary>
    /// Adds one key region per non-null drum entry, from its Index up to one below the next entry's
    /// Index, or up to KeyMax for the last entry. For example, Index 36 and 38 with KeyMax 40 give
    /// 36–37 and 38–40. The next entry is used even when it is a null entry.
    /// </summary>
    void GenerateVelocityRegions(Instrument parent,
        List<S.NitroTextBankInst> instruments, string directory, int KeyMax)
    {
      S.NitroTextBankInst sourceInstrument;
      int velocityMax = 0;
      int instrumentIndex = 0;
      for (; instrumentIndex < instruments.Count; instrumentIndex++)
      {
        sourceInstrument = instruments[instrumentIndex];
        if (sourceInstrument is S.NitroTextBankNullInst)
        {
          continue;
        }
        if (sourceInstrument is S.NitroTextBankSwavInst ||
            !(sourceInstrument is S.NitroTextBankPcmInst))
        {
          string message = this.GetUnsupportedSampleType(sourceInstrument);
          parent.Comment = "[ERR] " + message + " not supported.";
          ImportLog.Warning("Instrument: ({0}) {1}", parent.Name, message);
        }
        if (instrumentIndex + 1 < instruments.Count)
        {
          // The bound comes from the next list entry's Index.
          velocityMax = instruments[instrumentIndex + 1].Index - 1;
        }
        else
        {
          velocityMax = KeyMax;
        }
        parent.Children.Add(CreateKeyRegion(sourceInstrument.Index, velocityMax,
            sourceInstrument, directory));
      }
    }

    /// <summary>
    /// Copies the envelope of the first velocity region in the first key region onto the
    /// instrument, so the instrument must already hold at least one key region with a velocity
    /// region.
    /// </summary>
    void SetInstrumentEnvelope(Instrument instrument)
    {
      Envelope envelope = new Envelope();
      Envelope regionEnvelope = 
          ((VelocityRegion)instrument.Children[0].Children[0]).Envelope;
      envelope.Attack = regionEnvelope.Attack;
      envelope.Decay = regionEnvelope.Decay;
      envelope.Hold = regionEnvelope.Hold;
      envelope.Release = regionEnvelope.Release;
      envelope.Sustain = regionEnvelope.Sustain;
      instrument.Envelope = envelope;
    }

    KeyRegion CreateKeyRegion(int keyMin, int keyMax, 
        S.NitroTextBankInst sourceInstrument, string directory)
    {
      // Every key region gets exactly one velocity region spanning velocities 0–127.
      ImportLog.WriteLine("    KeyRegion: ({0}, {1})", keyMin, keyMax);
      KeyRegion convertedKeyRegion = new KeyRegion
      {
        Comment = string.Empty,
        KeyMax = keyMax,
        KeyMin = keyMin,
      };
      convertedKeyRegion.Children.Add(CreateVelocityRegion(sourceInstrument, 
          directory));
      return convertedKeyRegion;
    }

    VelocityRegion CreateVelocityRegion(S.NitroTextBankInst sourceInstrument, 
        string directory)
    {
      // Either cast may be null; the defaults below then stand, with an empty file path and ADPCM
      // encoding.
      S.NitroTextBankInstWithParams withParams = 
          sourceInstrument as S.NitroTextBankInstWithParams;
      S.NitroTextBankPcmInst pcmInst = 
          sourceInstrument as S.NitroTextBankPcmInst;

      VelocityRegion convertedVelocityRegion = new VelocityRegion
      {
        Encoding = WaveEncoding.Adpcm,
        Envelope = this.CreateEnvelope(withParams),
        FilePath = string.Empty,
        KeyGroup = 0,
        InterpolationType = InterpolationType.Polyphase,
        PitchCents = 0,
        PitchSemitones = 0,
        VelocityMax = 127,
        VelocityMin = 0,
        Volume = 127,
      };

      if (withParams != null)
      {
        convertedVelocityRegion.OriginalKey = withParams.OriginalKey;
        convertedVelocityRegion.Pan = withParams.Pan;
        // A release of 255 marks percussion mode, and CreateEnvelope leaves Release at the
        // Envelope default in that case.
        convertedVelocityRegion.PercussionMode = (withParams.Release == 255);
      }
      if (pcmInst != null &&
          !(sourceInstrument is S.NitroTextBankSwavInst))
      {
        // The sample path is relative to the bank's directory and is made absolute.
        convertedVelocityRegion.FilePath = Path.GetFullPath(Path.Combine(
            directory, pcmInst.SrcFilePath));
        convertedVelocityRegion.Encoding = 
            this.ConvertPcmFileType(pcmInst.PcmFileType);
        convertedVelocityRegion.KeyGroup = pcmInst.WaveGroupNo;
        ImportLog.WriteLine("      VelocityRegion: (0, 127) ({0})",
            convertedVelocityRegion.FilePath);
      }
      else
      {
        ImportLog.WriteLine("      VelocityRegion: (0, 127)");
      }
      return convertedVelocityRegion;
    }

    /// <summary>
    /// Hold is always 0; a null source yields an Envelope with default values.
    /// </summary>
    Envelope CreateEnvelope(S.NitroTextBankInstWithParams sourceInstrument)
    {
      Envelope convertedEnvelope = new Envelope();
      if (sourceInstrument != null)
      {
        convertedEnvelope.Attack = sourceInstrument.Attack;
        convertedEnvelope.Decay = sourceInstrument.Decay;
        convertedEnvelope.Hold = 0;
        convertedEnvelope.Sustain = sourceInstrument.Sustain;
        if (sourceInstrument.Release != 255)
        {
          convertedEnvelope.Release = sourceInstrument.Release;
        }
      }
      return convertedEnvelope;
    }

    /// <summary>
    /// Any file type not matched below falls back to ADPCM.
    /// </summary>
    WaveEncoding ConvertPcmFileType(S.NitroTextBankPcmFileType fileType)
    {
      WaveEncoding waveEncoding = WaveEncoding.Adpcm;
      switch (fileType)
      {
        case S.NitroTextBankPcmFileType.Pcm8:
          waveEncoding = WaveEncoding.Pcm8;
          break;

        case S.NitroTextBankPcmFileType.Pcm16:
          waveEncoding = WaveEncoding.Pcm16;
          break;

        case S.NitroTextBankPcmFileType.Adpcm:
          waveEncoding = WaveEncoding.Adpcm;
          break;
      }
      return waveEncoding;
    }

    #endregion

    #region Private fields
    /// <summary>
    /// Set once by the constructor and only read afterwards.
    /// </summary>
    string _outputDocumentTypeName = string.Empty;
    string _outputFileExtension = string.Empty;
    IObjectFactory<Type, Component> _componentFactory = null;
    #endregion
  }
}
