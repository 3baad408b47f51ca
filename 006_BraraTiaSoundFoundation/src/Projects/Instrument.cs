/*
 * An instrument in a bank, holding program number, volume, pitch, envelope, data size and envelope
 * mode as named parameters. It also has a LinkedRegion flag that is a plain field, not a
 * parameter. The constructor binds two router events, project binding updates and velocity region
 * file path changes. Both handlers recompute LinkedRegion by scanning the key regions and their
 * velocity regions for an empty file path.
 */
#region Using Directives

using System;
using System.Drawing.Design;
using System.Windows.Forms;

using BraraTia.SoundFoundation.Core;

#endregion

namespace BraraTia.SoundFoundation.Projects {
  public class Instrument : BankItem {
    public const string ParameterNameOfEnvelope = "Envelope";
    public const string ParameterNameOfDataSize = "DataSize";

    public const int ProgramNoMax = 32767;

    /// <summary>
    /// Cached result of UpdateLinkedRegion. It is false for a new instance and changes only when
    /// the scan runs, either through one of the two router events or a direct call.
    /// </summary>
    private bool _LinkedRegion;

    public Instrument() {
      var routeUpdateProject = new RoutingEventBinding<ComponentManagerEventArgs>(
        typeof(UpdateSoundProjectItemBindingEvent),
        OnUpdateSoundProjectItemBindingEvent,
        null
        );
      Router.Bindings.Add(routeUpdateProject);

      var routeVelocityRegionFilePath = new RoutingEventBinding<VelocityRegionFilePathChangedEventArgs>(
        typeof(UpdateVelocityRegionFilePathChangedEvent),
        OnUpdateVelocityRegionFilePathChangedEvent,
        null
        );
      Router.Bindings.Add(routeVelocityRegionFilePath);
    }

    public bool LinkedRegion {
      get { return _LinkedRegion; }
      set { _LinkedRegion = value; }
    }

    public InstrumentEnvelopeMode EnvelopeMode {
      get {
        return GetEnvelopeModeValue("InstrumentEnvelopeMode");
      }
      set {
        SetEnvelopeModeValue("InstrumentEnvelopeMode", value);
      }
    }

    /// <summary>
    /// True only in Instrument mode; VelocityRegion mode and any other mode give false.
    /// </summary>
    public bool IsInstListEnvelope {
      get {
        if (EnvelopeMode != InstrumentEnvelopeMode.Instrument) {
          return false;
        } else {
          return true;
        }
      }
    }

    /// <summary>
    /// True only in VelocityRegion mode, so it and IsInstListEnvelope are never both true.
    /// </summary>
    public bool IsVelocityRegionEnvelope {
      get {
        if (EnvelopeMode != InstrumentEnvelopeMode.VelocityRegion) {
          return false;
        } else {
          return true;
        }
      }
    }

    public int ProgramNo {
      get {
        return GetIntValue("ProgramNo");
      }
      set {
        SetIntValue("ProgramNo", value);
      }
    }

    public Envelope Envelope {
      get {
        return GetEnvelopeValue(ParameterNameOfEnvelope);
      }
      set {
        SetEnvelopeValue(ParameterNameOfEnvelope, value);
      }
    }
    
    public int Volume {
      get {
        return GetIntValue("Volume");
      }
      set {
        SetIntValue("Volume", value);
      }
    }

    public int PitchSemitones {
      get {
        return GetIntValue("PitchSemitones");
      }
      set {
        SetIntValue("PitchSemitones", value);
      }
    }

    public int PitchCents {
      get {
        return GetIntValue("PitchCents");
      }
      set {
        SetIntValue("PitchCents", value);
      }
    }

    public int DataSize {
      get {
        return GetIntValue(ParameterNameOfDataSize);
      }
      set {
        SetIntValue(ParameterNameOfDataSize, value);
      }
    }

    /// <summary>
    /// Starts true and drops to false at the first velocity region whose FilePath equals the empty
    /// string, which ends the scan. An instrument with no key regions, or key regions without
    /// velocity regions, counts as linked, and a null FilePath does not count as empty. The typed
    /// foreach loops cast each child, so a child of another type throws.
    /// </summary>
    public void UpdateLinkedRegion() {
      LinkedRegion = true;
      foreach (KeyRegion keyRegion in Children) {
        foreach (VelocityRegion vrg in keyRegion.Children) {
          if (vrg.FilePath == String.Empty) {
            LinkedRegion = false;
            return;
          }
        }
      }
    }

    /// <summary>
    /// Registers every parameter with its initial value: program number 0, volume 127 with the pair
    /// 0 and 255, semitones 0 with ±50, cents 0 with ±100. The envelope has attack, decay, sustain
    /// and release at 127 and hold at 0. Data size starts at -1, and the envelope mode starts as
    /// Instrument.
    /// </summary>
    protected override void InitializeParameters() {
      base.InitializeParameters();

      SetInstanceIntValue("ProgramNo", 0, 0, int.MaxValue);
      SetInstanceIntValue("Volume", 127, 0, 255);
      SetInstanceIntValue("PitchSemitones", 0, -50, 50);
      SetInstanceIntValue("PitchCents", 0, -100, 100);
      SetInstanceEnvelopeValue(ParameterNameOfEnvelope, new Envelope() {
        Attack = 127,
        Hold = 0,
        Decay = 127,
        Sustain = 127,
        Release = 127
      });
      SetInstanceIntValue(ParameterNameOfDataSize, -1);
      SetInstanceEnvelopeModeValue("InstrumentEnvelopeMode", InstrumentEnvelopeMode.Instrument);
    }

    /// <summary>
    /// Casts the stored parameter object to InstrumentEnvelopeModeParameterValue and then converts
    /// it to the enum. A parameter of another type makes the first cast throw.
    /// </summary>
    protected InstrumentEnvelopeMode GetEnvelopeModeValue(string name) {
      return (InstrumentEnvelopeMode)(InstrumentEnvelopeModeParameterValue)Parameters.GetValue(name);
    }

    /// <summary>
    /// Assigns to the Value of the parameter registered under name. That registration happens
    /// through SetInstanceEnvelopeModeValue in InitializeParameters.
    /// </summary>
    protected void SetEnvelopeModeValue(string name, InstrumentEnvelopeMode value) {
      Parameters[name].Value = value;
    }

    /// <summary>
    /// Adds a new parameter object wrapping the initial mode; called from InitializeParameters.
    /// </summary>
    protected void SetInstanceEnvelopeModeValue(string name, InstrumentEnvelopeMode value) {
      Parameters.AddValue(name, new InstrumentEnvelopeModeParameterValue(value));
    }

    // Router event handler

    private void OnUpdateSoundProjectItemBindingEvent(object sender, ComponentManagerEventArgs e) {
      UpdateLinkedRegion();
    }

    /// <summary>
    /// Like the project binding handler, it ignores the event data and rescans all regions.
    /// </summary>
    private void OnUpdateVelocityRegionFilePathChangedEvent(object sender, VelocityRegionFilePathChangedEventArgs e) {
      UpdateLinkedRegion();
    }
  }
}
