/*
 * Keeps a persistent record of build outputs, the files they produce and the files or other
 * outputs they depend on, so callers can tell whether an output must be rebuilt, and saves and
 * loads that record as XML. DependencyManager owns a DependentOutputCollection; each
 * DependentOutput holds its produced items (DependentOutputItem) and its dependencies
 * (DependedFileInfo for plain files, DependedOutputItemInfo for another output). Items and
 * dependencies get their Owner set to the manager when added, and relative paths are resolved
 * against BaseDirectoryAbsolutePath, which itself derives from ManagementFilePath. Named user-key
 * maps point string keys at outputs and drive a reference count that deletes an output's files
 * once its last key is removed. Load fills everything through ReadXml, while Save writes it back
 * through WriteXml, pruning stale user keys first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion
{
    /// <summary>
    /// 
    /// </summary>
    public class DependencyManager : IXmlSerializable
    {
        /// <summary>
        /// 
        /// </summary>
        public abstract class DependedFileInfoBase : IDependedFileInfo
        {
            /// <summary>
            /// 
            /// </summary>
            private const string FileSizeElementName = "FileSize";

            /// <summary>
            /// 
            /// </summary>
            private const string LastUpdatedTimeElementName = "LastUpdatedTime";

            #region メンバ変数

            /// <summary>
            /// 
            /// </summary>
            private DependencyManager owner;

            #endregion

            #region プロパティ


            /// <summary>
            /// 
            /// </summary>
            public abstract string Key
            {
                // Key is what the owning DependencyFileInfoCollection indexes entries by, so two
                // infos with the same Key cannot sit in one output's dependency list; subclasses
                // return either the stored file path or the referenced output's key.
                get;
            }

            /// <summary>
            /// 
            /// </summary>
            public DependencyManager Owner
            {
                // Owner stays null until DependencyFileInfoCollection.InsertItem assigns the
                // manager; while it is null, relative paths in subclasses resolve to an empty
                // string and output references resolve to nothing.
                get
                { return owner; }
                set
                { this.owner = value; }
            }

            /// <summary>
            /// 
            /// </summary>
            public abstract string FilePath
            {
                get;
            }

            /// <summary>
            /// 
            /// </summary>
            public abstract string AbsoluteFilePath
            {
                get;
            }

            /// <summary>
            /// 
            /// </summary>
            public DateTime LastUpdatedTime
            {
                get
                {
                    // A missing dependency file reports DateTime.MaxValue, which is later than any
                    // real write time, so DependentOutput.Dirty sees it as newer than every output
                    // item and marks the output dirty. An empty AbsoluteFilePath (no Owner) also
                    // lands here because File.Exists returns false for it.
                    if (!File.Exists(this.AbsoluteFilePath))
                    {
                        return DateTime.MaxValue;
                    }
                    return File.GetLastWriteTime(this.AbsoluteFilePath);
                }
            }

            #endregion

            #region メソッド

            /// <summary>
            /// The interface method forwards to the protected abstract ToXml, so serialization is
            /// reachable only through IDependedFileInfo, as DependentOutput.ToXml uses it.
            /// </summary>
            XmlElement IDependedFileInfo.ToXml(XmlDocument document)
            {
                return this.ToXml(document);
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="document"></param>
            /// <returns></returns>
            protected abstract XmlElement ToXml(XmlDocument document);

            #endregion
        }

        /// <summary>
        /// 
        /// </summary>
        public class DependedFileInfo : DependedFileInfoBase
        {
            /// <summary>
            /// 
            /// </summary>
            public const string ElementName = "DependencyFileInfo";

            #region メンバ変数

            /// <summary>
            /// 
            /// </summary>
            private const string FilePathElementName = "FilePath";

            /// <summary>
            /// 
            /// </summary>
            private string filePath = string.Empty;

            #endregion

            #region 生成 / 消滅

            /// <summary>
            /// 
            /// </summary>
            /// <param name="filePath"></param>
            public DependedFileInfo(string filePath)
            {
                // The path is stored exactly as given, relative or rooted; null and empty are
                // rejected here, so an empty FilePath attribute read from XML fails with
                // ArgumentException rather than a format exception.
                if (filePath == null)
                { throw new ArgumentNullException("filePath"); }

                if (filePath.Length <= 0)
                { throw new ArgumentException("filePath"); }

                this.filePath = filePath;
            }

            #endregion

            #region プロパティ

            /// <summary>
            /// 
            /// </summary>
            public override string Key
            {
                // The key is the path string itself, compared by the collection's default
                // (case-sensitive) key comparer, so "a.wav" and "A.wav" count as different
                // dependencies.
                get { return this.FilePath; }
            }

            /// <summary>
            /// 
            /// </summary>
            public override string FilePath
            {
                get { return this.filePath; }
            }

            /// <summary>
            /// 
            /// </summary>
            public override string AbsoluteFilePath
            {
                get
                {
                    // A rooted path is returned unchanged; a relative one is joined to the
                    // manager's base directory and normalized, e.g. base "C:\proj\out" with
                    // "..\src\a.wav" gives "C:\proj\src\a.wav".
                    if (Path.IsPathRooted(this.FilePath))
                    {
                        return this.FilePath;
                    }

                    if (this.Owner == null)
                    {
                        // Without an owner there is no base directory to resolve against, so the
                        // empty string is returned instead of a guess.
                        return string.Empty;
                    }

                    return Path.GetFullPath(
                        Path.Combine(this.Owner.BaseDirectoryAbsolutePath, this.FilePath));
                }
            }

            #endregion

            #region メソッド

            /// <summary>
            /// 
            /// </summary>
            /// <param name="xmlElement"></param>
            /// <returns></returns>
            public static DependedFileInfo FromXml(XmlElement xmlElement)
            {
                // The element must be named DependencyFileInfo and carry a FilePath attribute,
                // otherwise the file is treated as malformed; the returned info has no Owner until
                // it is added to an output's collection.
                if (xmlElement == null)
                { throw new ArgumentNullException("xmlElement"); }

                if (ElementName != xmlElement.Name)
                { throw new DependencyManagerInvalidFileFormatException(); }

                if (!xmlElement.HasAttribute(FilePathElementName))
                { throw new DependencyManagerInvalidFileFormatException(); }

                String filePath = xmlElement.GetAttribute(FilePathElementName);

                return new DependedFileInfo(filePath)
                {
                    filePath = xmlElement.GetAttribute(FilePathElementName)
                };
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="document"></param>
            /// <returns></returns>
            protected override XmlElement ToXml(XmlDocument document)
            {
                // Only the path as stored is written, so a relative path stays relative in the
                // file and is resolved again against the base directory after loading.
                XmlElement xmlElement = document.CreateElement(ElementName);
                xmlElement.SetAttribute(FilePathElementName, this.FilePath.ToString());
                return xmlElement;
            }

            #endregion
        }

        /// <summary>
        /// 
        /// </summary>
        public class DependedOutputItemInfo : DependedFileInfoBase
        {
            /// <summary>
            /// 
            /// </summary>
            public const string ElementName = "DependencyOutputItemInfo";

            #region メンバ変数

            /// <summary>
            /// 
            /// </summary>
            private const string OutputItemKeyElementName = "OutputItemKey";

            /// <summary>
            /// 
            /// </summary>
            private string outputItemKey = string.Empty;

            #endregion

            #region 生成 / 消滅

            /// <summary>
            /// 
            /// </summary>
            /// <param name="outputItemKey"></param>
            public DependedOutputItemInfo(string outputItemKey)
            {
                // The key names a DependentOutput in the owner manager's Outputs, not a file;
                // CreateDependedOutputInfo passes an output's Key here.
                if (outputItemKey == null)
                { throw new ArgumentNullException("outputKey"); }

                if (outputItemKey.Length <= 0)
                { throw new ArgumentException("outputKey"); }

                this.outputItemKey = outputItemKey;
            }
            #endregion

            #region プロパティ

            /// <summary>
            /// 
            /// </summary>
            public override string Key
            {
                get { return this.outputItemKey; }
            }

            /// <summary>
            /// 
            /// </summary>
            public override string FilePath
            {
                get
                {
                    // The path is that of the referenced output's first item only; it is empty
                    // when the output cannot be found or has no items, e.g. an output holding
                    // items "a.bin" and "b.bin" reports "a.bin".
                    if (this.Output == null)
                    {
                        return string.Empty;
                    }

                    if (this.Output.OutputItems.Count <= 0)
                    {
                        return string.Empty;
                    }

                    return this.Output.OutputItems[0].FilePath;
                }
            }

            /// <summary>
            /// 
            /// </summary>
            public override string AbsoluteFilePath
            {
                get
                {
                    // Because this also uses only the first item, the inherited LastUpdatedTime
                    // reflects that one file; an empty result makes File.Exists false and yields
                    // DateTime.MaxValue.
                    if (this.Output == null)
                    {
                        return string.Empty;
                    }

                    if (this.Output.OutputItems.Count <= 0)
                    {
                        return string.Empty;
                    }

                    return this.Output.OutputItems[0].AbsoluteFilePath;
                }
            }

            /// <summary>
            /// 
            /// </summary>
            public IDependentOutput Output
            {
                get
                {
                    // The referenced output is looked up afresh on every access, so removing that
                    // output from the manager later turns this into null, which Dirty treats as
                    // dirty and ValidateDependencies as a missing output.
                    if (this.Owner == null)
                    {
                        return null;
                    }

                    if (!this.Owner.Outputs.ContainsKey(this.outputItemKey))
                    {
                        return null;
                    }

                    return this.Owner.Outputs[this.outputItemKey];
                }
            }

            #endregion

            #region メソッド

            /// <summary>
            /// 
            /// </summary>
            /// <param name="xmlElement"></param>
            /// <returns></returns>
            public static DependedOutputItemInfo FromXml(XmlElement xmlElement)
            {
                // Same checks as DependedFileInfo.FromXml but for the DependencyOutputItemInfo
                // element and its OutputItemKey attribute; an empty key fails in the constructor.
                if (xmlElement == null)
                { throw new ArgumentNullException("xmlElement"); }

                if (ElementName != xmlElement.Name)
                { throw new DependencyManagerInvalidFileFormatException(); }

                if (!xmlElement.HasAttribute(OutputItemKeyElementName))
                { throw new DependencyManagerInvalidFileFormatException(); }

                String outputItemKey = xmlElement.GetAttribute(OutputItemKeyElementName);

                return new DependedOutputItemInfo(outputItemKey)
                {
                    outputItemKey = xmlElement.GetAttribute(OutputItemKeyElementName)
                };
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="document"></param>
            /// <returns></returns>
            protected override XmlElement ToXml(XmlDocument document)
            {
                // Only the referenced output's key is stored; the file path is derived again from
                // that output after loading.
                XmlElement xmlElement = document.CreateElement(ElementName);
                xmlElement.SetAttribute(OutputItemKeyElementName, this.outputItemKey.ToString());

                return xmlElement;
            }

            #endregion
        }

        /// <summary>
        /// 
        /// </summary>
        public class OutputItemEventArgs : EventArgs
        {
            #region メンバ変数

            /// <summary>
            /// 
            /// </summary>
            private IDependentOutputItem outputItem;

            #endregion

            #region 生成 / 消滅

            /// <summary>
            /// 
            /// </summary>
            /// <param name="outputItem"></param>
            public OutputItemEventArgs(IDependentOutputItem outputItem)
            {
                // The item is stored as given without a null check; the collections that raise
                // these events always pass the item being inserted or removed.
                this.outputItem = outputItem;
            }

            #endregion

            #region プロパティ

            /// <summary>
            /// 
            /// </summary>
            public IDependentOutputItem OutputItem
            {
                get { return this.outputItem; }
            }

            #endregion
        }

        /// <summary>
        /// 
        /// </summary>
        public class UserParameterDictionary : Dictionary<string, string>
        {
        }

        #region メンバ変数

        /// <summary>
        /// 
        /// </summary>
        private static readonly Version version = new Version(2, 0);

        /// <summary>
        /// 
        /// </summary>
        private const string DependencyManagerElementName = "BraraTiaSoundDependency";

        /// <summary>
        /// 
        /// </summary>
        private const string managerElementName = "DependencyManager";

        /// <summary>
        /// 
        /// </summary>
        private DependentOutputCollection outputs = new DependentOutputCollection();

        /// <summary>
        /// 
        /// </summary>
        private UserParameterDictionary userParameters = new UserParameterDictionary();

        /// <summary>
        /// 
        /// </summary>
        private string managementFilePath = string.Empty;

        /// <summary>
        /// 
        /// </summary>
        private string baseDirectoryPath = string.Empty;

        #endregion

        #region プロパティ

        /// <summary>
        /// 
        /// </summary>
        public string ManagementFilePath
        {
            // Load sets this before reading and resets it to empty on failure; Save() writes back
            // to it, and BaseDirectoryAbsolutePath uses its directory to resolve a relative base.
            // Setting it loads nothing.
            get
            { return this.managementFilePath; }
            set
            { this.managementFilePath = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public string BaseDirectoryPath
        {
            // Holds the base directory exactly as read from or written to the BaseDirectoryPath
            // attribute; a relative value is interpreted against the management file's directory.
            get
            { return this.baseDirectoryPath; }
            set
            { this.baseDirectoryPath = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public string BaseDirectoryAbsolutePath
        {
            get
            {
                // Resolution order: null base gives null, a rooted base is used as is, otherwise
                // the management file's directory is needed; a null management path gives null,
                // which makes the Path.Combine calls of dependants throw ArgumentNullException.
                if (this.BaseDirectoryPath == null)
                {
                    return null;
                }

                if (Path.IsPathRooted(this.BaseDirectoryPath))
                {
                    return this.BaseDirectoryPath;
                }

                if (this.ManagementFilePath == null)
                {
                    return null;
                }

                // With no management file yet, the empty string is returned; callers then combine
                // it with a relative path, and Path.GetFullPath resolves the result against the
                // process's current directory.
                if (this.ManagementFilePath.Length <= 0)
                {
                    return string.Empty;
                }

                // Example: management file "C:\proj\deps.xml" and base "..\out" give
                // "C:\proj\..\out", left unnormalized here; an empty base yields just "C:\proj".
                // For a bare file name such as "deps.xml" the directory is "", so the relative
                // base is returned unchanged.
                return Path.Combine(
                    Path.GetDirectoryName(this.ManagementFilePath), this.BaseDirectoryPath);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public IDependentOutputCollection Outputs
        {
            // Exposes the collection through its interface; DependedOutputItemInfo.Output resolves
            // output references through it.
            get
            { return this.outputs; }
        }

        /// <summary>
        /// 
        /// </summary>
        public UserParameterDictionary UserParameters
        {
            // Returned live, so callers edit it in place; Save writes its current content and Load
            // adds entries without clearing existing ones.
            get { return this.userParameters; }
        }

        #endregion

        #region 生成 / 廃棄

        /// <summary>
        /// 
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static DependencyManager FromFile(string filePath)
        {
            // Creates a fresh manager and loads it; any exception from Load propagates and the
            // half-built manager is discarded.
            DependencyManager dependencies = new DependencyManager();
            dependencies.Load(filePath);
            return dependencies;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 
        /// </summary>
        /// <param name="filePath"></param>
        public void Load(string filePath)
        {
            // Parses the file at filePath into this manager; on any failure the management path
            // and outputs are reset before the exception is rethrown.
            if (filePath == null)
            { throw new ArgumentNullException("filePath"); }

            try
            {
                // The path is assigned before parsing so it remains set on success; the catch
                // blocks below undo it when parsing fails.
                this.managementFilePath = filePath;

                using (var reader = XmlReader.Create(filePath))
                {
                    this.ReadXml(reader);
                }
            }
            catch (FileNotFoundException e)
            {
                // Outputs are cleared, which also drops user-key maps and the name index; values
                // already read before the failure, such as BaseDirectoryPath, are kept.
                this.managementFilePath = string.Empty;
                this.outputs.Clear();
                throw e;
            }
            catch (Exception e)
            {
                // Every other exception, including the format and version exceptions thrown by
                // ReadXml, gets the same reset before it propagates.
                this.managementFilePath = string.Empty;
                this.outputs.Clear();
                throw e;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void Save()
        {
            // Requires a path from Load or the ManagementFilePath setter; a manager that was never
            // loaded, or whose load failed, cannot be saved without an explicit path.
            if (this.managementFilePath == null || this.managementFilePath.Length <= 0)
            {
                throw new Exception("invalid management file path.");
            }

            this.Save(this.managementFilePath);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="filePath"></param>
        public void Save(string filePath)
        {
            if (filePath == null)
            { throw new ArgumentNullException("filePath"); }

            // Path.GetDirectoryName returns null for a root path and "" for a bare file name; only
            // a non-empty directory is created, and CreateDirectory succeeds if it already exists.
            string directoryName = Path.GetDirectoryName(filePath);

            if (directoryName != null)
            {
                if (0 < directoryName.Length)
                {
                    Directory.CreateDirectory(directoryName);
                }
            }

            // The file is written as indented UTF-8. Saving under another path does not change
            // ManagementFilePath, so relative paths keep resolving against the loaded location.
            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Encoding = System.Text.Encoding.UTF8,
                Indent = true
            };

            // XmlWriter.Create replaces any existing file at the path; the whole document is built
            // in memory by WriteXml before it is written.
            using (var writer = XmlWriter.Create(filePath, settings))
            {
                this.WriteXml(writer);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            // No schema is supplied; IXmlSerializable allows null here.
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
            { throw new ArgumentNullException("reader"); }

            // Clearing first empties outputs, user-key maps and the name index, so nothing from a
            // previous load survives; user parameters are not cleared here.
            this.outputs.Clear();
            var document = new XmlDocument();

            document.Load(reader);

            // The root element must be BraraTiaSoundDependency; any other root is reported as a
            // format error before the version is checked.
            if (DependencyManagerElementName != document.DocumentElement.Name)
            { throw new DependencyManagerInvalidFileFormatException(); }

            if (!document.DocumentElement.HasAttribute("Version"))
            {
                throw new DependencyManagerInvalidFileVersionException();
            }
            else
            {
                // The Version attribute must split into exactly two parts matching the class
                // version, so only "2.0" is accepted; "2", "2.0.1" and "2.1" all raise the version
                // exception, while a non-numeric part such as "x.0" makes int.Parse throw
                // FormatException instead.
                string[] versionString = document.DocumentElement.GetAttribute("Version").Split('.');

                if(2 != versionString.Length)
                {
                    throw new DependencyManagerInvalidFileVersionException();
                }

                if(version.Major != int.Parse(versionString[0]))
                {
                    throw new DependencyManagerInvalidFileVersionException();
                }

                if (version.Minor != int.Parse(versionString[1]))
                {
                    throw new DependencyManagerInvalidFileVersionException();
                }
            }

            { // メンバ

                // The indexer returns the first child element named DependencyManager; without one
                // the file is rejected as malformed.
                var managerElement = document.DocumentElement[managerElementName];

                if (managerElement == null)
                {
                    throw new DependencyManagerInvalidFileFormatException();
                }

                this.ReadXmlManager(managerElement);
            } // メンバ
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer)
        {
            // Builds the full document through WriteXmlDependencyManager and saves it to the
            // writer; building it also prunes stale user keys from the collection as a side
            // effect.
            Ensure.Argument.NotNull(writer);

            var document = new XmlDocument();
            document.AppendChild(this.WriteXmlDependencyManager(document));
            document.Save(writer);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="output"></param>
        public void Add(IDependentOutput output)
        {
            // Insertion goes through DependentOutputCollection.InsertItem, which throws when the
            // output's key is already present or any of its item names is already used by another
            // output.
            Ensure.Argument.NotNull(output);

            this.AddOutput(output);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="output"></param>
        public void Remove(IDependentOutput output)
        {
            Ensure.Argument.NotNull(output);

            // Removing an output that is not held is a silent no-op.
            if (!this.outputs.Contains(output))
            {
                // willfully ignored
                return;
            }

            // Removal unsubscribes the output, drops its item names and resets its reference
            // count; its files are not deleted, and user keys still pointing at it are pruned only
            // when the manager is next written.
            this.outputs.Remove(output);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="userKeyMapID"></param>
        /// <param name="userKey"></param>
        /// <param name="output"></param>
        public void SetUserKey(string userKeyMapID, string userKey, IDependentOutput output)
        {
            // Map ID, user key and output are checked here and again in the collection, with the
            // same exceptions.
            if (userKeyMapID == null)
            { throw new ArgumentNullException("userKeyMapID"); }

            if (userKeyMapID.Length <= 0)
            { throw new ArgumentException("userKeyMapID"); }

            if (userKey == null)
            { throw new ArgumentNullException("userKey"); }

            if (userKey.Length <= 0)
            { throw new ArgumentException("userKey"); }

            if (output == null)
            { throw new ArgumentNullException("output"); }

            // The output must already have been added, by key; call Add before assigning user keys
            // to it.
            if (!this.outputs.Contains(output.Key))
            { throw new DependencyOutputNotFound(output.Key); }

            this.SetUserKeyList(userKeyMapID, userKey, output);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="userKeyMapID"></param>
        /// <param name="userKey"></param>
        public void RemoveByUserKey(string userKeyMapID, string userKey)
        {
            if (userKeyMapID == null)
            { throw new ArgumentNullException("userKeyMapID"); }

            if (userKeyMapID.Length <= 0)
            { throw new ArgumentException("userKeyMapID"); }

            if (userKey == null)
            { throw new ArgumentNullException("userKey"); }

            if (userKey.Length <= 0)
            { throw new ArgumentException("userKey"); }

            // Missing map IDs or keys are not checked here; the collection's dictionary lookups
            // throw KeyNotFoundException for them.
            this.RemoveOutputByUserKeyList(userKeyMapID, userKey);
        }

        /// <summary>
        /// 
        /// </summary>
        public void Clean()
        {
            // Deletes the files of every output, forgets all outputs, then removes the management
            // file itself.
            foreach (DependentOutput output in this.outputs.Values)
            {
                output.Clean();
            }
            this.outputs.Clear();

            try
            {
                // File.Delete does not complain about a missing file, and any other failure, such
                // as an empty path, is caught so the cleared state stands.
                File.Delete(this.managementFilePath);
            }
            catch (Exception)
            {
                // 削除されていなくても、クリア処理は続行する
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public IDependentOutput CreateOutput()
        {
            // Each output gets a new GUID string as its key; the output is bound to this manager
            // but is not added until Add is called.
            return new DependentOutput(this, Guid.NewGuid().ToString());
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="baseName"></param>
        /// <returns></returns>
        public IDependentOutputItem CreateOutputItem(string key, string baseName)
        {
            // The name is made unique only against items already held by added outputs; the item
            // is not registered anywhere until its output is added.
            return new DependentOutputItem(key, this.CreateOutputItemName(baseName));
        }

        /// <summary>
        /// すでに使用されている名前はないか、判定し、
        /// 使用されていなければそのままの名前を返す
        /// 使用されていれば名前の末尾に番号を追加する
        /// </summary>
        /// <param name="baseName"></param>
        public string CreateOutputItemName(string baseName)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException("baseName");
            }

            if (baseName.Length <= 0)
            {
                throw new ArgumentException("baseName");
            }

            // Example: with "snd\a.wav" taken, the loop tries "snd\a_1.wav", then "snd\a_2.wav",
            // until a free name is found; for a name without a directory, dir is "" and
            // Path.Combine returns the file name alone.
            string dir = Path.GetDirectoryName(baseName);
            string name = baseName;

            // Name checks are case-insensitive through the collection's name index, so "SND\A.WAV"
            // also counts as taken.
            for (int i = 1; this.outputs.ContainsOutputName(name); ++i)
            {
                name = Path.Combine(
                    dir, // ディレクトリ
                    string.Format("{0}_{1}{2}", // 拡張名は末尾へ
                        Path.GetFileNameWithoutExtension(baseName),// ベース名
                        i.ToString(),// 繰り返し数
                        Path.GetExtension(baseName)));//拡張名
            }

            return name;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public IDependedFileInfo CreateDependedFileInfo(string filePath)
        {
            // The info starts without an Owner and resolves relative paths only after it is added
            // to an output's Dependencies.
            return new DependedFileInfo(filePath);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="outputItem"></param>
        /// <returns></returns>
        public IDependedFileInfo CreateDependedOutputInfo(IDependentOutput outputItem)
        {
            // Only the output's key is recorded, so the dependency follows whatever output holds
            // that key at lookup time.
            return this.CreateDependedOutputItemInfo(outputItem.Key);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="outputItemKey"></param>
        /// <returns></returns>
        public IDependedFileInfo CreateDependedOutputItemInfo(string outputItemKey)
        {
            return new DependedOutputItemInfo(outputItemKey);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="output"></param>
        private void AddOutput(IDependentOutput output)
        {
            // Shared by Add and loading so both paths go through the collection's InsertItem
            // checks.
            this.outputs.Add(output);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="userKeyMapID"></param>
        /// <param name="userKey"></param>
        /// <param name="output"></param>
        private void SetUserKeyList(string userKeyMapID, string userKey, IDependentOutput output)
        {
            this.outputs.SetUserKey(userKeyMapID, userKey, output);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="userKeyMapID"></param>
        /// <param name="userKey"></param>
        private void RemoveOutputByUserKeyList(string userKeyMapID, string userKey)
        {
            this.outputs.RemoveByUserKey(userKeyMapID, userKey);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="xmlElement"></param>
        private void ReadXmlManager(XmlElement xmlElement)
        {
            // A missing BaseDirectoryPath attribute leaves the current value in place rather than
            // resetting it.
            if (xmlElement.HasAttribute("BaseDirectoryPath"))
            {
                this.BaseDirectoryPath = xmlElement.GetAttribute("BaseDirectoryPath");
            }

            // OutputItems is required; a manager element without it is rejected.
            var outputsXmlElement = xmlElement["OutputItems"];

            if (outputsXmlElement == null)
            {
                throw new DependencyManagerInvalidFileFormatException();
            }

            // Outputs are read before user-key maps because SetUserKey only accepts outputs that
            // are already in the collection.
            this.ReadXmlOutputs(outputsXmlElement);

            var dependenciesXmlElement = xmlElement["UserKeyMaps"];

            if (dependenciesXmlElement != null)
            {
                // UserKeyMaps and UserParameters are optional and skipped when absent.
                this.ReadXmlDependecies(dependenciesXmlElement);
            }

            var userParameterXmlElement = xmlElement["UserParameters"];

            if (userParameterXmlElement != null)
            {
                this.ReadXmlUserParameters(userParameterXmlElement);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="outputsElement"></param>
        private void ReadXmlOutputs(XmlElement outputsElement)
        {
            // GetElementsByTagName matches OutputItem elements at any depth under OutputItems, not
            // only direct children.
            foreach (XmlElement outputItemXmlElement in outputsElement.GetElementsByTagName("OutputItem"))
            {
                DependentOutput output = DependentOutput.FromXml(this, outputItemXmlElement);

                // FromXml returns null for an OutputItem without an Outputs child, and such
                // entries are skipped.
                if (output != null)
                {
                    this.AddOutput(output);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dependenciesElement"></param>
        private void ReadXmlDependecies(XmlElement dependenciesElement)
        {
            foreach (XmlElement outputItemInfoXmlElement in dependenciesElement.GetElementsByTagName("UserKeyMap"))
            {
                this.ReadXmlDepenency(outputItemInfoXmlElement);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="xmlElement"></param>
        private void ReadXmlDepenency(XmlElement xmlElement)
        {
            // A map without an ID attribute is skipped with all its items.
            if (!xmlElement.HasAttribute("ID"))
                return;            

            string id = xmlElement.GetAttribute("ID");

            foreach (XmlElement userKeyItemXmlElement in xmlElement.GetElementsByTagName("UserKeyMapItem"))
            {
                this.ReadXmlUserKeyMapItem(userKeyItemXmlElement, id);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <param name="id"></param>
        private void ReadXmlUserKeyMapItem(XmlElement xmlElement, string id)
        {
            // Items without a Key attribute are skipped.
            if (!xmlElement.HasAttribute("Key"))
                return;            

            try
            {
                string userKey = xmlElement.GetAttribute("Key");
                // The element text is the output key written by WriteXmlDependency; an unknown key
                // makes the indexer throw KeyNotFoundException, and the empty catch below drops
                // that mapping without stopping the load.
                DependentOutput output = this.outputs[xmlElement.InnerText] as DependentOutput;

                // Each successful mapping increments the output's reference count, restoring the
                // counts from the saved maps.
                this.SetUserKeyList(id, userKey, output);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="userParameterXmlElement"></param>
        private void ReadXmlUserParameters(XmlElement userParameterXmlElement)
        {
            foreach (XmlElement xmlElement in userParameterXmlElement.GetElementsByTagName("UserParameter"))
            {
                this.ReadXmlUserParameter(xmlElement);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="xmlElement"></param>
        private void ReadXmlUserParameter(XmlElement xmlElement)
        {
            // Parameters without a Key attribute are ignored.
            if (!xmlElement.HasAttribute("Key"))
                return;            

            string key = xmlElement.GetAttribute("Key");

            // On duplicate keys the first value wins, and any entry already in the dictionary
            // before loading is kept over the file's value.
            if (this.userParameters.ContainsKey(key))
                return;            

            this.userParameters.Add(key, xmlElement.InnerText);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private XmlElement WriteXmlDependencyManager(XmlDocument document)
        {
            // Layout: BraraTiaSoundDependency(Version) > DependencyManager(BaseDirectoryPath) >
            // OutputItems > OutputItem(Key) > Outputs > OutputInfo(Key, Name), and Dependencies >
            // DependencyFileInfo(FilePath) | DependencyOutputItemInfo(OutputItemKey); then
            // UserKeyMaps > UserKeyMap(ID) > UserKeyMapItem(Key, text = output key); then
            // UserParameters > UserParameter(Key, text = value).
            var managerElement = document.CreateElement(DependencyManagerElementName);
            // The version is written as "Major.Minor", i.e. "2.0", the only form ReadXml accepts.
            managerElement.SetAttribute("Version", string.Format("{0}.{1}", DependencyManager.version.Major, DependencyManager.version.Minor));
            var xmlElement = document.CreateElement(managerElementName);

            managerElement.AppendChild(xmlElement);

            // The attribute is written only when a base path is set; an absent attribute on
            // reading leaves the current value unchanged.
            if (0 < this.baseDirectoryPath.Length)
            {
                xmlElement.SetAttribute("BaseDirectoryPath", this.baseDirectoryPath);
            }

            { // メンバ

                // Sections are appended in the order outputs, user-key maps, user parameters; each
                // writer returns null when it has nothing to write, and that section is then
                // omitted.
                var xmlOutputsElement = this.WriteXmlOutputs(document);

                if (xmlOutputsElement != null)
                {
                    xmlElement.AppendChild(xmlOutputsElement);
                }

                var xmlDependenciesElement = this.WriteXmlDependencies(document);

                if (xmlDependenciesElement != null)
                {
                    xmlElement.AppendChild(xmlDependenciesElement);
                }

                var xmlUserParametersElement = this.WriteXmlUserParameters(document);

                if (xmlUserParametersElement != null)
                {
                    xmlElement.AppendChild(xmlUserParametersElement);
                }

            } // メンバ

            return managerElement;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        private XmlElement WriteXmlOutputs(XmlDocument document)
        {
            // With no outputs no OutputItems element is produced at all.
            if (this.outputs.Values.Count <= 0)
            {
                return null;
            }

            XmlElement xmlOutputsElement = document.CreateElement("OutputItems");

            // Every element of the collection is treated as a DependentOutput, the only type
            // CreateOutput and loading produce.
            foreach (DependentOutput output in this.outputs.Values)
            {
                var xmlElement = output.ToXml(document);

                // An output with neither items nor dependencies serializes to null and is left out
                // of the file.
                if (xmlElement != null)
                {
                    xmlOutputsElement.AppendChild(xmlElement);
                }
            }

            return xmlOutputsElement;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        private XmlElement WriteXmlDependencies(XmlDocument document)
        {
            // Stale user keys and empty maps are removed from the live collection before counting,
            // so writing also changes the in-memory maps.
            this.outputs.CollectGarbage();

            if (this.outputs.UserKeyMapIDs.Count <= 0)
            {
                return null;
            }

            XmlElement dependenciesXmlElement = document.CreateElement("UserKeyMaps");

            foreach (string id in this.outputs.UserKeyMapIDs)
            {
                // A map that is empty after pruning yields null and is skipped, e.g. a map whose
                // only key pointed at a removed output.
                var xmlElement = this.WriteXmlDependencies(document, id);

                if (xmlElement == null)
                {
                    continue;
                }

                dependenciesXmlElement.AppendChild(xmlElement);
            }

            // If every map was skipped, the UserKeyMaps element is omitted rather than written
            // empty.
            if (dependenciesXmlElement.ChildNodes.Count <= 0)
            {
                return null;
            }

            return dependenciesXmlElement;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private XmlElement WriteXmlDependencies(XmlDocument document, string id)
        {
            // GetUserKeys throws KeyNotFoundException for an unknown ID; callers pass only IDs
            // taken from UserKeyMapIDs.
            if (this.outputs.GetUserKeys(id).Count <= 0)
            {// 空の場合

                return null;

            }// 空の場合

            var userKeyMapXmlElement = document.CreateElement("UserKeyMap");
            userKeyMapXmlElement.SetAttribute("ID", id);

            foreach (string userKey in this.outputs.GetUserKeys(id))
            {
                // Each user key becomes a UserKeyMapItem, unless its output is no longer held.
                var userKeyMapItemXmlElement = WriteXmlDependency(document, id, userKey);

                if (userKeyMapItemXmlElement != null)
                {
                    userKeyMapXmlElement.AppendChild(userKeyMapItemXmlElement);
                }
            }

            return userKeyMapXmlElement;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="document"></param>
        /// <param name="key"></param>
        /// <param name="userKey"></param>
        /// <returns></returns>
        private XmlElement WriteXmlDependency(XmlDocument document, string key, string userKey)
        {
            // ContainsUserKey also returns false when the mapped output has been removed from the
            // collection.
            if(!this.outputs.ContainsUserKey(key, userKey))
            {// ignore

                return null;

            }// ignore

            XmlElement userKeyMapItemXmlElement = document.CreateElement("UserKeyMapItem");
            userKeyMapItemXmlElement.SetAttribute("Key", userKey);
            // The element text stores the output's key, which ReadXmlUserKeyMapItem later looks up
            // in the outputs.
            userKeyMapItemXmlElement.InnerText = this.outputs[key, userKey].Key;

            return userKeyMapItemXmlElement;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private XmlElement WriteXmlUserParameters(XmlDocument document)
        {
            // No parameters means no UserParameters element.
            if (1 > userParameters.Count)
            {
                return null;
            }

            var xmlParametersElement = document.CreateElement("UserParameters");
            
            // Each pair becomes a UserParameter element with the key as attribute and the value as
            // text.
            foreach (var key in this.userParameters.Keys)
            {
                var xmlElement = document.CreateElement("UserParameter");
                xmlElement.SetAttribute("Key", key);
                xmlElement.InnerText = this.userParameters[key];

                xmlParametersElement.AppendChild(xmlElement);
            }

            return xmlParametersElement;
        }

        #endregion

        #region 定義

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void OutputItemEventHandler(object sender, OutputItemEventArgs e);

        /// <summary>
        /// 
        /// </summary>
        private class DependentOutput : IDependentOutput
        {
            /// <summary>
            /// 
            /// </summary>
            public const string ElementName = "OutputItem";

            /// <summary>
            /// 
            /// </summary>
            private const string OutputsElementName = "Outputs";

            /// <summary>
            /// 
            /// </summary>
            private const string DependenciesElementName = "Dependencies";

            /// <summary>
            /// 
            /// </summary>
            private const string OutputKeyAttributeName = "Key";

            /// <summary>
            /// 
            /// </summary>
            private DependencyManager owner;

            /// <summary>
            /// 
            /// </summary>
            private string key = string.Empty;

            /// <summary>
            /// 
            /// </summary>
            private int referenceCount = 0;

            /// <summary>
            /// 
            /// </summary>
            private bool forceDirty = false;

            /// <summary>
            /// 
            /// </summary>
            private bool currentlyDetecting = false;

            /// <summary>
            /// 
            /// </summary>
            private OutputInfoCollection outputItems;

            /// <summary>
            /// 
            /// </summary>
            private DependencyFileInfoCollection dependencies;

            /// <summary>
            /// These four events re-raise the OutputInfoCollection events with this output as
            /// sender; DependentOutputCollection subscribes to them to keep its item-name index in
            /// step with items added or removed later.
            /// </summary>
            public event OutputItemEventHandler ItemInserting;

            public event OutputItemEventHandler ItemInserted;

            public event OutputItemEventHandler ItemRemoved;

            public event EventHandler ItemClearing;

            #region 生成 / 廃棄

            /// <summary>
            /// 
            /// </summary>
            /// <param name="owner"></param>
            /// <param name="key"></param>
            public DependentOutput(DependencyManager owner, string key)
            {
                // A DependentOutput is a keyed build output owned by one manager, with its
                // produced items and its dependencies; both collections are given this instance so
                // they can hand the manager to added entries as Owner.
                if (owner == null)
                { throw new ArgumentNullException("owner"); }

                if (key == null)
                { throw new ArgumentNullException("key"); }

                if (key.Length <= 0)
                { throw new ArgumentException("key"); }

                this.owner = owner;
                this.key = key;

                this.outputItems = new OutputInfoCollection(this);
                this.dependencies = new DependencyFileInfoCollection(this);

                // Forwarding is wired here once; outside handlers attach to this output's events,
                // not to the inner collection.
                this.outputItems.ItemInserting += this.OutputItemsItemInserting;
                this.outputItems.ItemInserted += this.OutputItemsItemInserted;
                this.outputItems.ItemRemoved += this.OutputItemsItemRemoved;
                this.outputItems.ItemClearing += this.OutputItemsItemClearing;
            }

            #endregion

            #region プロパティ

            /// <summary>
            /// 
            /// </summary>
            public DependencyManager Owner
            {
                get { return this.owner; }
            }

            /// <summary>
            /// 
            /// </summary>
            public int ReferenceCount
            {
                // Counts user-key assignments made through SetUserKey; RemoveReference cleans
                // files when it reaches zero, and removal from the manager resets it.
                get { return this.referenceCount; }
            }

            /// <summary>
            /// 
            /// </summary>
            public string Key
            {
                get { return this.key; }
            }

            /// <summary>
            /// 
            /// </summary>
            public IDependentOutputItemCollection OutputItems
            {
                get
                { return this.outputItems; }
            }

            /// <summary>
            /// 
            /// </summary>
            public IDependedFileInfoCollection Dependencies
            {
                get
                { return this.dependencies; }
            }

            /// <summary>
            /// 
            /// </summary>
            public bool Dirty
            {
                // Dirty is true when forced, when any item file is missing, when a file dependency
                // is newer than any item, or when a referenced output is missing, dirty, or newer;
                // otherwise false, including for an output with no items and only file
                // dependencies.
                get
                {
                    try
                    {
                        // Guards against cycles: if A depends on B and B on A, B's check of A
                        // re-enters while A is detecting and gets false instead of recursing
                        // forever.
                        if (this.currentlyDetecting)
                        {
                            return false;
                        }

                        this.currentlyDetecting = true;

                        if (this.forceDirty)
                        {
                            return true;
                        }

                        // Checking existence first also keeps the later
                        // DependentOutputItem.LastUpdatedTime calls from throwing, since that
                        // property throws for a missing file.
                        foreach (var outputItem in this.OutputItems)
                        {
                            if (!File.Exists(outputItem.AbsoluteFilePath))
                            {
                                return true;
                            }
                        }

                        foreach (var dependency in this.dependencies)
                        {
                            // Dependencies that are not output references are compared by
                            // timestamp against every item of this output.
                            var outputItemDependency = dependency as DependedOutputItemInfo;

                            if (outputItemDependency == null)
                            {
                                foreach (var outputItem in this.OutputItems)
                                {
                                    // Example: an item written at 10:00 and a dependency written
                                    // at 10:05 compare below zero, so the output is dirty; a
                                    // missing dependency reports MaxValue and always triggers
                                    // this.
                                    if (DateTime.Compare(
                                        outputItem.LastUpdatedTime,
                                        dependency.LastUpdatedTime) < 0)
                                    {
                                        return true;
                                    }
                                }

                                continue;
                            }

                            // Output references resolve through the manager; a key the manager no
                            // longer holds counts as dirty.
                            IDependentOutput output = outputItemDependency.Output;

                            if (output == null)
                            {
                                return true;
                            }

                            // A dirty upstream output makes this one dirty too, checked
                            // recursively under the re-entrancy guard.
                            if (output.Dirty)
                            {
                                return true;
                            }

                            this.currentlyDetecting = true;

                            foreach (var outputItem in this.OutputItems)
                            {
                                foreach (var dependedOutputItem in output.OutputItems)
                                {
                                    // The comparison uses the dependency's own LastUpdatedTime,
                                    // which is the write time of the referenced output's first
                                    // item.
                                    if (DateTime.Compare(
                                        outputItem.LastUpdatedTime,
                                        outputItemDependency.LastUpdatedTime) < 0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }

                        return false;
                    }
                    finally
                    {
                        // The flag is cleared on every exit path, including early returns and
                        // exceptions, so the next query starts fresh.
                        this.currentlyDetecting = false;
                    }
                }
            }

            /// <summary>
            /// 
            /// </summary>
            public bool ForceDirty
            {
                // Write-only, and not saved to XML, so a forced dirty state does not survive a
                // save and load.
                set
                { this.forceDirty = value; }
            }

            /// <summary>
            /// 
            /// </summary>
            public bool DependencyFilesExists
            {
                get
                {
                    // Any exception from validation, a missing file or a missing output, is turned
                    // into false.
                    try
                    {
                        this.ValidateDependencies();
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    return true;
                }
            }

            #endregion

            #region メソッド

            /// <summary>
            /// 
            /// </summary>
            /// <param name="owner"></param>
            /// <param name="xmlElement"></param>
            /// <returns></returns>
            public static DependentOutput FromXml(DependencyManager owner, XmlElement xmlElement)
            {
                // Rebuilds one output from its OutputItem element: the Key attribute is required,
                // items come from Outputs, and dependencies come from an optional Dependencies
                // element.
                if (owner == null)
                { throw new ArgumentNullException("owner"); }

                if (xmlElement == null)
                { throw new ArgumentNullException("xmlElement"); }

                if (ElementName != xmlElement.Name)
                { throw new DependencyManagerInvalidFileFormatException(); }

                if (!xmlElement.HasAttribute(OutputKeyAttributeName))
                { throw new DependencyManagerInvalidFileFormatException(); }

                // Without an Outputs child, null is returned and the caller skips this output,
                // even if it has dependencies.
                XmlElement outputsXmlElement = xmlElement[OutputsElementName];

                if (outputsXmlElement == null)
                {
                    return null;
                }

                XmlElement dependenciesXmlElement = xmlElement[DependenciesElementName];

                DependentOutput output = new DependentOutput(owner, xmlElement.GetAttribute(OutputKeyAttributeName));

                // Items added here raise the collection events before the manager has subscribed;
                // their names are indexed instead when the output is inserted into the manager.
                foreach (XmlElement outputItemInfoXmlElement in outputsXmlElement.GetElementsByTagName(DependentOutputItem.ElementName))
                {
                    DependentOutputItem item = DependentOutputItem.FromXml(outputItemInfoXmlElement);

                    if (item != null)
                    {
                        output.OutputItems.Add(item);
                    }
                }

                if (dependenciesXmlElement == null)
                {
                    return output;
                }

                // Plain file dependencies are read first, then output references; entries already
                // present under the checked path are skipped rather than added twice.
                foreach (XmlElement dependencyFileInfoXmlElement in dependenciesXmlElement.GetElementsByTagName(DependedFileInfo.ElementName))
                {
                    DependedFileInfo item = DependedFileInfo.FromXml(dependencyFileInfoXmlElement);

                    if (item != null && !output.Dependencies.Contains(item.FilePath))
                    {
                        output.Dependencies.Add(item);
                    }
                }

                foreach (XmlElement dependencyOutputItemInfoXmlElement in dependenciesXmlElement.GetElementsByTagName(DependedOutputItemInfo.ElementName))
                {
                    DependedOutputItemInfo item = DependedOutputItemInfo.FromXml(dependencyOutputItemInfoXmlElement);

                    if (item != null && !output.Dependencies.Contains(item.FilePath))
                    {
                        output.Dependencies.Add(item);
                    }
                }

                return output;
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="document"></param>
            /// <returns></returns>
            public XmlElement ToXml(XmlDocument document)
            {
                // Writes the key plus Outputs and Dependencies sections, each only when it would
                // contain at least one child element.
                if (document == null)
                { throw new ArgumentNullException("document"); }

                XmlElement outputItemInfoXmlElement = document.CreateElement(ElementName);
                outputItemInfoXmlElement.SetAttribute(OutputKeyAttributeName, this.Key);

                if (0 < this.OutputItems.Count)
                {
                    XmlElement outputsXmlElement = document.CreateElement(OutputsElementName);
                    
                    foreach (DependentOutputItem item in this.OutputItems)
                    {
                        XmlElement outputItemXmlElement = item.ToXml(document);

                        if (outputItemXmlElement != null)
                        {
                            outputsXmlElement.AppendChild(outputItemXmlElement);
                        }
                    }

                    if(0 < outputsXmlElement.ChildNodes.Count)
                    {
                        outputItemInfoXmlElement.AppendChild(outputsXmlElement);
                    }
                }

                if(0 < this.dependencies.Count)
                {
                    XmlElement dependenciesXmlElement = document.CreateElement(DependenciesElementName);

                    foreach (IDependedFileInfo dependency in this.dependencies)
                    {
                        XmlElement outputItemInfoItemXmlElement = dependency.ToXml(document);

                        if (outputItemInfoItemXmlElement != null)
                        {
                            dependenciesXmlElement.AppendChild(outputItemInfoItemXmlElement);
                        }
                    }

                    if(0 < dependenciesXmlElement.ChildNodes.Count)
                    {
                        outputItemInfoXmlElement.AppendChild(dependenciesXmlElement);
                    }
                }

                // With neither section written, null is returned and the output is left out of the
                // file.
                if (outputItemInfoXmlElement.ChildNodes.Count <= 0)
                {
                    return null;
                }

                return outputItemInfoXmlElement;
            }

            /// <summary>
            /// 
            /// </summary>
            public void AddReference()
            {
                this.referenceCount++;
            }

            /// <summary>
            /// 
            /// </summary>
            public void RemoveReference()
            {
                // Example: a count of 2 drops to 1 and nothing happens; 1 drops to 0 and the files
                // are deleted; a count already at 0 stays 0 but still triggers Clean.
                if (0 < this.referenceCount)
                {
                    this.referenceCount--;
                }

                if (0 >= this.referenceCount)
                {
                    this.Clean();
                }
            }

            /// <summary>
            /// 
            /// </summary>
            public void ResetReference()
            {
                // Used when the output leaves the manager, so a later re-add starts at zero.
                this.referenceCount = 0;
            }

            /// <summary>
            /// 
            /// </summary>
            public void Clean()
            {
                // Only the files are deleted; the items themselves stay in the collection.
                foreach (var item in this.OutputItems)
                {
                    item.DeleteFile();
                }
            }

            /// <summary>
            /// 
            /// </summary>
            public void ValidateDependencies()
            {
                // Stops at the first problem: a reference to an output the manager no longer holds
                // raises DependencyOutputNotFound, and a missing dependency file raises
                // DependencyFileNotFoundException with its absolute path.
                foreach (IDependedFileInfo dependency in this.dependencies)
                {
                    if (dependency is DependedOutputItemInfo)
                    {
                        if ((dependency as DependedOutputItemInfo).Output == null)
                        {
                            throw new DependencyOutputNotFound(dependency.Key);
                        }
                    }
                    else
                    {
                        if (!File.Exists(dependency.AbsoluteFilePath))
                        {
                            throw new DependencyFileNotFoundException(dependency.AbsoluteFilePath);
                        }
                    }
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void OutputItemsItemInserting(object sender, OutputItemEventArgs e)
            {
                // The sender is replaced by this output, which
                // DependentOutputCollection.DependentOutput_ItemClearing relies on when it casts
                // the sender.
                if (this.ItemInserting != null)
                {
                    this.ItemInserting(this, e);
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void OutputItemsItemInserted(object sender, OutputItemEventArgs e)
            {
                if (this.ItemInserted != null)
                {
                    this.ItemInserted(this, e);
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void OutputItemsItemRemoved(object sender, OutputItemEventArgs e)
            {
                if (this.ItemRemoved != null)
                {
                    this.ItemRemoved(this, e);
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void OutputItemsItemClearing(object sender, EventArgs e)
            {
                if (this.ItemClearing != null)
                {
                    this.ItemClearing(this, e);
                }
            }

            #endregion

            #region 下部クラス

            /// <summary>
            /// Holds an output's dependencies keyed by each entry's Key; adding a second entry with
            /// the same key throws ArgumentException from KeyedCollection.
            /// </summary>
            public class DependencyFileInfoCollection : KeyedCollection<string, IDependedFileInfo>, IDependedFileInfoCollection
            {
                #region メンバ変数

                private DependentOutput owner;
                #endregion

                #region 生成 / 消滅

                public DependencyFileInfoCollection(DependentOutput owner)
                {
                    this.owner = owner;
                }

                #endregion

                #region メソッド

                protected override string GetKeyForItem(IDependedFileInfo item)
                {
                    return item.Key;
                }

                protected override void InsertItem(int index, IDependedFileInfo item)
                {
                    base.InsertItem(index, item);
                    // The owner is assigned after insertion so the entry can resolve relative
                    // paths and output references through the manager.
                    item.Owner = this.owner.Owner;
                }

                /// <summary>
                /// Exposes the base keyed lookup through the interface.
                /// </summary>
                bool IDependedFileInfoCollection.Contains(string key)
                {
                    return base.Contains(key);
                }

                #endregion
            }

            /// <summary>
            /// Holds an output's produced items keyed by item Key and reports every change through
            /// events, so the manager-wide name index can veto or follow it.
            /// </summary>
            private class OutputInfoCollection : KeyedCollection<string, IDependentOutputItem>, IDependentOutputItemCollection
            {
                #region メンバ変数

                private DependentOutput owner;

                #endregion

                #region 生成 / 消滅

                public OutputInfoCollection(DependentOutput owner)
                {
                    this.owner = owner;
                }

                #endregion

                #region メソッド

                #region 上書き

                protected override string GetKeyForItem(IDependentOutputItem item)
                {
                    return item.Key;
                }

                /// <summary>
                /// Order matters: Inserting runs first and can abort the insert by throwing, as the
                /// manager does for duplicate names; then the item is stored, given the manager as
                /// Owner, and Inserted is raised.
                /// </summary>
                protected override void InsertItem(int index, IDependentOutputItem item)
                {
                    if (this.ItemInserting != null)
                    {
                        this.ItemInserting(this, new OutputItemEventArgs(item));
                    }

                    base.InsertItem(index, item);
                    item.Owner = this.owner.Owner;

                    if (this.ItemInserted != null)
                    {
                        this.ItemInserted(this, new OutputItemEventArgs(item));
                    }
                }

                protected override void RemoveItem(int index)
                {
                    // The item is captured before removal because the index no longer refers to it
                    // afterwards.
                    var item = this.Items[index];
                    base.RemoveItem(index);

                    if (this.ItemRemoved != null)
                    {
                        this.ItemRemoved(this, new OutputItemEventArgs(item));
                    }
                }

                protected override void ClearItems()
                {
                    // Clearing is raised before the items are dropped so handlers can still read
                    // them and remove their names from the index.
                    if (this.ItemClearing != null)
                    {
                        this.ItemClearing(this, new EventArgs());
                    }

                    base.ClearItems();
                }

                #endregion

                #region インターフェイスの実装

                bool IDependentOutputItemCollection.Contains(string key)
                {
                    return this.Contains(key);
                }

                /// <summary>
                /// Lookup by item key; an unknown key throws KeyNotFoundException from
                /// KeyedCollection.
                /// </summary>
                IDependentOutputItem IDependentOutputItemCollection.this[string key]
                {
                    get { return base[key]; }
                }
                #endregion

                #region イベント関連
                public event OutputItemEventHandler ItemInserting;

                public event OutputItemEventHandler ItemInserted;

                public event OutputItemEventHandler ItemRemoved;

                public event EventHandler ItemClearing;
                #endregion

                #endregion
            }

            #endregion
        }

        /// <summary>
        /// 
        /// </summary>
        private class DependentOutputItem : IDependentOutputItem
        {
            /// <summary>
            /// 
            /// </summary>
            public const string ElementName = "OutputInfo";

            /// <summary>
            /// 
            /// </summary>
            private const string KeyAttributeName = "Key";

            /// <summary>
            /// 
            /// </summary>
            private const string NameAttributeName = "Name";

            /// <summary>
            /// 
            /// </summary>
            private DependencyManager owner;

            /// <summary>
            /// 
            /// </summary>
            private string key = string.Empty;

            /// <summary>
            /// 
            /// </summary>
            private string name = string.Empty;

            #region 生成 / 消滅

            /// <summary>
            /// 
            /// </summary>
            /// <param name="key"></param>
            /// <param name="name"></param>
            public DependentOutputItem(string key, string name)
            {
                // An item needs a key and a non-empty name; the name doubles as the item's file
                // path and as its manager-wide unique name.
                if (key == null)
                {
                    throw new ArgumentNullException("key");
                }

                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }

                if (name.Length <= 0)
                {
                    throw new ArgumentException("name");
                }

                this.key = key;
                this.name = name.ToString();
            }

            #endregion

            #region プロパティ

            /// <summary>
            /// 
            /// </summary>
            public DependencyManager Owner
            { 
                // Assigned by OutputInfoCollection when the item is added; needed to resolve a
                // relative name against the base directory.
                get
                { return this.owner; }
                set
                { this.owner = value; }
            }

            /// <summary>
            /// 
            /// </summary>
            public string Key
            {
                get
                { return this.key; }
            }

            /// <summary>
            /// 
            /// </summary>
            public string Name
            {
                get
                { return this.name; }
            }

            /// <summary>
            /// 
            /// </summary>
            public string FilePath
            {
                // The file path is the name itself, so renaming would mean a different item.
                get
                { return this.name; }
            }

            /// <summary>
            /// 
            /// </summary>
            public string AbsoluteFilePath
            {
                get
                {
                    // Same resolution as DependedFileInfo: rooted names as is, relative ones
                    // against the manager's base directory, empty without an owner.
                    if (Path.IsPathRooted(this.FilePath))
                    {
                        return this.FilePath;
                    }

                    if (this.Owner == null)
                    {
                        return string.Empty;
                    }

                    return Path.GetFullPath(
                        Path.Combine(this.Owner.BaseDirectoryAbsolutePath, this.FilePath));
                }
            }

            /// <summary>
            /// 
            /// </summary>
            public DateTime LastUpdatedTime
            {
                get
                {
                    // Unlike dependency infos, which report MaxValue, a missing output file throws
                    // here; Dirty checks existence before calling this.
                    if (!File.Exists(this.AbsoluteFilePath))
                    {
                        throw new DependencyFileNotFoundException(this.AbsoluteFilePath);
                    }

                    return File.GetLastWriteTime(this.AbsoluteFilePath);
                }
            }

            #endregion

            #region メソッド

            /// <summary>
            /// 
            /// </summary>
            /// <param name="xmlElement"></param>
            /// <returns></returns>
            public static DependentOutputItem FromXml(XmlElement xmlElement)
            {
                // Requires an OutputInfo element with both Key and Name attributes; an empty Name
                // fails in the constructor with ArgumentException.
                if (xmlElement == null)
                {
                    throw new ArgumentNullException("xmlElement");
                }

                if (ElementName != xmlElement.Name)
                {
                    throw new DependencyManagerInvalidFileFormatException();
                }

                if (!xmlElement.HasAttribute("Key"))
                {
                    throw new DependencyManagerInvalidFileFormatException();
                }

                if (!xmlElement.HasAttribute(NameAttributeName))
                {
                    throw new DependencyManagerInvalidFileFormatException();
                }

                return new DependentOutputItem(
                    xmlElement.GetAttribute(KeyAttributeName),
                    xmlElement.GetAttribute(NameAttributeName));
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="document"></param>
            /// <returns></returns>
            public XmlElement ToXml(XmlDocument document)
            {
                // Writes key and name only; Owner is restored when the item is added to an output
                // after loading.
                XmlElement outputXmlElement = document.CreateElement(ElementName);
                outputXmlElement.SetAttribute(KeyAttributeName, this.key);
                outputXmlElement.SetAttribute(NameAttributeName, this.name);

                return outputXmlElement;
            }

            public void DeleteFile()
            {
                try
                {
                    // Any failure to delete is swallowed, and a missing file is not an error for
                    // File.Delete either.
                    File.Delete(this.AbsoluteFilePath);
                }
                catch (Exception)
                {
                    // failed to delete file is no problem.
                }
            }

            #endregion
        }

        /// <summary>
        /// 
        /// </summary>
        private class DependentOutputCollection : KeyedCollection<string, IDependentOutput>, IDependentOutputCollection
        {
            /// <summary>
            /// Maps user keys to outputs inside one user-key map.
            /// </summary>
            public class UserKeyDictionary : Dictionary<string, IDependentOutput>
            {
            }

            /// <summary>
            /// 
            /// </summary>
            private struct UserKey
            {
                /// <summary>
                /// Pairs a map ID with a user key so CollectGarbage can list entries and remove
                /// them after enumeration ends.
                /// </summary>
                public string MapID;
                public string Key;

                public UserKey(string mapID, string key)
                {
                    MapID = mapID;
                    Key = key;
                }
            }

            #region メンバ変数

            /// <summary>
            /// userKeyMaps maps a map ID to its user-key dictionary; entries may still point at
            /// outputs that have since been removed, until CollectGarbage prunes them.
            /// </summary>
            private Dictionary<string, Dictionary<string, IDependentOutput>> userKeyMaps = new Dictionary<string, Dictionary<string, IDependentOutput>>();

            /// <summary>
            /// Indexes every item name across all held outputs, case-insensitively, so no two items
            /// anywhere share a name; InsertItem and the item events keep it in step.
            /// </summary>
            private Dictionary<string, IDependentOutputItem> outputItems = new Dictionary<string, IDependentOutputItem>(  NoCaseStringCompare.Instance);

            #endregion

            #region プロパティ

            /// <summary>
            /// 
            /// </summary>
            IDependentOutput IDependentOutputCollection.this[string key]
            {
                // Lookup by output key; unknown keys throw KeyNotFoundException.
                get
                { return base[key]; }
            }

            /// <summary>
            /// 
            /// </summary>
            public Dictionary<string, Dictionary<string, IDependentOutput>>.KeyCollection UserKeyMapIDs
            {
                get
                { return this.userKeyMaps.Keys; }
            }

            /// <summary>
            /// 
            /// </summary>
            public ReadOnlyCollection<IDependentOutput> Values
            {
                // Wraps the collection itself rather than copying it, so later changes show
                // through.
                get
                { return new ReadOnlyCollection<IDependentOutput>(this); }
            }
            #endregion

            /// <summary>
            /// 
            /// </summary>
            /// <param name="userKeyMapID"></param>
            /// <param name="userKey"></param>
            public IDependentOutput this[string userKeyMapID, string userKey]
            {
                // Throws KeyNotFoundException for an unknown map ID or user key, and returns null
                // when the mapped output is no longer held.
                get
                { return this.GetDependentOutput(userKeyMapID, userKey); }
            }


            #region メソッド

            /// <summary>
            /// 
            /// </summary>
            /// <param name="userKeyMapID"></param>
            /// <returns></returns>
            public Dictionary<string, IDependentOutput>.KeyCollection GetUserKeys(string userKeyMapID)
            {
                // Throws KeyNotFoundException when the map ID does not exist.
                return this.userKeyMaps[userKeyMapID].Keys;
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="userKeyMapID"></param>
            /// <returns></returns>
            public bool ContainsUserKeyMap(string userKeyMapID)
            {
                return this.userKeyMaps.ContainsKey(userKeyMapID);
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="userKeyMapID"></param>
            /// <param name="userKey"></param>
            public bool ContainsUserKey(string userKeyMapID, string userKey)
            {
                // read only

                if (!this.userKeyMaps.ContainsKey(userKeyMapID))
                    return false;

                if (!this.userKeyMaps[userKeyMapID].ContainsKey(userKey))
                    return false;

                // Checks presence in both dictionaries first so the lookup below cannot throw,
                // then excludes outputs that have been removed.
                return this.GetDependentOutput(userKeyMapID, userKey) != null;
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="outputName"></param>
            public bool ContainsOutputName(string outputName)
            {
                // read only

                return this.outputItems.ContainsKey(outputName);
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="userKeyMapID"></param>
            /// <param name="userKey"></param>
            /// <param name="output"></param>
            public void SetUserKey(string userKeyMapID, string userKey, IDependentOutput output)
            {
                if (userKeyMapID == null)
                { throw new ArgumentNullException("userKeyMapID"); }
                if (userKeyMapID.Length <= 0)
                { throw new ArgumentException("userKeyMapID"); }

                if (userKey == null)
                { throw new ArgumentNullException("userKey"); }
                if (userKey.Length <= 0)
                { throw new ArgumentException("userKey"); }

                if (output == null)
                { throw new ArgumentNullException("output"); }

                // Outputs not held by this collection cannot be mapped, which keeps every new
                // entry pointing at a live output.
                if (!this.Contains(output.Key))
                { throw new DependencyOutputNotFound(output.Key); }

                // Maps are created on first use of their ID.
                if (!this.userKeyMaps.ContainsKey(userKeyMapID))
                {
                    this.userKeyMaps.Add(userKeyMapID, new UserKeyDictionary());
                }

                if (!this.userKeyMaps[userKeyMapID].ContainsKey(userKey))
                {
                    this.userKeyMaps[userKeyMapID].Add(userKey, output);
                }
                else
                {
                    // Reassigning an existing key replaces the target; the increment below happens
                    // on every call, and the previously mapped output's count is not decremented
                    // here.
                    this.userKeyMaps[userKeyMapID][userKey] = output;
                }

                (output as DependentOutput).AddReference();
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="userKeyMapID"></param>
            /// <param name="userKey"></param>
            public void RemoveByUserKey(string userKeyMapID, string userKey)
            {
                if (userKeyMapID == null)
                { throw new ArgumentNullException("userKeyMapID"); }
                if (userKeyMapID.Length <= 0)
                { throw new ArgumentException("userKeyMapID"); }

                if (userKey == null)
                { throw new ArgumentNullException("userKey"); }
                if (userKey.Length <= 0)
                { throw new ArgumentException("userKey"); }

                // Looked up before removal so the reference can be released; the lookup throws
                // KeyNotFoundException for an unknown map or key.
                DependentOutput output = this.GetDependentOutput(userKeyMapID, userKey) as DependentOutput;

                // The entry is removed even when its output is already gone from the collection.
                this.userKeyMaps[userKeyMapID].Remove(userKey);

                if (output == null)
                {
                    return;
                }

                // Releasing the last reference deletes the output's files through Clean, and the
                // output is then removed below.
                output.RemoveReference();

                if (0 < output.ReferenceCount)
                {
                    return;                        
                }

                // Removal by key runs the RemoveItem override, so events are unsubscribed, names
                // dropped and the count reset.
                base.Remove(output.Key);
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="key"></param>
            /// <returns></returns>
            bool IDependentOutputCollection.ContainsKey(string key)
            {
                // Explicit interface form of the key lookup.
                return this.Contains(key);
            }

            /// <summary>
            /// 外部から参照のないユーザーキー空間は削除する
            /// </summary>
            public void CollectGarbage()
            {
                // Entries are gathered first and removed afterwards, because changing a Dictionary
                // while enumerating it throws InvalidOperationException.
                var removableMaps = new Collection<UserKey>();
                var removableDictionaries = new Collection<string>();

                // Maps empty at the start of the pass are dropped whole; stale entries are dropped
                // individually. A map emptied by this pass survives until the next call, e.g. map
                // "A" whose only key pointed at a removed output stays present but empty.
                foreach (var ID in this.userKeyMaps.Keys)
                {
                    if (this.userKeyMaps[ID].Count <= 0)
                    {
                        removableDictionaries.Add(ID);
                        continue;
                    }

                    foreach (var userKey in this.userKeyMaps[ID].Keys)
                    {
                        if (this.GetDependentOutput(ID, userKey) != null)
                            continue;

                        removableMaps.Add(new UserKey(ID, userKey));
                    }
                }

                foreach(var ID in removableDictionaries)
                {
                    this.userKeyMaps.Remove(ID);
                }

                foreach (var userKey in removableMaps)
                {
                    this.userKeyMaps[userKey.MapID].Remove(userKey.Key);
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="userKeyMapID"></param>
            /// <param name="userKey"></param>
            private IDependentOutput GetDependentOutput(string userKeyMapID, string userKey)
            {
                // Throws KeyNotFoundException when either key is missing; callers check first or
                // rely on that exception.
                IDependentOutput output = this.userKeyMaps[userKeyMapID][userKey];

                // Checks that the stored output object is still held by this collection, so stale
                // map entries report null.
                if (!this.Contains(output))
                {
                    return null;
                }

                return output;
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="item"></param>
            /// <returns></returns>
            protected override string GetKeyForItem(IDependentOutput item)
            {
                return item.Key;
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="index"></param>
            /// <param name="item"></param>
            protected override void InsertItem(int index, IDependentOutput item)
            {
                // The output is stored first, then its item names are indexed; a duplicate name
                // makes Dictionary.Add throw ArgumentException.
                base.InsertItem(index, item);

                var addedNames = new List<string>();
                try
                {
                    foreach (var i in item.OutputItems)
                    {
                        this.outputItems.Add(i.Name, i);
                        addedNames.Add(i.Name);
                    }
                }
                catch
                {
                    // On failure the names added so far are removed and the base RemoveItem is
                    // called directly, skipping the override, because no events were subscribed
                    // yet, before the exception is rethrown.
                    foreach (var name in addedNames)
                    {
                        this.outputItems.Remove(name);
                    }
                    base.RemoveItem(index);
                    throw;
                }

                // Subscribing lets the index follow items added to or removed from this output
                // afterwards; it expects DependentOutput instances, the only kind CreateOutput and
                // loading create.
                var output = item as DependentOutput;
                output.ItemInserting   += this.DependentOutput_ItemInserting;
                output.ItemInserted    += this.DependentOutput_ItemInserted;
                output.ItemRemoved     += this.DependentOutput_ItemRemoved;
                output.ItemClearing    += this.DependentOutput_ItemClearing;
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="index"></param>
            protected override void RemoveItem(int index)
            {
                // Unsubscribes before removal so later changes to the detached output no longer
                // touch this index.
                var item = this.Items[index] as DependentOutput;
                item.ItemInserting      -= this.DependentOutput_ItemInserting;
                item.ItemInserted       -= this.DependentOutput_ItemInserted;
                item.ItemRemoved        -= this.DependentOutput_ItemRemoved;
                item.ItemClearing       -= this.DependentOutput_ItemClearing;

                foreach (var i in item.OutputItems)
                {
                    this.outputItems.Remove(i.Name);
                }
                // The count is reset so a removed output starts fresh if it is added again.
                item.ResetReference();

                base.RemoveItem(index);
            }

            /// <summary>
            /// 
            /// </summary>
            protected override void ClearItems()
            {
                // Clearing also drops every user-key map and item name, since none can point at a
                // held output any more.
                this.userKeyMaps.Clear();
                this.outputItems.Clear();

                base.ClearItems();
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void DependentOutput_ItemInserting(object sender, OutputItemEventArgs e)
            {
                // Throwing here aborts OutputInfoCollection.InsertItem before the item is stored,
                // which keeps names unique across all outputs.
                if (outputItems.ContainsKey(e.OutputItem.Name))
                {
                    throw new Exception();
                }
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void DependentOutput_ItemInserted(object sender, OutputItemEventArgs e)
            {
                // Runs after the item was stored, so the name was already checked free by the
                // Inserting handler.
                outputItems.Add(e.OutputItem.Name, e.OutputItem);
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void DependentOutput_ItemRemoved(object sender, OutputItemEventArgs e)
            {
                outputItems.Remove(e.OutputItem.Name);
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void DependentOutput_ItemClearing(object sender, EventArgs e)
            {
                // The sender is the forwarding DependentOutput; its items are still present
                // because Clearing is raised before they are dropped.
                var output = sender as DependentOutput;

                foreach (var i in output.OutputItems)
                {
                    this.outputItems.Remove(i.Name);
                }
            }
            #endregion
        }

        /// <summary>
        /// 
        /// </summary>
        private class NoCaseStringCompare : IEqualityComparer<string>
        {
            /// <summary>
            /// 
            /// </summary>
            private static NoCaseStringCompare instance = new NoCaseStringCompare();


            /// <summary>
            /// 
            /// </summary>
            public static NoCaseStringCompare Instance
            {
                // Single shared instance; the constructor is private.
                get { return instance; }
            }


            #region IEqualityComparer<string> メンバ
            /// <summary>
            /// 
            /// </summary>
            private NoCaseStringCompare()
            {
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <returns></returns>
            public bool Equals(string x, string y)
            {
                // Null strings throw instead of comparing, so null item names cannot enter the
                // index.
                if(x == null)
                { throw new ArgumentNullException("x"); }
                if(y == null)
                { throw new ArgumentNullException("y"); }

                // Case-insensitive comparison through string.Compare, e.g. "A.wav" and "a.WAV" are
                // equal.
                return string.Compare(x, y, true) == 0;
            }

            /// <summary>
            /// 
            /// </summary>
            /// <param name="text"></param>
            /// <returns></returns>
            public int GetHashCode(string text)
            {
                if (text == null)
                {
                    throw new ArgumentNullException("text");
                }

                // Hashing the lower-cased text puts names that differ only in case into the same
                // bucket, so the dictionary can find the Equals match above.
                return text.ToLower().GetHashCode();
            }

            #endregion
        }

        #endregion
    }
}
