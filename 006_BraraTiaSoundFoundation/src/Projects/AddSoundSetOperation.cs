/*
 * Adds a sound set to a SoundProjectService when executed, and removes it again by the document's
 * resource key when rolled back. The constructor stores a clone of the given document reference.
 * The explicit Dispose closes that clone at most once and then drops it.
 */
using System;
using BraraTia.SoundFoundation.Core;
using System.Windows;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Operations;


namespace BraraTia.SoundFoundation.Projects
{
    //サウンドセットを追加する操作クラス。
    public class AddSoundSetOperation : OperationImpl, IDisposable
    {
        #region フィールド
        //isDisposable
        bool _isDisposable;
        //SoundProject サービス。
        SoundProjectService _projectService;
        //ドキュメント参照。
        DocumentReference _documentRef;
        #endregion

        #region コンストラクタ
        //コンストラクタ。
        public AddSoundSetOperation(SoundProjectService projectService, DocumentReference documentRef)
        {
            if (projectService == null)
            {
                throw new ArgumentNullException("projectService");
            }
            if (documentRef == null)
            {
                throw new ArgumentNullException("documentRef");
            }

            _projectService = projectService;
            // A clone is stored rather than the caller's reference, and it is this clone that
            // Dispose closes.
            _documentRef = documentRef.Clone();
        }
        #endregion

        #region メソッド

        //Dispose。
        void IDisposable.Dispose()
        {
            // Repeat calls return here, so the reference is closed only on the first call.
            if (_isDisposable)
            {
                return;
            }
            _isDisposable = true;

            if (_documentRef != null)
            {
                _documentRef.Close();
                _documentRef = null;
            }
        }

        //実行。
        protected override bool ExecuteInternal()
        {
            //サービスに追加。
            _projectService.AddSoundSet(_documentRef);
            return true;
        }

        //元に戻す。
        protected override bool RollbackInternal()
        {
            //ドキュメントがなかったら終了。
            if (_documentRef.Document == null)
            {
                // Without a loaded document there is no key to remove, so rollback fails and the
                // operation stays executed.
                return false;
            }

            // Removal goes by the document's resource key, not by the reference object that was
            // added.
            _projectService.RemoveSoundSet(_documentRef.Document.Resource.Key);
            return true;
        }
        #endregion
    }
}
