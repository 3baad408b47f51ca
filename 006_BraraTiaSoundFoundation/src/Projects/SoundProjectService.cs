/*
 * Manages one open sound project: a project document plus the sound set documents it lists. All
 * documents are held in a SoundProjectComponentManager, while the project's Bindings list records
 * one ComponentEntry per included sound set file. DocumentService creates, opens, reloads and
 * saves the files. Each operation takes a DocumentReference from DocumentService, hands it to the
 * manager or reads from it, and disposes it in a finally block. A project must be created or
 * opened before the sound set members are used, because they dereference Project and its Bindings.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Resources;
using FileResource = BraraTia.SoundFoundation.Core.Resources.FileResource;


namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンドプロジェクトのドキュメントを管理するサービスです。
    /// </summary>
    /// <remarks>
    /// プロジェクト内のSoundSetはコンポーネントとして扱われます。
    /// SoundSetはサウンドプロジェクトの構成アイテムです。
    /// </remarks>
    public class SoundProjectService : ComponentService
    {
        /// <summary>
        /// Set once by the constructor. It supplies the document type names used when a new project
        /// document or a new sound set document is created.
        /// </summary>
        private SoundIntermediateOutputTraits intermediateOutputTraits;

        //---------------------------------------------------------------------
        #region Constructors

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="documentService">ドキュメントサービス。</param>
        /// <param name="intermediateOutputTraits">中間出力の特性。</param>
        public SoundProjectService(DocumentService documentService, SoundIntermediateOutputTraits intermediateOutputTraits)
            : base(documentService, new SoundProjectComponentManager())
        {
            // Rejected here because AddNewSoundSet and CreateInternal dereference this value
            // without checking it again.
            Ensure.Argument.NotNull(intermediateOutputTraits);
            this.IntermediateOutputTraits = intermediateOutputTraits;
        }

        #endregion


        //---------------------------------------------------------------------
        #region Events

        /// <summary>
        /// サウンドセットが追加された時に発生します。
        /// </summary>
        public event SoundDocumentEventHandler SoundSetAdded = delegate { };
        /// <summary>
        /// サウンドセットが除去された時に発生します。
        /// </summary>
        public event SoundDocumentEventHandler SoundSetRemoved = delegate { };
        /// <summary>
        /// サウンドセットが開かれる時に発生します。
        /// </summary>
        public event ComponentEntryEventHandler SoundSetsOpening;

        #endregion


        //---------------------------------------------------------------------
        #region Properties

        /// <summary>サウンドプロジェクトドキュメントを取得します。</summary>
        public SoundProjectDocument ProjectDocument
        {
            // This is null while no project is open. The members below treat that null as the "no
            // project" state.
            get { return this.ComponentManager.ProjectDocument; }
        }
        /// <summary>サウンドセットドキュメントを取得します。</summary>
        public SoundSetDocument[] SoundSetDocuments
        {
            // Each of these collection getters copies the manager's current contents into an
            // array. Changing a returned array does not change what the manager holds.
            get { return this.ComponentManager.SoundSetDocuments.ToArray(); }
        }
        /// <summary>サウンドプロジェクトを取得します。</summary>
        public SoundProject Project
        {
            get
            {
                // Guarded so callers can read Project before Open or Create, or after Close, and
                // get null instead of an exception.
                if (this.ProjectDocument == null) return null;
                return this.ProjectDocument.Project;
            }
        }

        /// <summary>サウンドセットを取得します。</summary>
        public SoundSet[] SoundSets
        {
            get { return this.ComponentManager.SoundSets.ToArray(); }
        }
        /// <summary>サウンドセットアイテムを取得します。</summary>
        public SoundSetItem[] SoundSetItems
        {
            get { return this.ComponentManager.SoundSetItems.ToArray(); }
        }
        /// <summary>サウンドを取得します。</summary>
        /// <returns>サウンドの配列。</returns>
        public Sound[] Sounds
        {
            get { return this.ComponentManager.Sounds.ToArray(); }
        }
        /// <summary>ストリームサウンドを取得します。</summary>
        /// <returns>ストリームサウンドの配列。</returns>
        public StreamSound[] StreamSounds
        {
            get { return this.ComponentManager.StreamSounds.ToArray(); }
        }
        /// <summary>波形サウンドセットを取得します。</summary>
        /// <returns>波形サウンドセットの配列。</returns>
        public WaveSoundSet[] WaveSoundSets
        {
            get { return this.ComponentManager.WaveSoundSets.ToArray(); }
        }
        /// <summary>波形サウンドを取得します。</summary>
        /// <returns>波形サウンドの配列。</returns>
        public WaveSound[] WaveSounds
        {
            get { return this.ComponentManager.WaveSounds.ToArray(); }
        }
        /// <summary>シーケンスサウンドセットを取得します。</summary>
        /// <returns>シーケンスサウンドセットの配列。</returns>
        public SequenceSoundSet[] SequenceSoundSets
        {
            get { return this.ComponentManager.SequenceSoundSets.ToArray(); }
        }
        /// <summary>シーケンスサウンドを取得します。</summary>
        /// <returns>シーケンスサウンドの配列。</returns>
        public SequenceSound[] SequenceSounds
        {
            get { return this.ComponentManager.SequenceSounds.ToArray(); }
        }
        /// <summary>サウンドセットバンクを取得します。</summary>
        /// <returns>サウンドセットバンクの配列。</returns>
        public SoundSetBank[] SoundSetBanks
        {
            get { return this.ComponentManager.SoundSetBanks.ToArray(); }
        }
        /// <summary>ウェーブアーカイブデータを取得します。</summary>
        public WaveArchive[] WaveArchives
        {
            get { return this.ComponentManager.WaveArchives.ToArray(); }
        }
        /// <summary>プレイヤーデータを取得します。</summary>
        public Player[] Players
        {
            get { return this.ComponentManager.Players.ToArray(); }
        }
        /// <summary>グループデータを取得します。</summary>
        public Group[] Groups
        {
            get { return this.ComponentManager.Groups.ToArray(); }
        }
        /// <summary>
        /// プロジェクトのアウトプットパスを取得します。
        /// sound ファイルの書き出し先フォルダのパスです。
        /// </summary>
        public string ProjectOutputPath
        {
            get
            {
                // The output directory is resolved against the folder of the project file. For
                // example, C:\p\a.snd with OutputDirectoryPath "output" gives C:\p\output. If
                // OutputDirectoryPath is absolute, Path.Combine returns it unchanged. The result
                // is not passed through GetFullPath, so any ".." segments stay in the string.
                if (this.ProjectFilePath.Length == 0) return string.Empty;
                return Path.Combine(Path.GetDirectoryName(this.ProjectFilePath), this.Project.OutputDirectoryPath);
            }
        }
        /// <summary>
        /// 外部ファイルの書き出し先フォルダのパスを取得します。
        /// </summary>
        public string ProjectExternalFilesOutputPath
        {
            get
            {
                // Empty propagates, so "no project" yields empty here too.
                if (this.ProjectOutputPath.Length == 0) return string.Empty;
                // This path is relative to the output folder and is normalised. For example,
                // output C:\p\output with "..\ext" gives C:\p\ext.
                return Path.GetFullPath(Path.Combine(this.ProjectOutputPath, this.Project.ExternalFileOutputDirectoryPath));
            }
        }
        /// <summary>
        /// プロジェクトのアウトプットパスを取得します。
        /// 中間コードファイルの書き出し先フォルダのパスです。
        /// </summary>
        public string ProjectIntermediateOutputPath
        {
            get
            {
                if (this.ProjectFilePath.Length == 0) return string.Empty;
                // Built like ProjectOutputPath: the project file's folder combined with the
                // project's IntermediateOutputPath, without normalisation.
                return Path.Combine(Path.GetDirectoryName(this.ProjectFilePath), this.Project.IntermediateOutputPath);
            }
        }

        /// <summary>プロジェクトのファイルパスを取得します。</summary>
        public string ProjectFilePath
        {
            get
            {
                if (this.ProjectDocument == null) return string.Empty;
                // The resource key is made absolute. A relative key is resolved against the
                // process's current directory, so the paths derived from it depend on that
                // directory.
                return Path.GetFullPath(this.ProjectDocument.Resource.Key);
            }
        }

        #endregion


        //---------------------------------------------------------------------
        #region Methodss

        /// <summary>UpdateSoundProjectItemBinding() を送信するコマンドを発行します。</summary>
        public void SendUpdateSoundProjectItemBindingEvent()
        {
            this.ComponentManager.SendUpdateSoundProjectItemBindingEvent();
        }

        /// <summary>
        /// 指定されたコンポーネントを参照しているコンポーネントのリストを請求します。
        /// </summary>
        /// <param name="component">参照されているコンポーネント。</param>
        /// <returns>参照しているコンポーネントの配列。</returns>
        public Component[] QueryComponentBindings(Component component)
        {
            return this.ComponentManager.QueryComponentBindings(component);
        }

        #endregion


        //---------------------------------------------------------------------
        #region ComponentService セクション Properties

        /// <summary>
        /// コンポーネントマネージャを取得します。
        /// </summary>
        protected SoundProjectComponentManager ComponentManager
        {
            // The constructor hands a SoundProjectComponentManager to the base class, so this cast
            // is expected to succeed. Every manager call in this class goes through this getter.
            get { return base.ComponentManager as SoundProjectComponentManager; }
        }

        /// <summary>
        /// 中間出力の特性を取得または設定します。
        /// </summary>
        private SoundIntermediateOutputTraits IntermediateOutputTraits
        {
            get { return this.intermediateOutputTraits; }
            set { this.intermediateOutputTraits = value; }
        }

        #endregion


        //---------------------------------------------------------------------
        #region ComponentService セクション Methods

        /// <summary>
        /// サウンドプロジェクトファイルを新規に作成します。
        /// </summary>
        /// <param name="filePath">サウンドプロジェクトファイルのパス。</param>
        /// <exception cref="FileNotFoundException">
        /// サウンドプロジェクトファイルが見つからない場合にスローされます。
        /// </exception>
        /// <exception cref="ApplicationException">
        /// サウンドプロジェクトファイルの形式がサポートしていない場合にスローされます。
        /// </exception>
        public void Create(string filePath)
        {
            // Checked before the FileResource is built so that a null path fails with a clear
            // argument error.
            if (filePath == null) throw new ArgumentNullException("filePath");
            this.Create(new FileResource(filePath));
        }

        /// <summary>
        /// サウンドプロジェクトファイルを開きます。
        /// </summary>
        /// <param name="filePath">サウンドプロジェクトファイルのパス。</param>
        /// <exception cref="FileNotFoundException">
        /// サウンドプロジェクトファイルが見つからない場合にスローされます。
        /// </exception>        
        /// <exception cref="ApplicationException">
        /// サウンドプロジェクトファイルの形式がサポートしていない場合にスローされます。
        /// </exception>        
        public void Open(string filePath)
        {
            if (filePath == null) throw new ArgumentNullException("filePath");
            this.Open(new FileResource(filePath));
        }

        /// <summary>
        /// このプロジェクトに含まれるサウンドセットを再読み込みします。
        /// </summary>
        /// <param name="filePath">リロードするサウンドセットのファイルパス。</param>
        public void ReloadSoundSet(string filePath)
        {
            // Re-reads one sound set file from disk while keeping its in-memory name and its place
            // in the project bindings.
            DocumentReference documentRef = null;
            SoundSetDocument document;
            string backup;

            if (filePath == null) throw new ArgumentNullException("filePath");
            // The match is an exact string comparison against each document's Resource.Key, so
            // filePath must be spelled exactly as the stored key.
            if (!this.ContainsSoundSetDocument(filePath)) throw new ArgumentException("document not found in this project.");
            // If the file has been deleted, the reload is skipped silently and the loaded document
            // stays as it is.
            if (!File.Exists(filePath)) return;

            try
            {
                documentRef = this.DocumentService.OpenDocument(new FileResource(filePath));
                // A file that opens as some other document type is refused before anything in the
                // manager is touched.
                if (!(documentRef.Document is SoundSetDocument))
                    throw new ApplicationException(string.Format(MessageResource.Message_UnsupportedFileFormat, filePath));

                document = documentRef.Document as SoundSetDocument;
                // The name is captured before the reload because reading the file replaces the
                // SoundSet, and the project-side name would otherwise be lost.
                backup = document.SoundSet.Name;

                // The document is taken out of the manager during the reload and re-added
                // afterwards. If ReloadDocument throws, it stays removed while its binding in
                // Project.Bindings remains.
                this.ComponentManager.RemoveDocument(filePath); //一度除去する
                {
                    this.DocumentService.ReloadDocument(document);

                    // Restores the name captured above onto the freshly read SoundSet before it is
                    // registered again.
                    document.SoundSet.Name = backup;
                    this.ComponentManager.AddDocument(documentRef);
                }
            }
            finally
            {
                if (documentRef != null) documentRef.Dispose();
            }

            // Sent outside the try block, so it runs only when the reload succeeded.
            this.ComponentManager.SendUpdateSoundProjectItemBindingEvent();
        }

        /// <summary>
        /// サウンドセットを新しく作成します。
        /// </summary>
        /// <param name="filePath">SoundSet を透過的に作成するファイルのパス。</param>
        /// <exception cref="ArgumentNullException">filePath が null です。</exception>
        public void AddNewSoundSet(string filePath)
        {
            // Rejected before any document is created.
            if (filePath == null) throw new ArgumentNullException("filePath");

            DocumentReference documentRef = null;

            try
            {
                // The document type comes from the intermediate-output traits. Any type that does
                // not yield a SoundSetDocument is rejected below.
                documentRef = this.DocumentService.CreateDocument(this.IntermediateOutputTraits.SoundSetDocumentTypeName);

                if (documentRef == null || !(documentRef.Document is SoundSetDocument))
                    throw new ArgumentException("documentTypeName is invalid.");

                // The resource is assigned first so the document knows its target file. It then
                // gets a SoundSet pre-filled with empty packs.
                documentRef.Document.Resource = new FileResource(filePath);
                (documentRef.Document as SoundSetDocument).SoundSet = this.CreateSoundSet(filePath);

                // The new file is written before the sound set joins the project. If saving
                // throws, the project and its bindings stay unchanged.
                this.DocumentService.SaveDocument(documentRef.Document);

                // This appends the sound set at the end of the bindings and raises SoundSetAdded.
                this.AddSoundSet(documentRef);
            }
            finally
            {
                if (documentRef != null) documentRef.Dispose();
            }
        }

        /// <summary>
        /// 指定されたサウンドセットファイルをプロジェクトに含めます。
        /// </summary>
        /// <param name="filePath">プロジェクトに含めるサウンドセットファイルのパス。</param>
        /// <exception cref="ArgumentNullException">filePath が null です。</exception>
        /// <exception cref="ApplicationException">filePath のファイルに対応する形式を DocumentFactory が対応していません。</exception>
        public void AddSoundSet(string filePath)
        {
            if (filePath == null) throw new ArgumentNullException("filePath");
            DocumentReference documentRef = null;

            try
            {
                // Opens the file through DocumentService. Type checking happens inside
                // InsertSoundSet, which throws ArgumentException for a non-sound-set document.
                documentRef = this.DocumentService.OpenDocument(new FileResource(filePath));

                // A null reference means the file's format was not recognised.
                if (documentRef == null)
                    throw new FileNotSupportedException(filePath);

                this.AddSoundSet(documentRef);
                
                //ファイル名をサウンドセット名にします。
                SoundSet soundSet = ( (SoundSetDocument)documentRef.Document ).SoundSet;
                // The rename happens after InsertSoundSet has copied the old name into the new
                // binding and raised SoundSetAdded. For example, a file named Sfx with any
                // extension renames the set to "Sfx" at this point.
                soundSet.Name = Path.GetFileNameWithoutExtension( filePath );
            }
            finally
            {
                if (documentRef != null) documentRef.Dispose();
            }
        }

        /// <summary>
        /// サウンドセットドキュメントをプロジェクトに含めます。
        /// </summary>
        /// <param name="documentRef">
        /// プロジェクトに含めるサウンドセットドキュメント。
        /// </param>
        /// <exception cref="ArgumentException">
        /// documentRef.Document.Resource.Key が null か documentRef.Document が SoundSetDocument ではありません。
        /// </exception>
        public void AddSoundSet(DocumentReference documentRef)
        {
            // -1 is the append value understood by InsertSoundSet.
            this.InsertSoundSet(documentRef, -1);
        }

        /// <summary>サウンドセットドキュメントを挿入します。</summary>
        public void InsertSoundSet(DocumentReference documentRef, int insertIndex)
        {
            // All of the checks below run before any state changes, so a rejected argument leaves
            // the bindings and the manager untouched.
            if (documentRef == null) throw new ArgumentNullException("documentRef");
            if (documentRef.Document == null) throw new ArgumentNullException("documentRef.Document");
            if (insertIndex < -1)
                throw new ArgumentException("insertIndex must not be less than -1.");
            // Valid indexes run from 0 to Count inclusive. For example, with 3 bindings, index 3
            // inserts at the end and index 4 is rejected. Project must be non-null here, so a
            // project has to be open.
            if (this.Project.Bindings.Count < insertIndex)
                throw new ArgumentException("insertIndex must be less than SoundSet Count.");

            SoundSetDocument soundSetDocument = documentRef.Document as SoundSetDocument;
            if (soundSetDocument == null)
                throw new ArgumentException("documentRef.Document.SoundSet must be SoundSetDocument.");
            if (soundSetDocument.SoundSet == null)
                throw new ArgumentException("documentRef.Document.SoundSet must not be null.");
            if (soundSetDocument.Resource == null)
                throw new ArgumentException("documentRef.Document.Resource must not be null.");
            // An empty key is refused because the key becomes the binding's target path.
            if (soundSetDocument.Resource.Key.Length == 0)
                throw new ArgumentException("documentRef.Document.Resource.Key.Length must not be 0.");
            // The binding records the document's file path and the owning project, and it takes
            // the set's current name.
            ComponentEntry binding = new ComponentEntry(soundSetDocument.Resource.Key, this.Project);
            binding.Name = soundSetDocument.SoundSet.Name;
            if (insertIndex == -1)
                this.Project.Bindings.Add(binding);
            else
                this.Project.Bindings.Insert(insertIndex, binding);

            // The binding is added before the document is registered with the manager. Subscribers
            // to SoundSetAdded therefore see both already in place.
            this.ComponentManager.AddDocument(documentRef);
            this.OnSoundSetAdded(new SoundDocumentEventArgs(soundSetDocument));
        }

        /// <summary>指定されたサウンドセットファイルをプロジェクトから除去します。</summary>
        /// <param name="filePath">プロジェクトから除去するサウンドセットファイルのパス。</param>
        /// <exception cref="ArgumentNullException">filePath が null です。</exception>
        public void RemoveSoundSet(string filePath)
        {
            // Rejected before the manager is queried.
            if (filePath == null) throw new ArgumentNullException("filePath");
            // An unknown path does nothing and raises no event. The lookup is an exact match on
            // the manager's key.
            if (this.ComponentManager.Documents.ContainsKey(filePath))
            {
                List<int> indices = new List<int>();
                int index = 0;
                // Collects the index of every binding whose TargetFilePath equals filePath, so
                // duplicate entries for the same file are all removed.
                foreach (ComponentEntry binding in this.Project.Bindings)
                {
                    if (binding.TargetFilePath == filePath) indices.Add(index);
                    ++index;
                }
                // The document is captured before removal so that the SoundSetRemoved event can
                // still carry it.
                SoundDocument document = this.ComponentManager.Documents[filePath];
                this.ComponentManager.RemoveDocument(filePath);

                // Removal runs from the highest index down. With indices [1, 4], removing 1 first
                // would shift the entry at 4 to 3, and the later RemoveAt would delete the wrong
                // binding.
                index = indices.Count - 1;
                while (0 <= index)
                {
                    this.Project.Bindings.RemoveAt(indices[index]);
                    --index;
                }
                this.OnSoundSetRemoved(new SoundDocumentEventArgs(document));
            }
        }

        /// <summary>
        /// サウンドプロジェクトファイルを新規に作成する。
        /// </summary>
        /// <param name="resource">リソース。</param>
        /// <exception cref="ArgumentException">
        /// resource が FileResource ではない場合、
        /// または resource.Key が null の場合にスローされます。
        /// </exception>
        /// <exception cref="ApplicationException">
        /// サウンドプロジェクトファイルの形式がサポートしていない場合にスローされます。
        /// </exception>
        protected override void CreateInternal(IStreamResource resource)
        {
            DocumentReference documentRef = null;

            // Only file-backed resources are accepted, and only when no project is currently open.
            if (!(resource is FileResource)) throw new ArgumentException("resource must be FileResource.");
            if (resource.Key == null) throw new ArgumentException("resource.Key must not be null.");
            if (this.ProjectDocument != null) throw new Exception("souind project is already opened.");

            try
            {
                // The project document type comes from the traits. A type that does not yield a
                // SoundProjectDocument is rejected.
                documentRef = this.DocumentService.CreateDocument(this.IntermediateOutputTraits.SoundProjectDocumentTypeName);
                if (documentRef == null || !(documentRef.Document is SoundProjectDocument)) throw new ArgumentException("documentTypeName is invalid.");

                documentRef.Document.Resource = resource;
                (documentRef.Document as SoundProjectDocument).Project = new SoundProject();
                (documentRef.Document as SoundProjectDocument).Project.Name = Path.GetFileNameWithoutExtension(resource.Key);
                // The file is saved before the document is registered with the manager. A failed
                // save therefore leaves the service with no project.
                this.DocumentService.SaveDocument(documentRef.Document);

                this.ComponentManager.AddDocument(documentRef);
                // Clears the dirty flags so the freshly created project starts in a saved state.
                this.ComponentManager.SendResetComponentDirtyEvent();
            }
            finally
            {
                if (documentRef != null) documentRef.Dispose();
            }
        }

        /// <summary>
        /// サウンドプロジェクトファイルを開きます。
        /// </summary>
        /// <param name="resource">リソース。</param>
        /// <exception cref="ArgumentException">
        /// resource が FileResource ではない場合、
        /// または resource.Key が null の場合にスローされます。
        /// </exception>
        /// <exception cref="ApplicationException">
        /// サウンドプロジェクトファイルの形式がサポートしていない場合にスローされます。
        /// </exception>
        protected override bool OpenInternal(IStreamResource resource)
        {
            DocumentReference documentRef = null;

            if (!(resource is FileResource)) throw new ArgumentException("resource must be FileResource.");
            if (resource.Key == null) throw new ArgumentException("resource.Key must not be null.");
            if (this.ProjectDocument != null) throw new Exception("souind project is already opened.");

            try
            {
                // A new FileResource is built from the key rather than reusing the resource that
                // was passed in.
                documentRef = this.DocumentService.OpenDocument(new FileResource(resource.Key));

                // Both a format that was not recognised and a non-project document are reported as
                // FileNotSupportedException. In that case nothing has been registered yet.
                if (documentRef == null)                            throw new FileNotSupportedException(resource.Key);
                if (!(documentRef.Document is SoundProjectDocument)) throw new FileNotSupportedException(resource.Key);
                // The project document is registered first, because LoadSoundSets and the events
                // that follow work against it.
                this.ComponentManager.AddDocument(documentRef);

                try
                {
                    //SoundSetの読み込み
                    this.LoadSoundSets(documentRef.Document as SoundProjectDocument);
                    this.ComponentManager.SendUpdateSoundProjectItemBindingEvent();
                    this.ComponentManager.SendResetComponentDirtyEvent();
                }
                catch(Exception)
                {
                    // Any failure while loading sound sets removes every registered document,
                    // including the project document. The service returns to the no-project state,
                    // and the exception is rethrown with its original stack.
                    this.ComponentManager.ClearDocuments();
                    throw;
                }
                // Every path through this method either throws or returns true.
                return true;
            }
            finally
            {
                if (documentRef != null) documentRef.Dispose();
            }
        }

        /// <summary>サウンドプロジェクトファイルを保存します。</summary>
        protected override void SaveInternal()
        {
            SoundDocument document;
            SoundDocument[] documents;
            int index;

            // The null check guarantees that a project is open before anything is written.
            if (this.ProjectDocument == null) throw new Exception("souind project is not opened.");
            // Saves every registered document that is dirty, whether it is the project document or
            // a sound set. Clean documents are skipped.
            documents = this.Documents.Values;
            for (index = 0; index < documents.Length; ++index)
            {
                document = documents[index];
                if (!document.IsDirty) continue;
                this.DocumentService.SaveDocument(document);
            }
            // Reached only if every save succeeded. If a save throws, documents already written
            // stay saved, later ones are not written, and the dirty flags stay set.
            this.ComponentManager.SendResetComponentDirtyEvent();
        }

        /// <summary>サウンドプロジェクトファイルを閉じます。</summary>
        protected override void CloseInternal()
        {
            // Drops the project document along with all sound set documents, so Project and
            // ProjectDocument return null afterwards.
            this.ComponentManager.ClearDocuments();
        }

        #endregion


        //---------------------------------------------------------------------
        #region Protected Methods

        /// <summary>
        /// 指定されたファイルパスのサウンドセットドキュメントがプロジェクトに含まれているか確認します。
        /// </summary>
        protected bool ContainsSoundSetDocument(string filePath)
        {
            if (filePath == null) throw new ArgumentNullException("filePath");
            // Performs a linear scan over a fresh array of the sound set documents and compares
            // each Resource.Key with filePath using exact string equality.
            return this.SoundSetDocuments.Cast<SoundDocument>().Where(document => document.Resource.Key == filePath).FirstOrDefault() != null;
        }

        /// <summary>サウンドセットドキュメントが追加された時に発生します。</summary>
        protected virtual void OnSoundSetAdded(SoundDocumentEventArgs e)
        {
            // No null check is needed, because the empty delegate assigned at the event
            // declaration keeps the event non-null.
            this.SoundSetAdded(this, e);
        }

        /// <summary>サウンドセットドキュメントが除去された時に発生します。</summary>
        protected virtual void OnSoundSetRemoved(SoundDocumentEventArgs e)
        {
            this.SoundSetRemoved(this, e);
        }

        /// <summary>サウンドセットが開かれる時に発生します。</summary>
        protected virtual void OnSoundSetsOpening(ComponentEntryEventArgs e)
        {
            // SoundSetsOpening has no default handler, unlike the other two events, so it is
            // checked for null before being raised.
            if (this.SoundSetsOpening != null) this.SoundSetsOpening(this, e);
        }

        #endregion


        //---------------------------------------------------------------------
        #region Private Methods

        private void LoadSoundSets(SoundProjectDocument document)
        {
            ComponentEntry[] soundSetEntries;
            ComponentEntry soundSetEntry;
            int soundSetEntriesIndex;
            if (document == null) throw new ArgumentNullException("document");

            // Reads the sound set entries listed in the project document.
            soundSetEntries = document.FindSoundSetEntries();
            // Raised once with the full list before any sound set file is opened.
            this.OnSoundSetsOpening(new ComponentEntryEventArgs(soundSetEntries));

            // Entries load in list order. The first failure stops the loop and propagates to
            // OpenInternal, which clears all documents.
            for (soundSetEntriesIndex = 0; soundSetEntriesIndex < soundSetEntries.Length; ++soundSetEntriesIndex)
            {
                soundSetEntry = soundSetEntries[soundSetEntriesIndex];
                this.LoadSoundSet(soundSetEntry.TargetFilePath);
            }
        }

        /// <summary>
        /// Registers an already-listed sound set with the manager. Unlike AddSoundSet, it adds no
        /// binding, does not rename the set and raises no SoundSetAdded event.
        /// </summary>
        private void LoadSoundSet(string filePath)
        {
            if (filePath == null) throw new ArgumentNullException("filePath");

            DocumentReference documentRef = null;
            try
            {
                documentRef = this.DocumentService.OpenDocument(new FileResource(filePath));

                // A format that was not recognised and a document that is not a sound set both
                // fail with FileNotSupportedException. This aborts the whole project open.
                if (documentRef == null || !(documentRef.Document is SoundSetDocument))
                    throw new FileNotSupportedException(filePath);

                this.ComponentManager.AddDocument(documentRef);
            }
            finally
            {
                if (documentRef != null) documentRef.Dispose();
            }
        }

        /// <summary>
        /// Builds a new, empty SoundSet named after the file. It holds one empty pack of each kind:
        /// stream sounds, wave sound sets, sequence sounds, sequence sound sets, banks, wave
        /// archives, groups and players.
        /// </summary>
        private SoundSet CreateSoundSet(string filePath)
        {
            if (filePath == null) throw new ArgumentNullException("filePath");

            SoundSet soundSet = new SoundSet();
            soundSet.Name = Path.GetFileNameWithoutExtension(filePath);
            soundSet.Children.Add(new StreamSoundPack());
            soundSet.Children.Add(new WaveSoundSetPack());
            soundSet.Children.Add(new SequenceSoundPack());
            soundSet.Children.Add(new SequenceSoundSetPack());
            soundSet.Children.Add(new SoundSetBankPack());
            soundSet.Children.Add(new WaveArchivePack());
            soundSet.Children.Add(new GroupPack());
            soundSet.Children.Add(new PlayerPack());
            return soundSet;
        }

        #endregion
    }
}
