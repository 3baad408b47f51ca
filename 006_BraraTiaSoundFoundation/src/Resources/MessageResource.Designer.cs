namespace BraraTia.SoundFoundation.Resources
{
    /// <summary>
    ///   厳密に型指定されたリソース クラスです。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class MessageResource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal MessageResource() {
        }

        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BraraTia.SoundFoundation.Resources.MessageResource", typeof(MessageResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての resource lookup 操作の現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static string Label_DecayCurve3D_Linear {
            get {
                return ResourceManager.GetString("Label_DecayCurve3D_Linear", resourceCulture);
            }
        }
        public static string Label_DecayCurve3D_Log {
            get {
                return ResourceManager.GetString("Label_DecayCurve3D_Log", resourceCulture);
            }
        }
        public static string Label_GroupItemRegisterType_All {
            get {
                return ResourceManager.GetString("Label_GroupItemRegisterType_All", resourceCulture);
            }
        }
        public static string Label_GroupItemRegisterType_BankAndWaveArchive {
            get {
                return ResourceManager.GetString("Label_GroupItemRegisterType_BankAndWaveArchive", resourceCulture);
            }
        }
        public static string Label_GroupItemRegisterType_OnlyBank {
            get {
                return ResourceManager.GetString("Label_GroupItemRegisterType_OnlyBank", resourceCulture);
            }
        }
        public static string Label_GroupItemRegisterType_OnlySequence {
            get {
                return ResourceManager.GetString("Label_GroupItemRegisterType_OnlySequence", resourceCulture);
            }
        }
        public static string Label_GroupItemRegisterType_OnlyWaveArchive {
            get {
                return ResourceManager.GetString("Label_GroupItemRegisterType_OnlyWaveArchive", resourceCulture);
            }
        }
        public static string Label_GroupItemRegisterType_OnlyWaveSoundSet {
            get {
                return ResourceManager.GetString("Label_GroupItemRegisterType_OnlyWaveSoundSet", resourceCulture);
            }
        }
        public static string Label_GroupItemRegisterType_SequenceAndBank {
            get {
                return ResourceManager.GetString("Label_GroupItemRegisterType_SequenceAndBank", resourceCulture);
            }
        }
        public static string Label_GroupItemRegisterType_SequenceAndWaveArchive {
            get {
                return ResourceManager.GetString("Label_GroupItemRegisterType_SequenceAndWaveArchive", resourceCulture);
            }
        }
        public static string Label_GroupOutputType_Embedding {
            get {
                return ResourceManager.GetString("Label_GroupOutputType_Embedding", resourceCulture);
            }
        }
        public static string Label_GroupOutputType_Link {
            get {
                return ResourceManager.GetString("Label_GroupOutputType_Link", resourceCulture);
            }
        }
        public static string Label_GroupOutputType_None {
            get {
                return ResourceManager.GetString("Label_GroupOutputType_None", resourceCulture);
            }
        }
        public static string Label_InterpolationType_Linear {
            get {
                return ResourceManager.GetString("Label_InterpolationType_Linear", resourceCulture);
            }
        }
        public static string Label_InterpolationType_None {
            get {
                return ResourceManager.GetString("Label_InterpolationType_None", resourceCulture);
            }
        }
        public static string Label_InterpolationType_Polyphase {
            get {
                return ResourceManager.GetString("Label_InterpolationType_Polyphase", resourceCulture);
            }
        }
        public static string Label_PanCurve_Linear {
            get {
                return ResourceManager.GetString("Label_PanCurve_Linear", resourceCulture);
            }
        }
        public static string Label_PanCurve_Linear_0Db {
            get {
                return ResourceManager.GetString("Label_PanCurve_Linear_0Db", resourceCulture);
            }
        }
        public static string Label_PanCurve_Linear_0Db_Clamp {
            get {
                return ResourceManager.GetString("Label_PanCurve_Linear_0Db_Clamp", resourceCulture);
            }
        }
        public static string Label_PanCurve_SinCos {
            get {
                return ResourceManager.GetString("Label_PanCurve_SinCos", resourceCulture);
            }
        }
        public static string Label_PanCurve_SinCos_0Db {
            get {
                return ResourceManager.GetString("Label_PanCurve_SinCos_0Db", resourceCulture);
            }
        }
        public static string Label_PanCurve_SinCos_0Db_Clamp {
            get {
                return ResourceManager.GetString("Label_PanCurve_SinCos_0Db_Clamp", resourceCulture);
            }
        }
        public static string Label_PanCurve_Sqrt {
            get {
                return ResourceManager.GetString("Label_PanCurve_Sqrt", resourceCulture);
            }
        }
        public static string Label_PanCurve_Sqrt_0Db {
            get {
                return ResourceManager.GetString("Label_PanCurve_Sqrt_0Db", resourceCulture);
            }
        }
        public static string Label_PanCurve_Sqrt_0Db_Clamp {
            get {
                return ResourceManager.GetString("Label_PanCurve_Sqrt_0Db_Clamp", resourceCulture);
            }
        }
        public static string Label_PanMode_Balance {
            get {
                return ResourceManager.GetString("Label_PanMode_Balance", resourceCulture);
            }
        }
        public static string Label_PanMode_Dual {
            get {
                return ResourceManager.GetString("Label_PanMode_Dual", resourceCulture);
            }
        }
        public static string Label_SequenceSoundFileType_Smf {
            get {
                return ResourceManager.GetString("Label_SequenceSoundFileType_Smf", resourceCulture);
            }
        }
        public static string Label_SequenceSoundFileType_Text {
            get {
                return ResourceManager.GetString("Label_SequenceSoundFileType_Text", resourceCulture);
            }
        }
        public static string Label_WaveArchiveLoadType_Individual {
            get {
                return ResourceManager.GetString("Label_WaveArchiveLoadType_Individual", resourceCulture);
            }
        }
        public static string Label_WaveArchiveLoadType_Whole {
            get {
                return ResourceManager.GetString("Label_WaveArchiveLoadType_Whole", resourceCulture);
            }
        }
        public static string Label_WaveEncoding_Adpcm {
            get {
                return ResourceManager.GetString("Label_WaveEncoding_Adpcm", resourceCulture);
            }
        }
        public static string Label_WaveEncoding_Pcm16 {
            get {
                return ResourceManager.GetString("Label_WaveEncoding_Pcm16", resourceCulture);
            }
        }
        public static string Label_WaveEncoding_Pcm8 {
            get {
                return ResourceManager.GetString("Label_WaveEncoding_Pcm8", resourceCulture);
            }
        }
        public static string Message_BankNotFound {
            get {
                return ResourceManager.GetString("Message_BankNotFound", resourceCulture);
            }
        }
        public static string Message_BeginConvert {
            get {
                return ResourceManager.GetString("Message_BeginConvert", resourceCulture);
            }
        }
        public static string Message_Converting {
            get {
                return ResourceManager.GetString("Message_Converting", resourceCulture);
            }
        }
        public static string Message_ConvertingFrom {
            get {
                return ResourceManager.GetString("Message_ConvertingFrom", resourceCulture);
            }
        }
        public static string Message_EndConvertCanceled {
            get {
                return ResourceManager.GetString("Message_EndConvertCanceled", resourceCulture);
            }
        }
        public static string Message_EndConvertFailed {
            get {
                return ResourceManager.GetString("Message_EndConvertFailed", resourceCulture);
            }
        }
        public static string Message_EndConvertSucceeded {
            get {
                return ResourceManager.GetString("Message_EndConvertSucceeded", resourceCulture);
            }
        }
        public static string Message_EndConvertSucceeded_WithTime {
            get {
                return ResourceManager.GetString("Message_EndConvertSucceeded_WithTime", resourceCulture);
            }
        }
        public static string Message_ExecutePostConvertCommands {
            get {
                return ResourceManager.GetString("Message_ExecutePostConvertCommands", resourceCulture);
            }
        }
        public static string Message_ExecutePreConvertCommands {
            get {
                return ResourceManager.GetString("Message_ExecutePreConvertCommands", resourceCulture);
            }
        }
        public static string Message_GroupItemTargetNotFound {
            get {
                return ResourceManager.GetString("Message_GroupItemTargetNotFound", resourceCulture);
            }
        }
        public static string Message_ImportBankNotes {
            get {
                return ResourceManager.GetString("Message_ImportBankNotes", resourceCulture);
            }
        }
        public static string Message_ImportEnd {
            get {
                return ResourceManager.GetString("Message_ImportEnd", resourceCulture);
            }
        }
        public static string Message_ImportError {
            get {
                return ResourceManager.GetString("Message_ImportError", resourceCulture);
            }
        }
        public static string Message_ImportFile {
            get {
                return ResourceManager.GetString("Message_ImportFile", resourceCulture);
            }
        }
        public static string Message_ImportFileRead {
            get {
                return ResourceManager.GetString("Message_ImportFileRead", resourceCulture);
            }
        }
        public static string Message_ImportNotes {
            get {
                return ResourceManager.GetString("Message_ImportNotes", resourceCulture);
            }
        }
        public static string Message_ImportWarning {
            get {
                return ResourceManager.GetString("Message_ImportWarning", resourceCulture);
            }
        }
        public static string Message_IncludeInvalidFileNameChars {
            get {
                return ResourceManager.GetString("Message_IncludeInvalidFileNameChars", resourceCulture);
            }
        }
        public static string Message_IncludeInvalidFilePathChars {
            get {
                return ResourceManager.GetString("Message_IncludeInvalidFilePathChars", resourceCulture);
            }
        }
        public static string Message_Invalid {
            get {
                return ResourceManager.GetString("Message_Invalid", resourceCulture);
            }
        }
        public static string Message_InvalidFilePath {
            get {
                return ResourceManager.GetString("Message_InvalidFilePath", resourceCulture);
            }
        }
        public static string Message_InvalidGroupItemRegisterType {
            get {
                return ResourceManager.GetString("Message_InvalidGroupItemRegisterType", resourceCulture);
            }
        }
        public static string Message_InvalidGroupItemRegisterTypeForAutoWaveArchive {
            get {
                return ResourceManager.GetString("Message_InvalidGroupItemRegisterTypeForAutoWaveArchive", resourceCulture);
            }
        }
        public static string Message_InvalidGroupItemRegisterTypeForSequenceSoundBankAutoWaveArchive {
            get {
                return ResourceManager.GetString("Message_InvalidGroupItemRegisterTypeForSequenceSoundBankAutoWaveArchive", resourceCulture);
            }
        }
        public static string Message_InvalidSoundProjectItemName {
            get {
                return ResourceManager.GetString("Message_InvalidSoundProjectItemName", resourceCulture);
            }
        }
        public static string Message_LoopGroupReferenceDetected {
            get {
                return ResourceManager.GetString("Message_LoopGroupReferenceDetected", resourceCulture);
            }
        }
        public static string Message_NameAlreadyExists {
            get {
                return ResourceManager.GetString("Message_NameAlreadyExists", resourceCulture);
            }
        }
        public static string Message_OutOfRange {
            get {
                return ResourceManager.GetString("Message_OutOfRange", resourceCulture);
            }
        }
        public static string Message_PlayerNotFound {
            get {
                return ResourceManager.GetString("Message_PlayerNotFound", resourceCulture);
            }
        }
        public static string Message_ProgramNoAlreadyExisting {
            get {
                return ResourceManager.GetString("Message_ProgramNoAlreadyExisting", resourceCulture);
            }
        }
        public static string Message_ProgramNoOutOfRange {
            get {
                return ResourceManager.GetString("Message_ProgramNoOutOfRange", resourceCulture);
            }
        }
        public static string Message_SequenceStartLabelNotFound {
            get {
                return ResourceManager.GetString("Message_SequenceStartLabelNotFound", resourceCulture);
            }
        }
        public static string Message_SoundArchiveCreating {
            get {
                return ResourceManager.GetString("Message_SoundArchiveCreating", resourceCulture);
            }
        }
        public static string Message_StreamSoundTrackExceededMaximumNumber {
            get {
                return ResourceManager.GetString("Message_StreamSoundTrackExceededMaximumNumber", resourceCulture);
            }
        }
        public static string Message_StreamSoundTrackMaximumNumber {
            get {
                return ResourceManager.GetString("Message_StreamSoundTrackMaximumNumber", resourceCulture);
            }
        }
        public static string Message_StreamSoundTrackNotFound {
            get {
                return ResourceManager.GetString("Message_StreamSoundTrackNotFound", resourceCulture);
            }
        }
        public static string Message_StreamSoundTracksMustHaveTheSameSamplingRate {
            get {
                return ResourceManager.GetString("Message_StreamSoundTracksMustHaveTheSameSamplingRate", resourceCulture);
            }
        }
        public static string Message_UnreferencedItemFound {
            get {
                return ResourceManager.GetString("Message_UnreferencedItemFound", resourceCulture);
            }
        }
        public static string Message_UnsupportedFileFormat {
            get {
                return ResourceManager.GetString("Message_UnsupportedFileFormat", resourceCulture);
            }
        }
        public static string Message_Valid {
            get {
                return ResourceManager.GetString("Message_Valid", resourceCulture);
            }
        }
        public static string Message_WaveArchiveNotFound {
            get {
                return ResourceManager.GetString("Message_WaveArchiveNotFound", resourceCulture);
            }
        }
        public static string MessageHeader_Error_General {
            get {
                return ResourceManager.GetString("MessageHeader_Error_General", resourceCulture);
            }
        }
        public static string MessageHeader_Error_GeneralWithName {
            get {
                return ResourceManager.GetString("MessageHeader_Error_GeneralWithName", resourceCulture);
            }
        }
        public static string MessageHeader_Error_Internal {
            get {
                return ResourceManager.GetString("MessageHeader_Error_Internal", resourceCulture);
            }
        }
        public static string MessageHeader_Error_InternalWithName {
            get {
                return ResourceManager.GetString("MessageHeader_Error_InternalWithName", resourceCulture);
            }
        }
        public static string MessageHeader_Information_General {
            get {
                return ResourceManager.GetString("MessageHeader_Information_General", resourceCulture);
            }
        }
        public static string MessageHeader_Information_GeneralWithName {
            get {
                return ResourceManager.GetString("MessageHeader_Information_GeneralWithName", resourceCulture);
            }
        }
        public static string MessageHeader_Warning_General {
            get {
                return ResourceManager.GetString("MessageHeader_Warning_General", resourceCulture);
            }
        }
        public static string MessageHeader_Warning_GeneralWithName {
            get {
                return ResourceManager.GetString("MessageHeader_Warning_GeneralWithName", resourceCulture);
            }
        }
    }
}
