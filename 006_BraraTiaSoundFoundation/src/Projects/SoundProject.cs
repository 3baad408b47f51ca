/*
 * Keeps a sound project's settings as named parameters and attaches its sound sets as children
 * when their documents are registered. Each setting property reads or writes one parameter key,
 * and InitializeParameters writes the default for each key. Sound sets are referenced through
 * ComponentEntry bindings. A routed UpdateDocumentBindingEvent binds or unbinds the entries whose
 * file path matches the document. SoundProjectDocument holds one project, returns it as its single
 * top component and lists its entries in binding order. The remaining types are packs created with
 * fixed component names and plain holders for document type names and file extensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.SoundFoundation.Core;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンドプロジェクトです。設定はプロジェクトファイルの要素名と同じ名前のパラメータに持ち、
    /// サウンドセットは Bindings の <see cref="ComponentEntry"/> (ファイルパスと名前) で参照します。
    /// </summary>
    public class SoundProject : Component, IComponentBindable
    {
        /// <summary>
        /// Bindings and SoundSetEntries both return this one instance. FindSoundSetEntries and
        /// OnUpdateDocumentBinding filter it with OfType&lt;ComponentEntry&gt;, so any binding that
        /// is not a ComponentEntry is skipped there.
        /// </summary>
        private readonly ComponentBindingCollection bindings = new ComponentBindingCollection();
        /// <summary>
        /// The setters of PreConvertCommands and PostConvertCommands clear this list and refill it
        /// rather than replacing it, so a reference a caller took earlier still shows the current
        /// commands. A null value throws from AddRange after Clear has already emptied the list.
        /// </summary>
        private List<string> preConvertCommands = new List<string>();
        private List<string> postConvertCommands = new List<string>();
        private readonly SoundListOutputSettings soundListOutputSettings = new SoundListOutputSettings();

        /// <summary>
        /// サウンドセットのドキュメントが登録されると、そのファイルパスを持つエントリにサウンドセットを
        /// バインドして (名前はエントリの名前になります) 子に加え、登録が解除されると外します。
        /// </summary>
        public SoundProject()
        {
            // The third argument is passed as null. The handler receives
            // SoundDocumentBindingEventArgs for UpdateDocumentBindingEvent routed through this
            // component's Router.
            this.Router.Bindings.Add(new RoutingEventBinding<SoundDocumentBindingEventArgs>(
                typeof(UpdateDocumentBindingEvent), this.OnUpdateDocumentBinding, null));
        }

        public IComponentBindingCollection Bindings { get { return this.bindings; } }

        /// <summary>サウンドセットの参照です (Bindings と同じもの)。</summary>
        public IComponentBindingCollection SoundSetEntries { get { return this.bindings; } }

        /// <summary>
        /// The parameter key can differ from the property name, and it must match the key written
        /// in InitializeParameters. For example, IntermediateOutputPath uses
        /// "IntermediateOutputDirectoryPath", ExternalFileOutputDirectoryPath uses
        /// "ExternalFileDirectoryPath", DoWarnUnreferenedItems uses "DoWarnUnreferencedItems" and
        /// SmfConvertTimeBase uses "SmfTimebase".
        /// </summary>
        public string OutputDirectoryPath { get { return GetTextValue("OutputDirectoryPath"); } set { SetTextValue("OutputDirectoryPath", value); } }
        public string IntermediateOutputPath { get { return GetTextValue("IntermediateOutputDirectoryPath"); } set { SetTextValue("IntermediateOutputDirectoryPath", value); } }
        public string ExternalFileOutputDirectoryPath { get { return GetTextValue("ExternalFileDirectoryPath"); } set { SetTextValue("ExternalFileDirectoryPath", value); } }
        public bool ExcludeStringTable { get { return GetBoolValue("ExcludeStringTable"); } set { SetBoolValue("ExcludeStringTable", value); } }
        public bool DoWarnUnreferenedItems { get { return GetBoolValue("DoWarnUnreferencedItems"); } set { SetBoolValue("DoWarnUnreferencedItems", value); } }
        public bool KeepIntermediateTextSequence { get { return GetBoolValue("KeepIntermediateTextSequence"); } set { SetBoolValue("KeepIntermediateTextSequence", value); } }
        public bool OutputLabel { get { return GetBoolValue("OutputLabel"); } set { SetBoolValue("OutputLabel", value); } }
        public bool IsPreConvertCommandsEnabled { get { return GetBoolValue("IsPreConvertCommandsEnabled"); } set { SetBoolValue("IsPreConvertCommandsEnabled", value); } }
        public bool IsPostConvertCommandsEnabled { get { return GetBoolValue("IsPostConvertCommandsEnabled"); } set { SetBoolValue("IsPostConvertCommandsEnabled", value); } }
        public int SmfConvertTimeBase { get { return GetIntValue("SmfTimebase"); } set { SetIntValue("SmfTimebase", value); } }
        public int SoundArchivePlayerSequenceSoundCount { get { return GetIntValue("SoundArchivePlayerSequenceSoundCount"); } set { SetIntValue("SoundArchivePlayerSequenceSoundCount", value); } }
        public int SoundArchivePlayerSequenceTrackCount { get { return GetIntValue("SoundArchivePlayerSequenceTrackCount"); } set { SetIntValue("SoundArchivePlayerSequenceTrackCount", value); } }
        public int SoundArchivePlayerStreamChannelCount { get { return GetIntValue("SoundArchivePlayerStreamChannelCount"); } set { SetIntValue("SoundArchivePlayerStreamChannelCount", value); } }
        public int SoundArchivePlayerStreamSoundCount { get { return GetIntValue("SoundArchivePlayerStreamSoundCount"); } set { SetIntValue("SoundArchivePlayerStreamSoundCount", value); } }
        public int SoundArchivePlayerWaveSoundCount { get { return GetIntValue("SoundArchivePlayerWaveSoundCount"); } set { SetIntValue("SoundArchivePlayerWaveSoundCount", value); } }
        /// <summary>
        /// The item naming settings use the short keys "HasPrefix", "CaseChange" and
        /// "InvalidCharChange". The two enum settings are read through GetValue&lt;T&gt; and
        /// default to ToUpper and ReplaceToUnderscore.
        /// </summary>
        public bool ItemNamingHasPrefix { get { return GetBoolValue("HasPrefix"); } set { SetBoolValue("HasPrefix", value); } }
        public CaseChangeType ItemNamingCaseChange { get { return GetValue<CaseChangeType>("CaseChange"); } set { SetValue("CaseChange", value); } }
        public InvalidCharChangeType ItemNamingInvalidCharChange { get { return GetValue<InvalidCharChangeType>("InvalidCharChange"); } set { SetValue("InvalidCharChange", value); } }

        /// <summary>
        /// The setter copies the given items into the existing list. Setting a list and then
        /// changing it afterwards does not affect the project.
        /// </summary>
        public List<string> PreConvertCommands { get { return this.preConvertCommands; } set { this.preConvertCommands.Clear(); this.preConvertCommands.AddRange(value); } }
        public List<string> PostConvertCommands { get { return this.postConvertCommands; } set { this.postConvertCommands.Clear(); this.postConvertCommands.AddRange(value); } }
        /// <summary>
        /// This property is get-only, so output entries are changed through ListOutputs on this
        /// single instance.
        /// </summary>
        public SoundListOutputSettings SoundListOutputSettings { get { return this.soundListOutputSettings; } }

        private void OnUpdateDocumentBinding(object sender, SoundDocumentBindingEventArgs e)
        {
            // Only SoundSetDocument events that have both a Resource and a SoundSet are handled.
            // Any other document returns without changes.
            var document = e.Document as SoundSetDocument;
            if (document == null || document.Resource == null || document.SoundSet == null) { return; }

            // Entries match by plain string equality of TargetFilePath with the resource key,
            // which is case-sensitive. Every matching entry is handled, not just the first.
            foreach (ComponentEntry entry in this.bindings.OfType<ComponentEntry>().Where(entry => entry.TargetFilePath == document.Resource.Key))
            {
                // Only unbound entries are bound, so a second Added event for a path that is
                // already bound changes nothing.
                if (e.Action == SoundDocumentChangedAction.Added && entry.BindedComponent == null)
                {
                    // The entry is bound first and the sound set is then added as a child. The
                    // removal branch undoes both steps, so binding and child membership stay
                    // paired.
                    entry.Bind(document.SoundSet);
                    this.Children.Add(document.SoundSet);
                }
                else if (e.Action == SoundDocumentChangedAction.Removed && entry.BindedComponent == document.SoundSet)
                {
                    // An entry is unbound only while it holds this document's SoundSet. A Removed
                    // event for a different set with the same path leaves the entry alone.
                    entry.Unbind();
                    this.Children.Remove(document.SoundSet);
                }
            }
        }

        /// <summary>
        /// The base parameters are initialized first. Every key used by the properties above then
        /// gets its default as an instance value, for example "OutputDirectoryPath" gets "output"
        /// and "SmfTimebase" gets 96.
        /// </summary>
        protected override void InitializeParameters()
        {
            base.InitializeParameters();
            SetInstanceTextValue("OutputDirectoryPath", "output");
            SetInstanceTextValue("IntermediateOutputDirectoryPath", "cache");
            SetInstanceTextValue("ExternalFileDirectoryPath", "stream");
            SetInstanceBoolValue("ExcludeStringTable", false);
            SetInstanceBoolValue("DoWarnUnreferencedItems", true);
            SetInstanceBoolValue("KeepIntermediateTextSequence", false);
            SetInstanceBoolValue("OutputLabel", false);
            SetInstanceBoolValue("IsPreConvertCommandsEnabled", false);
            SetInstanceBoolValue("IsPostConvertCommandsEnabled", false);
            SetInstanceIntValue("SmfTimebase", 96);
            SetInstanceIntValue("SoundArchivePlayerSequenceSoundCount", 64);
            SetInstanceIntValue("SoundArchivePlayerSequenceTrackCount", 64);
            SetInstanceIntValue("SoundArchivePlayerStreamChannelCount", 8);
            SetInstanceIntValue("SoundArchivePlayerStreamSoundCount", 4);
            SetInstanceIntValue("SoundArchivePlayerWaveSoundCount", 64);
            SetInstanceBoolValue("HasPrefix", true);
            SetInstanceParameterValue("CaseChange", new CaseChangeTypeParameterValue(CaseChangeType.ToUpper));
            SetInstanceParameterValue("InvalidCharChange", new InvalidCharChangeTypeParameterValue(InvalidCharChangeType.ReplaceToUnderscore));
            // Name prefixes of the ItemNaming settings, kept through open and save.
            string[,] prefixes =
            {
                { "BankNamePrefix", "BANK_" }, { "GroupNamePrefix", "GROUP_" }, { "InstrumentNamePrefix", "INST_" },
                { "PlayerNamePrefix", "PLAYER_" }, { "SequenceSoundNamePrefix", "SEQ_" }, { "SequenceSoundSetNamePrefix", "SEQSET_" },
                { "StreamSoundNamePrefix", "STRM_" }, { "WaveArchiveNamePrefix", "WARC_" }, { "WaveSoundNamePrefix", "WSD_" },
                { "WaveSoundSetNamePrefix", "WSDSET_" },
            };
            // GetLength(0) is the row count of the table, which is 10. Each row writes the text
            // default in column 1 under the key in column 0, for example "BankNamePrefix" gets
            // "BANK_".
            for (int i = 0; i < prefixes.GetLength(0); i++)
            {
                SetInstanceTextValue(prefixes[i, 0], prefixes[i, 1]);
            }
        }
    }

    /// <summary>サウンドリストの出力設定です。</summary>
    public class SoundListOutputSettings
    {
        private readonly List<SoundListOutput> listOutputs = new List<SoundListOutput>();

        /// <summary>
        /// ListOutputs exposes the backing list itself, so adding to or removing from it changes
        /// these settings directly.
        /// </summary>
        public IList<SoundListOutput> ListOutputs { get { return this.listOutputs; } }
    }

    /// <summary>サウンドプロジェクトのドキュメントです。</summary>
    public class SoundProjectDocument : SoundDocument
    {
        private readonly string typeName;
        private SoundProject project;

        /// <summary>
        /// The type name is required. Null throws ArgumentNullException, and "" throws
        /// ArgumentException.
        /// </summary>
        public SoundProjectDocument(string documentTypeName)
        {
            if (documentTypeName == null) { throw new ArgumentNullException("documentTypeName"); }
            if (documentTypeName.Length == 0) { throw new ArgumentException("documentTypeName.Length must not be 0."); }
            this.typeName = documentTypeName;
        }

        /// <summary>
        /// Project may be null until it is set, for example by a reader.
        /// </summary>
        public SoundProject Project
        {
            get { return this.project; }
            set { this.project = value; }
        }

        public override string TypeName { get { return this.typeName; } }

        /// <summary>
        /// The result is always a one-element array, and that element is null while Project is
        /// unset.
        /// </summary>
        public override Component[] TopComponents { get { return new Component[] { this.Project }; } }

        public override object Clone()
        {
            return null;
        }

        /// <summary>サウンドセットの参照を、プロジェクトに並んでいる順で返します。</summary>
        public ComponentEntry[] FindSoundSetEntries()
        {
            // With no project, an empty array is returned rather than null.
            if (this.Project == null) { return new ComponentEntry[0]; }
            // ToArray takes a snapshot in Bindings order. Later changes to the bindings do not
            // affect the returned array.
            return this.Project.Bindings.OfType<ComponentEntry>().ToArray();
        }
    }

    public class SequenceSoundSet : SoundSetItem { }

    public class SequenceSoundPack : SoundSetItemPack
    {
        /// <summary>
        /// This fixed name is passed to the base pack constructor, so every instance shares it.
        /// </summary>
        public const string ComponentName = "@SequenceSounds";

        public SequenceSoundPack() : base(ComponentName) { }
    }

    public class SequenceSoundSetPack : SoundSetItemPack
    {
        public const string ComponentName = "@SequenceSoundSets";

        public SequenceSoundSetPack() : base(ComponentName) { }
    }

    /// <summary>中間ファイルのドキュメントの種類名と拡張子です。</summary>
    public class SoundIntermediateOutputTraits
    {
        /// <summary>
        /// All properties start as null and are only filled in by whoever creates the object.
        /// </summary>
        public string SoundProjectDocumentTypeName { get; set; }
        public string SoundSetDocumentTypeName { get; set; }
        public string BankDocumentTypeName { get; set; }
        public string SoundProjectFileExtension { get; set; }
        public string SoundSetFileExtension { get; set; }
        public string BankFileExtension { get; set; }
        public string TextSequenceSoundFileExtension { get; set; }
        public string BankIncludeFileExtension { get; set; }
        public string SoundIDCppHeaderFileExtension { get; set; }
    }

    /// <summary>バイナリファイルの拡張子です。</summary>
    public class SoundBinaryOutputTraits
    {
        public string BankBinaryFileExtension { get; set; }
        public string SequenceSoundBinaryFileExtension { get; set; }
        public string SoundArchiveBinaryFileExtension { get; set; }
        public string StreamSoundBinaryFileExtension { get; set; }
        public string WaveArchiveBinaryFileExtension { get; set; }
        public string WaveBinaryFileExtension { get; set; }
        public string WaveSoundBinaryFileExtension { get; set; }
    }
}
