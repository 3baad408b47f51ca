/*
 * Drives the create, open, save and close lifecycle of documents held by a ComponentManager, with
 * the actual work left to the abstract *Internal methods of subclasses. An opened flag gates Save
 * and Close and is set by Create and Open. If an Opened handler throws, the service closes and the
 * exception is rethrown. Close ignores exceptions from Closing and Closed handlers. Component add
 * and remove events from the manager are re-raised with this service as sender, through handlers
 * attached in the constructor. A finalizer runs Close for services that were never disposed.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Documents;
using Csp = BraraTia.SoundFoundation.Core.Collections;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// ドキュメントのサービスクラス。ドキュメントのオープン／クローズ／作成機能を提供します。
    /// </summary>
    public abstract class ComponentService : IDisposable
    {
        #region フィールド
        /// <summary>
        /// Set by Create and Open and cleared by Close. While it is false, Save and Close return
        /// without doing anything.
        /// </summary>
        private bool opened;

        private readonly DocumentService documentService;
        private readonly ComponentManager componentManager;
        #endregion

        #region プロパティ

        /// <summary>
        /// ドキュメントがオープンしているかどうかを取得します。
        /// </summary>
        /// <value>
        ///   <c>true</c> の場合はドキュメントがオープンしている; それ以外の場合は、<c>false</c>。
        /// </value>
        public bool IsOpened { get { return this.opened; } }

        /// <summary>
        /// 管理しているドキュメントのコレクションを取得します。
        /// </summary>
        /// <value>
        /// 管理しているドキュメントのコレクション。
        /// </value>
        public Csp.IReadOnlyDictionary<string, SoundDocument> Documents { get { return this.componentManager.Documents; } }

        /// <summary>
        /// 管理しているコンボーネント辞書を取得します。
        /// </summary>
        /// <value>
        /// 管理しているコンボーネントの辞書。
        /// </value>
        public ComponentDictionary ComponentDictionary { get { return this.componentManager.ComponentDictionary; } }

        /// <summary>
        /// ドキュメントサービスを取得します。
        /// </summary>
        protected DocumentService DocumentService { get { return this.documentService; } }

        /// <summary>
        /// コンポーネントマネージャを取得します。
        /// </summary>
        protected ComponentManager ComponentManager { get { return this.componentManager; } }

        #endregion
        #region イベント

        /// <summary>
        /// ドキュメントがオープンした時に発生するイベント。
        /// </summary>
        public event EventHandler Opened;

        /// <summary>
        /// ドキュメントが保存した時に発生するイベント。
        /// </summary>
        public event EventHandler Saved;

        /// <summary>
        /// ドキュメントが破棄される時に発生するイベント。
        /// </summary>
        public event EventHandler Closing;

        /// <summary>
        /// ドキュメントが破棄された時に発生するイベント。
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// コンポーネントが追加された時に発生するイベント。
        /// </summary>
        public event ComponentEventHandler ComponentsAdded;

        /// <summary>
        /// コンポーネントが削除された時に発生するイベント。
        /// </summary>
        public event ComponentEventHandler ComponentsRemoved;

        #endregion
        #region メソッド

        #region 抽象メソッド

        /// <summary>
        /// OpenInternal returns false to abandon an open; the service then stays unopened and
        /// raises no event.
        /// </summary>
        protected abstract void CreateInternal(IStreamResource resource);

        protected abstract bool OpenInternal(IStreamResource resource);

        protected abstract void SaveInternal();

        protected abstract void CloseInternal();
        #endregion
        #region Public

        public void Create(IStreamResource resource)
        {
            if (resource == null)
                throw new ArgumentNullException("resource");

            // Unlike Open, Create calls CreateInternal even when the service is already opened.
            CreateInternal(resource);

            this.opened = true;

            try {
                OnOpened(EventArgs.Empty);
            }
            catch {
                // Rolls back to a closed state so that a failed Opened handler does not leave the
                // service half open, then rethrows the original exception.
                Close();
                throw;
            }
        }

        /// <summary>
        /// ドキュメントをオープンします。
        /// </summary>
        /// <param name="resource">ドキュメントのリソース。</param>
        public void Open(IStreamResource resource)
        {
            if (resource == null)
                throw new ArgumentNullException("resource");

            // When the service is already opened, OpenInternal is skipped and the given resource
            // goes unused, but Opened is still raised again.
            if (!this.opened) {
                if (!OpenInternal(resource)) {
                    return;
                }
            }

            this.opened = true;

            try {
                OnOpened(EventArgs.Empty);
            }
            catch {
                // Same rollback as Create: close, then rethrow.
                Close();
                throw;
            }
        }

        /// <summary>
        /// ドキュメントを保存します。
        /// </summary>
        public void Save()
        {
            // Saving while not opened raises no Saved event.
            if (!this.opened)
                return;

            SaveInternal();

            // 更新タイプのコンポーネントは保存時には、必ず自分を更新する。
            var documents = this.Documents.Values;
            // Components are updated after SaveInternal and before Saved, so Saved handlers see
            // the updated components.
            for (int i = 0; i < documents.Length; i++) {
                SoundDocument document = documents[i];
                document.UpdateComponentsDirty();
            }

            OnSaved(EventArgs.Empty);
        }

        /// <summary>
        /// ドキュメントを破棄します。
        /// </summary>
        public void Close()
        {
            if (!this.opened)
                return;

            // Closing handler exceptions are swallowed so that CloseInternal always runs once
            // closing has begun.
            try {
                OnClosing(EventArgs.Empty);
            }
            catch {
            }
            // If CloseInternal throws, opened stays true and Closed is not raised, so a later
            // Close starts over.
            CloseInternal();            
            this.opened = false;

            // Closed handler exceptions are ignored, so Close does not fail once the internal
            // close has succeeded.
            try {
                OnClosed(EventArgs.Empty);
            }
            catch {
            }
        }

        #region IDispose メンバ

        void IDisposable.Dispose()
        {
            // Any call after the first successful close returns early at the opened check.
            Close();
        }
        #endregion

        #endregion

        #region Protected

        protected bool ContainsDocument(string filePath)
        {
            if (filePath == null)
                throw new ArgumentNullException("filePath");

            // Compares each document's Resource.Key to filePath with ordinal, case-sensitive
            // string equality, and returns true at the first match.
            return this.componentManager.Documents.Cast<SoundDocument>().Where((document) => document.Resource.Key == filePath).FirstOrDefault() != null;
        }

        #endregion

        #region OnXXX

        protected virtual void OnOpened(EventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            if (this.Opened != null) {
                this.Opened(this, e);
            }
        }

        protected virtual void OnSaved(EventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            if (this.Saved != null) {
                this.Saved(this, e);
            }
        }

        protected virtual void OnClosing(EventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            if (this.Closing != null) {
                this.Closing(this, e);
            }
        }

        protected virtual void OnClosed(EventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            if (this.Closed != null) {
                this.Closed(this, e);
            }
        }
        #endregion

        #endregion
        #region private
        private void componentManager_ComponentsAdded(object sender, ComponentEventArgs e)
        {
            // Re-raises manager events so that listeners only need to subscribe to the service.
            OnComponentsAdded(e);
        }

        private void componentManager_ComponentsRemoved(object sender, ComponentEventArgs e)
        {
            OnComponentsRemoved(e);
        }

        protected virtual void OnComponentsAdded(ComponentEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            if (this.ComponentsAdded != null)
                this.ComponentsAdded(this, e);

        }

        protected virtual void OnComponentsRemoved(ComponentEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            if (this.ComponentsRemoved != null)
                this.ComponentsRemoved(this, e);
        }
        #endregion

        #region コンストラクタ

        protected ComponentService(DocumentService documentService, ComponentManager componentManager)
        {
            if (documentService == null)
                throw new ArgumentNullException("documentService");

            if (componentManager == null)
                throw new ArgumentNullException("componentManager");

            this.documentService = documentService;
            this.componentManager = componentManager;

            // Subscribing here relays component events from construction onward, even before
            // Create or Open.
            componentManager.ComponentsAdded += componentManager_ComponentsAdded;
            componentManager.ComponentsRemoved += componentManager_ComponentsRemoved;
        }

        ~ComponentService()
        {
            // Runs the full close sequence, including CloseInternal and the events, if the service
            // is still open when collected; otherwise it returns at once.
            Close();
        }
        #endregion
    }
}
