/*
 * Keeps an editable document's stream resource together with its operation history, and works out
 * whether the document is dirty. The document counts as dirty if the history reports it or a
 * subclass-supplied factor does. Changes are announced through ResourceChanged and DirtyChanged.
 * History dirty changes are relayed through a handler wired up in the constructor.
 * DocumentReference ties a document to the DocumentManager that issued the reference, and closing
 * the reference unregisters it from that manager.
 */
using System;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.SoundFoundation.Operations;

namespace BraraTia.SoundFoundation.Documents
{
    /// <summary>
    /// Subclasses supply TypeName and Clone. They may add their own dirty source by overriding
    /// IsDirtyOtherFactor, and may react after a reset by overriding OnResetDirty.
    /// </summary>
    public abstract class Document : ICloneable, IDisposable
    {
        public abstract string TypeName { get; }

        public abstract object Clone();

        #region Events

        public event EventHandler ResourceChanged;

        public event EventHandler DirtyChanged;

        #endregion

        #region Properties

        public IStreamResource Resource
        {
            get { return resource; }
            set
            {
                // Assigning the same reference again raises no ResourceChanged, because == on an
                // interface type compares references.
                if (this.resource == value)
                    return;

                this.resource = value;
                OnResoucreChanged(EventArgs.Empty);
            }
        }

        private IStreamResource resource;

        public bool IsDirty
        {
            get
            {
                // Either source is enough: a clean history with IsDirtyOtherFactor returning true
                // still yields true.
                if (this.operationHistory.IsDirty)
                    return true;

                return this.IsDirtyOtherFactor;
            }
        }

        public OperationHistory OperationHistory { get { return this.operationHistory; } }
        private OperationHistory operationHistory = new OperationHistory();

        protected virtual bool IsDirtyOtherFactor { get { return false; } }
        #endregion

        #region Methods

        public void ResetDirty()
        {
            // The state is captured first so that DirtyChanged fires only on a real transition; if
            // the subclass factor keeps the document dirty, no event is raised here.
            bool oldIsDirty = this.IsDirty;

            this.operationHistory.ResetSavedTransaction();

            if (oldIsDirty != this.IsDirty) {
                OnDirtyChanged(EventArgs.Empty);
            }

            // The hook runs whether or not the dirty state changed.
            OnResetDirty();
        }

        public void Close()
        {
            ((IDisposable)this).Dispose();
        }

        void IDisposable.Dispose()
        {
            // The field is written directly instead of through Resource, so closing raises no
            // ResourceChanged.
            this.resource = null;
            this.operationHistory.Clear();
            GC.SuppressFinalize(this);
        }

        protected void OnDirtyChanged(EventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            if (this.DirtyChanged != null) {
                this.DirtyChanged(this, e);
            }
        }

        protected virtual void OnResetDirty()
        {
        }
        #endregion

        #region Private
        private void OnResoucreChanged(EventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("e");

            if (this.ResourceChanged != null) {
                this.ResourceChanged(this, new EventArgs());
            }
        }

        void operationHistory_DirtyChanged(object sender, EventArgs e)
        {
            // While the subclass factor is dirty, IsDirty stays true whatever the history does, so
            // history transitions are not passed on.
            if (IsDirtyOtherFactor)
                return;

            OnDirtyChanged(EventArgs.Empty);
        }

        #endregion

        public Document()
        {
            // Without this subscription, history changes would never reach listeners of this
            // document's DirtyChanged.
            this.operationHistory.DirtyChanged += new EventHandler(this.operationHistory_DirtyChanged);
        }
    }

    /// <summary>
    /// ドキュメントの参照。
    /// </summary>
    public class DocumentReference : IDisposable, ICloneable
    {
        #region フィールド

        /// <summary>
        /// Set after the first Dispose(bool) so that later Dispose or finalizer calls do nothing.
        /// </summary>
        bool disposed;

        DocumentManager documentManager;

        #endregion

        #region プロパティ

        /// <summary>
        /// ドキュメントを参照しているドキュメントを取得します。
        /// </summary>
        public Document Document
        {
            get { return this.fDocument; }
            set {
                this.fDocument = value;
            }
        } 
        private Document fDocument;

        #endregion
        #region イベント
        #endregion
        #region メソッド

        #region IDisposable メンバ

        /// <summary>
        /// オブジェクトで使用されているすべてのリソースを解放します。
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Public

        /// <summary>
        /// 参照を閉じます。
        /// </summary>
        public void Close()
        {
            // A null manager marks the reference as already closed, so repeated Close calls return
            // here; otherwise the reference unregisters itself and drops both the manager and the
            // document.
            if (this.documentManager == null)
                return;

            this.documentManager.Remove(this);
            this.documentManager = null;
            this.Document = null;
        }

        /// <summary>
        /// このインスタンスと同じ 値を持つ、参照のコピーを作成します。
        /// </summary>
        public DocumentReference Clone()
        {
            // The copy is a second reference registered by the same manager for the same document,
            // not a field-by-field copy.
            DocumentReference newReference = this.documentManager.Add(this.Document);
            return newReference;
        }
        #endregion

        #region ICloneable メンバ

        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion

        #region Protected
        #endregion

        #region Private

        //! デストラクタ
        ~DocumentReference()
        {
            // Close also runs from the finalizer, so a reference that is never disposed is still
            // removed from its manager when collected.
            Dispose(false);
        }

        //! 廃棄処理
        private void Dispose(bool disposing)
        {
            if (this.disposed)
                return;

            Close();
            this.disposed = true;
        }
        #endregion

        #endregion
        #region 静的メンバ
        #endregion
        #region コンストラクタ/デストラクタ

        public DocumentReference(DocumentManager documentManager)
        {
            this.documentManager = documentManager;
        }

        #endregion
    }
}
