/*
 * Declares the contracts of conversion, with no behavior of their own. Compilers have
 * dependencies, a state that raises StateChanged, and a Run over a ConversionContext. Outputs map
 * string keys to items that open read and write streams. Depended files, dependent output items
 * and dependent outputs are tied to a DependencyManager and looked up by string key in their
 * collections. A service converts, reconverts, cancels and waits on a SoundProjectService. The
 * second namespace adds a processor run per component and a compiler that is also an
 * IContentCompiler, bound to components and one output item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>コンテンツコンパイラの状態です。</summary>
    public enum ContentCompilerState { NotReady, Ready, Running, Done, Error }

    /// <summary>依存関係を持ち、変換コンテキストで実行されるコンパイラです。</summary>
    public interface IContentCompiler
    {
        event EventHandler<ContentCompilerStateEventArgs> StateChanged;

        IList<IContentCompiler> Dependencies { get; }

        ContentCompilerState State { get; }

        bool IsForced { get; set; }

        bool IsSkiped { get; set; }

        void Run(ConversionContext context);
    }

    /// <summary>出力先の集まりです。キーごとに出力アイテムを持ちます。</summary>
    public interface IOutput
    {
        bool IsDirty { get; }

        IDictionary<string, IOutputItem> ItemDictionary { get; }
    }

    /// <summary>出力先のファイルなどです。</summary>
    public interface IOutputItem
    {
        bool IsDirty { get; }

        string Path { get; }

        Stream OpenRead();

        Stream OpenWrite();
    }

    /// <summary>依存されるファイルの情報です。</summary>
    public interface IDependedFileInfo
    {
        string Key { get; }

        DependencyManager Owner { get; set; }

        string FilePath { get; }

        string AbsoluteFilePath { get; }

        DateTime LastUpdatedTime { get; }

        /// <summary>
        /// The document is passed in because an XmlElement is created by, and belongs to, an
        /// XmlDocument.
        /// </summary>
        XmlElement ToXml(XmlDocument document);
    }

    public interface IDependedFileInfoCollection : IList<IDependedFileInfo>
    {
        /// <summary>
        /// Adds a lookup by key next to the by-item Contains inherited from IList.
        /// </summary>
        bool Contains(string key);
    }

    /// <summary>依存関係を管理される出力アイテムです。</summary>
    public interface IDependentOutputItem
    {
        DependencyManager Owner { get; set; }

        string Key { get; }

        string Name { get; }

        string FilePath { get; }

        string AbsoluteFilePath { get; }

        DateTime LastUpdatedTime { get; }

        void DeleteFile();
    }

    public interface IDependentOutputItemCollection : IList<IDependentOutputItem>
    {
        event DependencyManager.OutputItemEventHandler ItemInserting;

        event DependencyManager.OutputItemEventHandler ItemInserted;

        event DependencyManager.OutputItemEventHandler ItemRemoved;

        event EventHandler ItemClearing;

        bool Contains(string key);

        /// <summary>
        /// String-key indexer beside the int indexer inherited from IList.
        /// </summary>
        IDependentOutputItem this[string key] { get; }
    }

    /// <summary>依存関係を管理される出力です。</summary>
    public interface IDependentOutput
    {
        DependencyManager Owner { get; }

        int ReferenceCount { get; }

        string Key { get; }

        IDependentOutputItemCollection OutputItems { get; }

        IDependedFileInfoCollection Dependencies { get; }

        bool Dirty { get; }

        /// <summary>
        /// Set-only, so the dirty state can be forced here but is read back only through Dirty.
        /// </summary>
        bool ForceDirty { set; }

        bool DependencyFilesExists { get; }

        void AddReference();

        void RemoveReference();

        void ResetReference();

        void Clean();

        void ValidateDependencies();
    }

    public interface IDependentOutputCollection : IList<IDependentOutput>
    {
        IDependentOutput this[string key] { get; }

        /// <summary>
        /// Second lookup through named user key maps, each mapping a user key to an output.
        /// SetUserKey fills a map, and GetUserKeys returns a Dictionary key collection, so keys are
        /// unique within one map.
        /// </summary>
        IDependentOutput this[string userKeyMapID, string userKey] { get; }

        System.Collections.ObjectModel.ReadOnlyCollection<IDependentOutput> Values { get; }

        bool ContainsKey(string key);

        bool ContainsUserKeyMap(string userKeyMapID);

        bool ContainsUserKey(string userKeyMapID, string userKey);

        Dictionary<string, IDependentOutput>.KeyCollection GetUserKeys(string userKeyMapID);

        void SetUserKey(string userKeyMapID, string userKey, IDependentOutput output);
    }

    /// <summary>サウンドプロジェクトを変換するサービスです。</summary>
    public interface ISoundProjectConvertService
    {
        event EventHandler<SoundProjectConvertEventArgs> BeginConvert;

        event EventHandler<SoundProjectConvertEventArgs> EndConvert;

        event EventHandler<OutputLineEventArgs> OutputLine;

        uint ParallelConversionCountMax { get; set; }

        bool IsPreConvertCommandsIgnored { get; set; }

        bool IsPostConvertCommandsIgnored { get; set; }

        bool IsConverting { get; }

        void Convert(SoundProjectService projectService);

        void Reconvert(SoundProjectService projectService);

        void Cancel();

        void Wait();
    }
}

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    using BraraTia.SoundFoundation.Projects;

    /// <summary>コンポーネントを処理します。</summary>
    public interface IComponentProcessor
    {
        void Run(ConversionContext context, Component component);
    }

    /// <summary>コンポーネントから出力アイテムを作るコンパイラです。</summary>
    public interface IComponentCompiler : IContentCompiler
    {
        /// <summary>
        /// Besides the inherited IContentCompiler members, a component compiler exposes the
        /// components it is built from, related components and its target output item.
        /// </summary>
        ICollection<Component> Components { get; }

        ICollection<Component> RelatedComponents { get; }

        IOutputItem OutputTargetItem { get; }
    }
}
