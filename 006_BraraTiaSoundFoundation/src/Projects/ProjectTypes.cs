/*
 * Defines the project's enumerations, the text each one is written and read as, and the parameter
 * values that hold them. Text goes through EnumText, which writes member names and reads only
 * names; pan curves and group register types add label tables, and wave encodings name their
 * aliased values explicitly. EnumParameterValue wraps an enum as a parameter value, while
 * ProviderParameterValue wraps the change-notifying value objects for 3D settings, CTR flags and
 * sends, whose setters are built on NotifyPropertyObject. ComponentReference keeps its target name
 * as a parameter and forwards parameter changes as property changes, and the binding interfaces
 * declare members for binding and unbinding a component.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Projects
{
    // Enumerations, their text forms (member names, as GroupOutputTypeEx) and their parameter values.

    /// <summary>波形のエンコード。Pcm8Bit/Pcm16Bit/DspAdpcm は同じ値の別名です。</summary>
    public enum WaveEncoding { Adpcm, Pcm16, Pcm8, ImaAdpcm, DspAdpcm = Adpcm, Pcm16Bit = Pcm16, Pcm8Bit = Pcm8 }
    public enum PanMode { Dual, Balance }
    public enum PanCurve { Sqrt, Sqrt_0Db, Sqrt_0Db_Clamp, SinCos, SinCos_0Db, SinCos_0Db_Clamp, Linear, Linear_0Db, Linear_0Db_Clamp }
    public enum DecayCurve3D { Log, Linear }
    public enum InstrumentEnvelopeMode { Instrument, KeyRegion, VelocityRegion, Lower }
    public enum SequenceSoundFileType { Text, Smf }
    /// <summary>
    /// SingleLoad and PartialLoad are aliases of Whole (0) and Individual (1), so parsing either
    /// name of a pair gives the same value.
    /// </summary>
    public enum WaveArchiveLoadType { Whole, Individual, SingleLoad = Whole, PartialLoad = Individual }
    public enum InterpolationType { Polyphase, Linear, None }
    public enum InvalidCharChangeType { ReplaceToUnderscore, RemoveChar }
    public enum SoundListOutputType { EntireSoundProject, EachSoundSet }
    public enum ComponentChildrenChangedAction { Add, Remove, Reset }
    public enum SoundDocumentChangedAction { Added, Removed }

    /// <summary>グループアイテムの登録対象です。値は対象のビットの組み合わせです。</summary>
    public enum GroupItemRegisterType
    {
        /// <summary>
        /// Each Only value is one bit, and the combined labels are their unions. For example,
        /// SequenceAndBank = 1 | 4 = 5, and All = 15 sets all four bits.
        /// </summary>
        OnlySequence = 1, OnlyWaveSoundSet = 2, OnlyBank = 4, OnlyWaveArchive = 8,
        SequenceAndBank = OnlySequence | OnlyBank, SequenceAndWaveArchive = OnlySequence | OnlyWaveArchive,
        BankAndWaveArchive = OnlyBank | OnlyWaveArchive, All = 15,
        /// <summary>
        /// These are aliases of the single bits, so Sequence and OnlySequence are the same value 1.
        /// </summary>
        Sequence = OnlySequence, WaveSoundSet = OnlyWaveSoundSet, Bank = OnlyBank, WaveArchive = OnlyWaveArchive,
    }

    public delegate void ComponentEventHandler(object sender, ComponentEventArgs e);
    public delegate void ComponentEntryEventHandler(object sender, ComponentEntryEventArgs e);
    public delegate void BankServiceEventHandler(object sender, BankServiceEventArgs e);
    public delegate void SoundDocumentEventHandler(object sender, SoundDocumentEventArgs e);

    /// <summary>
    /// Shared text conversion for the enums here. ToText gives the enum's own ToString, which is
    /// the member name for a defined value. Where several names share a value, .NET does not
    /// promise which one it returns, so the switch in WaveEncodingEx and the table in
    /// GroupItemRegisterTypeEx fix those names.
    /// </summary>
    internal static class EnumText<T> where T : struct
    {
        public static string ToText(T value) { return value.ToString(); }
        public static T Parse(string text)
        {
            if (text == null) { throw new ArgumentNullException("text"); }
            T value;
            // Parsing is case-sensitive and accepts any member name, alias names included:
            // "DspAdpcm" gives Adpcm. Enum.TryParse would also accept a numeric string such as
            // "3", even for an undefined value, so any text that int.TryParse can read is
            // rejected. Unknown names throw ArgumentException.
            if (!Enum.TryParse(text, false, out value) || int.TryParse(text, out int _)) { throw new ArgumentException("invalid text."); }
            return value;
        }
    }

    public static class WaveEncodingEx
    {
        /// <summary>
        /// Adpcm, Pcm16 and Pcm8 each share their value with an alias, so they are named explicitly
        /// to always write the short name. ImaAdpcm has no alias and falls through to its member
        /// name.
        /// </summary>
        public static string ToText(this WaveEncoding value)
        {
            switch (value)
            {
                case WaveEncoding.Adpcm: return "Adpcm";
                case WaveEncoding.Pcm16: return "Pcm16";
                case WaveEncoding.Pcm8: return "Pcm8";
            }
            return EnumText<WaveEncoding>.ToText(value);
        }
        public static WaveEncoding Parse(string text) { return EnumText<WaveEncoding>.Parse(text); }
    }
    public static class WaveArchiveLoadTypeEx
    {
        /// <summary>
        /// Every value other than Whole writes "Individual". This includes PartialLoad, which
        /// equals Individual, and undefined numbers.
        /// </summary>
        public static string ToText(this WaveArchiveLoadType value) { return value == WaveArchiveLoadType.Whole ? "Whole" : "Individual"; }
        public static WaveArchiveLoadType Parse(string text) { return EnumText<WaveArchiveLoadType>.Parse(text); }
    }
    public static class PanModeEx
    {
        public static string ToText(this PanMode value) { return EnumText<PanMode>.ToText(value); }
        public static PanMode Parse(string text) { return EnumText<PanMode>.Parse(text); }
    }
    /// <summary>The file text names the curve and its level at the center, e.g. "Sqrt(-3dB)"; member names are read too.</summary>
    public static class PanCurveEx
    {
        /// <summary>
        /// ToText indexes this table by the enum's numeric value, so its nine entries must stay in
        /// PanCurve member order.
        /// </summary>
        private static readonly string[] Texts =
        {
            "Sqrt(-3dB)", "Sqrt(0dB)", "Sqrt(0dB,Clamp)", "SinCos(-3dB)", "SinCos(0dB)", "SinCos(0dB,Clamp)",
            "Linear(-6dB)", "Linear(0dB)", "Linear(0dB,Clamp)",
        };

        /// <summary>
        /// A value outside 0..8 has no entry and throws IndexOutOfRangeException.
        /// </summary>
        public static string ToText(this PanCurve value) { return Texts[(int)value]; }
        public static PanCurve Parse(string text)
        {
            // An exact, case-sensitive match on a label is tried first: "Linear(-6dB)" is index 6,
            // which is Linear. Otherwise, member names such as "Sqrt_0Db" are read through
            // EnumText.
            int index = Array.IndexOf(Texts, text);
            return index >= 0 ? (PanCurve)index : EnumText<PanCurve>.Parse(text);
        }
    }
    public static class DecayCurve3DEx
    {
        public static string ToText(this DecayCurve3D value) { return EnumText<DecayCurve3D>.ToText(value); }
        public static DecayCurve3D Parse(string text) { return EnumText<DecayCurve3D>.Parse(text); }
    }
    public static class InstrumentEnvelopeModeEx
    {
        public static string ToText(this InstrumentEnvelopeMode value) { return EnumText<InstrumentEnvelopeMode>.ToText(value); }
        public static InstrumentEnvelopeMode Parse(string text) { return EnumText<InstrumentEnvelopeMode>.Parse(text); }
    }
    public static class SequenceSoundFileTypeEx
    {
        public static string ToText(this SequenceSoundFileType value) { return EnumText<SequenceSoundFileType>.ToText(value); }
        public static SequenceSoundFileType Parse(string text) { return EnumText<SequenceSoundFileType>.Parse(text); }
    }
    public static class InterpolationTypeEx
    {
        public static string ToText(this InterpolationType value) { return EnumText<InterpolationType>.ToText(value); }
        public static InterpolationType Parse(string text) { return EnumText<InterpolationType>.Parse(text); }
    }
    public static class InvalidCharChangeTypeEx
    {
        public static string ToText(this InvalidCharChangeType value) { return EnumText<InvalidCharChangeType>.ToText(value); }
        public static InvalidCharChangeType Parse(string text) { return EnumText<InvalidCharChangeType>.Parse(text); }
    }
    public static class SoundListOutputTypeEx
    {
        public static string ToText(this SoundListOutputType value) { return EnumText<SoundListOutputType>.ToText(value); }
        public static SoundListOutputType Parse(string text) { return EnumText<SoundListOutputType>.Parse(text); }
    }
    public static class GroupItemRegisterTypeEx
    {
        /// <summary>
        /// Indexed by the flag value 0..15. A slot is null where no label exists, e.g. 3 (sequence
        /// and wave sound set) or 7.
        /// </summary>
        private static readonly string[] Names = { null, "OnlySequence", "OnlyWaveSoundSet", null, "OnlyBank", "SequenceAndBank", null, null,
            "OnlyWaveArchive", "SequenceAndWaveArchive", null, null, "BankAndWaveArchive", null, null, "All" };

        /// <summary>The label names (OnlySequence, SequenceAndBank, ...), never the bit names.</summary>
        public static string ToText(this GroupItemRegisterType value)
        {
            int index = (int)value;
            // A value with a label, such as 5, writes SequenceAndBank. A null slot, or a value
            // outside 0..15, falls back to the enum's own ToString.
            return (0 <= index && index < Names.Length && Names[index] != null) ? Names[index] : EnumText<GroupItemRegisterType>.ToText(value);
        }
        /// <summary>
        /// Reads member and alias names. Because Enum.TryParse also takes comma-separated names,
        /// "OnlySequence, OnlyBank" gives 5.
        /// </summary>
        public static GroupItemRegisterType Parse(string text) { return EnumText<GroupItemRegisterType>.Parse(text); }
        /// <summary>
        /// Each test masks one bit, so a combination includes every part it names.
        /// SequenceAndWaveArchive (9) includes sequences and wave archives but not banks, since 9
        /// &amp; 4 = 0; All includes all four.
        /// </summary>
        public static bool SequenceIncludes(this GroupItemRegisterType value) { return (value & GroupItemRegisterType.OnlySequence) != 0; }
        public static bool WaveSoundSetIncludes(this GroupItemRegisterType value) { return (value & GroupItemRegisterType.OnlyWaveSoundSet) != 0; }
        public static bool BankIncludes(this GroupItemRegisterType value) { return (value & GroupItemRegisterType.OnlyBank) != 0; }
        public static bool WaveArchiveIncludes(this GroupItemRegisterType value) { return (value & GroupItemRegisterType.OnlyWaveArchive) != 0; }
    }

    /// <summary>列挙値のパラメータ値です。テキストはメンバ名です。</summary>
    public abstract class EnumParameterValue<TEnum> : ParameterValue<TEnum> where TEnum : struct
    {
        /// <summary>
        /// Subclasses pick the default value. Text is parsed through EnumText, so only names are
        /// read, and ValidateInternal accepts every value, undefined numbers included.
        /// </summary>
        protected EnumParameterValue(TEnum value) : base(value) { }
        protected override TEnum ParseInternal(string text) { return EnumText<TEnum>.Parse(text); }
        protected override ValidationResult ValidateInternal(TEnum value) { return ValidationResult.NoError; }
    }

    public class WaveEncodingParameterValue : EnumParameterValue<WaveEncoding>
    {
        public WaveEncodingParameterValue() : this(WaveEncoding.Adpcm) { }
        public WaveEncodingParameterValue(WaveEncoding value) : base(value) { }
        /// <summary>
        /// Writes through WaveEncodingEx so that aliased values keep their short names; parsing
        /// still goes through EnumText, which reads those names.
        /// </summary>
        public override string ToString() { return WaveEncodingEx.ToText(Value); }
    }
    public class PanModeParameterValue : EnumParameterValue<PanMode>
    {
        public PanModeParameterValue() : this(PanMode.Dual) { }
        public PanModeParameterValue(PanMode value) : base(value) { }
    }
    public class PanCurveParameterValue : EnumParameterValue<PanCurve>
    {
        public PanCurveParameterValue() : this(PanCurve.Sqrt) { }
        public PanCurveParameterValue(PanCurve value) : base(value) { }
        /// <summary>
        /// ToString writes a label such as "Sqrt(-3dB)", so ParseInternal is replaced too in order
        /// to read that label back. Member names are kept as a fallback.
        /// </summary>
        public override string ToString() { return PanCurveEx.ToText(Value); }
        protected override PanCurve ParseInternal(string text) { return PanCurveEx.Parse(text); }
    }
    public class DecayCurve3DParameterValue : EnumParameterValue<DecayCurve3D>
    {
        public DecayCurve3DParameterValue() : this(DecayCurve3D.Log) { }
        public DecayCurve3DParameterValue(DecayCurve3D value) : base(value) { }
    }
    public class InstrumentEnvelopeModeParameterValue : EnumParameterValue<InstrumentEnvelopeMode>
    {
        public InstrumentEnvelopeModeParameterValue() : this(InstrumentEnvelopeMode.Instrument) { }
        public InstrumentEnvelopeModeParameterValue(InstrumentEnvelopeMode value) : base(value) { }
        /// <summary>
        /// Lets the parameter value be used directly as a mode; a null parameter value throws
        /// NullReferenceException.
        /// </summary>
        public static implicit operator InstrumentEnvelopeMode(InstrumentEnvelopeModeParameterValue value) { return value.Value; }
    }
    public class SequenceSoundFileTypeParameterValue : EnumParameterValue<SequenceSoundFileType>
    {
        public SequenceSoundFileTypeParameterValue() : this(SequenceSoundFileType.Text) { }
        public SequenceSoundFileTypeParameterValue(SequenceSoundFileType value) : base(value) { }
    }
    public class WaveArchiveLoadTypeParameterValue : EnumParameterValue<WaveArchiveLoadType>
    {
        public WaveArchiveLoadTypeParameterValue() : this(WaveArchiveLoadType.Whole) { }
        public WaveArchiveLoadTypeParameterValue(WaveArchiveLoadType value) : base(value) { }
        /// <summary>
        /// Writes "Whole" or "Individual" rather than an alias name such as SingleLoad.
        /// </summary>
        public override string ToString() { return WaveArchiveLoadTypeEx.ToText(Value); }
    }
    public class InterpolationTypeParameterValue : EnumParameterValue<InterpolationType>
    {
        public InterpolationTypeParameterValue() : this(InterpolationType.Polyphase) { }
        public InterpolationTypeParameterValue(InterpolationType value) : base(value) { }
    }
    public class GroupItemRegisterTypeParameterValue : EnumParameterValue<GroupItemRegisterType>
    {
        /// <summary>
        /// The default, All (15), has all four bits set.
        /// </summary>
        public GroupItemRegisterTypeParameterValue() : this(GroupItemRegisterType.All) { }
        public GroupItemRegisterTypeParameterValue(GroupItemRegisterType value) : base(value) { }
    }

    /// <summary>変更を通知する値オブジェクトの基本クラスです。</summary>
    public abstract class NotifyPropertyObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// No event is raised when the new value equals the old one by
        /// EqualityComparer&lt;T&gt;.Default, e.g. setting DecayRatio3D to 0.5 on a new Sound3D.
        /// The field is written before the event, so handlers read the new value through the
        /// property; name is the literal each setter passes.
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, string name)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) { return; }
            field = value;
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(name)); }
        }
    }

    /// <summary>3D サウンドのパラメータです。</summary>
    public class Sound3D : NotifyPropertyObject
    {
        /// <summary>
        /// Decay starts as Log with ratio 0.5 and the Doppler factor at 0. Filter control starts
        /// off, and the other four 3D controls start on.
        /// </summary>
        private DecayCurve3D decayCurve3D = DecayCurve3D.Log;
        private float decayRatio3D = 0.5F;
        private int dopplerFactor3D;
        private bool enable3DFilter, enable3DPan = true, enable3DPriority = true, enable3DSurroundPan = true, enable3DVolume = true;

        public DecayCurve3D DecayCurve3D { get { return decayCurve3D; } set { SetProperty(ref decayCurve3D, value, "DecayCurve3D"); } }
        /// <summary>
        /// The range 0..1 is only declared by the attribute; the setter itself stores whatever
        /// value it is given.
        /// </summary>
        [ValueRange(0.0F, 1.0F)]
        public float DecayRatio3D { get { return decayRatio3D; } set { SetProperty(ref decayRatio3D, value, "DecayRatio3D"); } }
        [ValueRange(0, 255)]
        public int DopplerFactor3D { get { return dopplerFactor3D; } set { SetProperty(ref dopplerFactor3D, value, "DopplerFactor3D"); } }
        public bool Enable3DFilter { get { return enable3DFilter; } set { SetProperty(ref enable3DFilter, value, "Enable3DFilter"); } }
        public bool Enable3DPan { get { return enable3DPan; } set { SetProperty(ref enable3DPan, value, "Enable3DPan"); } }
        public bool Enable3DPriority { get { return enable3DPriority; } set { SetProperty(ref enable3DPriority, value, "Enable3DPriority"); } }
        public bool Enable3DSurroundPan { get { return enable3DSurroundPan; } set { SetProperty(ref enable3DSurroundPan, value, "Enable3DSurroundPan"); } }
        public bool Enable3DVolume { get { return enable3DVolume; } set { SetProperty(ref enable3DVolume, value, "Enable3DVolume"); } }
    }

    /// <summary>CTR 固有のパラメータです。</summary>
    public class CTRParameter : NotifyPropertyObject
    {
        private bool frontBypass;

        public bool FrontBypass { get { return frontBypass; } set { SetProperty(ref frontBypass, value, "FrontBypass"); } }
    }

    /// <summary>センド量です。</summary>
    public class Sends : NotifyPropertyObject
    {
        /// <summary>
        /// The main send starts at the top of its 0..127 range, and the three aux sends start at 0.
        /// </summary>
        private int mainSend = 127, auxASend, auxBSend, auxCSend;

        [ValueRange(0, 127)]
        public int MainSend { get { return mainSend; } set { SetProperty(ref mainSend, value, "MainSend"); } }
        [ValueRange(0, 127)]
        public int AuxASend { get { return auxASend; } set { SetProperty(ref auxASend, value, "AuxASend"); } }
        [ValueRange(0, 127)]
        public int AuxBSend { get { return auxBSend; } set { SetProperty(ref auxBSend, value, "AuxBSend"); } }
        [ValueRange(0, 127)]
        public int AuxCSend { get { return auxCSend; } set { SetProperty(ref auxCSend, value, "AuxCSend"); } }
    }

    /// <summary>値オブジェクトを持つパラメータ値です。</summary>
    public class ProviderParameterValue<TValue> : ParameterValue<StaticParameterProvider<TValue>>
        where TValue : class, INotifyPropertyChanged
    {
        /// <summary>
        /// The value object is wrapped in a new StaticParameterProvider, which becomes this
        /// parameter value's Value.
        /// </summary>
        public ProviderParameterValue(TValue value) : base(new StaticParameterProvider<TValue>(value)) { }
        public override string ToString() { return Value.ToString(); }
        /// <summary>
        /// Parsing hands the text to the current provider's own Parse and returns that same
        /// provider instance rather than a new one.
        /// </summary>
        protected override StaticParameterProvider<TValue> ParseInternal(string text) { Value.Parse(text); return Value; }
        protected override ValidationResult ValidateInternal(StaticParameterProvider<TValue> value) { return ValidationResult.NoError; }
    }

    public class Sound3DParameterValue : ProviderParameterValue<Sound3D>
    {
        public Sound3DParameterValue(Sound3D value) : base(value) { }
    }
    public class CTRParameterValue : ProviderParameterValue<CTRParameter>
    {
        public CTRParameterValue(CTRParameter value) : base(value) { }
    }
    public class SendsParameterValue : ProviderParameterValue<Sends>
    {
        public SendsParameterValue(Sends value) : base(value) { }
    }

    /// <summary>名前によるコンポーネントの参照です。</summary>
    /// <summary>Its TargetName is a parameter too, so that a parameter list can edit it.</summary>
    public class ComponentReference : INotifyPropertyChanged, IParameterProvider
    {
        /// <summary>
        /// The target name lives only in this dictionary, under the key "TargetName". The
        /// constructor, the event forwarding and the property all rely on that same key.
        /// </summary>
        private readonly ParameterDictionary parameters = new ParameterDictionary();

        public ComponentReference()
        {
            parameters.AddValue("TargetName", new TextParameterValue());
            // Each ParameterValueChanged of the dictionary is re-raised as PropertyChanged, with
            // the changed key as the property name. That name matches TargetName because the key
            // and the property share it.
            parameters.ParameterValueChanged += (sender, e) =>
            {
                if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(e.Key)); }
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IParameterDictionary Parameters { get { return parameters; } }

        /// <summary>
        /// The getter casts the stored value to string, so the parameter must keep holding text. A
        /// new reference starts from TextParameterValue's default.
        /// </summary>
        public string TargetName { get { return (string)parameters["TargetName"].Value; } set { parameters["TargetName"].Value = value; } }
    }

    /// <summary>コンポーネントのバインディングです。</summary>
    public interface IComponentBinding
    {
        string Name { get; set; }
        string TargetFilePath { get; set; }
        Component TargetComponent { get; }
        Component BindedComponent { get; }
        void Bind(Component component);
        void Unbind();
    }

    public interface IComponentBindingCollection : IList<IComponentBinding> { }

    /// <summary>バインディングを持つオブジェクトです。</summary>
    public interface IComponentBindable
    {
        IComponentBindingCollection Bindings { get; }
    }
}

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// Defaults to ReplaceToUnderscore and reads member names through EnumText.
    /// </summary>
    public class InvalidCharChangeTypeParameterValue : EnumParameterValue<InvalidCharChangeType>
    {
        public InvalidCharChangeTypeParameterValue() : this(InvalidCharChangeType.ReplaceToUnderscore) { }
        public InvalidCharChangeTypeParameterValue(InvalidCharChangeType value) : base(value) { }
    }
}
