/*
 * Removes a sound set document from the project through SoundProjectService and can put it back at
 * its former position. The constructor keeps its own clone of the document reference, which
 * Dispose closes once. Before removing, ExecuteInternal finds the index of the project binding
 * whose TargetFilePath matches the document's resource key. RollbackInternal reinserts the
 * reference at that index.
 */
using System;
using System.Linq;

using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// SoundProjectからDocumentを削除するオペレーションクラスです
    /// </summary>
    public class RemoveSoundSetOperation : OperationImpl , IDisposable
    {
        bool disposed = false;
        SoundProjectService projectService;
        DocumentReference documentRef;
        int targetIndex;
        
        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <remarks>
        /// projectのdocumentRefを削除するOperationを構築します。
        /// </remarks>
        /// <param name="projectService">documentを削除する対象のSoundProjectService</param>
        /// <param name="documentRef">削除を行うDocumentへのリファレンス</param>
        public RemoveSoundSetOperation(SoundProjectService projectService , DocumentReference documentRef)
        {
            if (projectService == null)
                throw new ArgumentNullException("projectService");

            if (documentRef == null)
                throw new ArgumentNullException("documentRef");

            this.projectService = projectService;
            this.documentRef = documentRef.Clone();
        }

        void IDisposable.Dispose()
        {
            if (this.disposed)
                return;

            if (this.documentRef != null)
            {
                this.documentRef.Close();
                this.documentRef = null;
            }

            this.disposed = true;
        }

        /// <summary>
        /// OperationImplの実行処理を行います
        /// </summary>
        protected override bool ExecuteInternal()
        {
            // Without a loaded document there is no resource key to match, so the operation
            // reports failure.
            if (this.documentRef.Document == null)
                return false;

            // If no binding matches, the counter ends equal to Bindings.Count.
            var targetIndex = 0;
            foreach (var b in this.projectService.Project.Bindings)
            {
                if (b.TargetFilePath == this.documentRef.Document.Resource.Key)
                    break;

                targetIndex++;
            }

            this.projectService.RemoveSoundSet(this.documentRef.Document.Resource.Key);
            this.targetIndex = targetIndex;
          
            return true;
        }

        /// <summary>
        /// オペレーションのロールバック処理を行います
        /// </summary>
        protected override bool RollbackInternal()
        {
            // An index outside 0 to Bindings.Count falls back to appending; otherwise the
            // reference is inserted at the recorded position.
            if(this.targetIndex < 0 || this.projectService.Project.Bindings.Count < this.targetIndex)
                this.projectService.AddSoundSet(this.documentRef);
            else
                this.projectService.InsertSoundSet(this.documentRef, this.targetIndex);

            this.targetIndex = 0;

            return true;
        }
    }
}
