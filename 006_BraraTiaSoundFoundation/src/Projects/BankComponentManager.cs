/*
 * Specializes ComponentManager to track at most one bank document among the document references
 * added to it. It treats a Bank as the root of a component tree and gives flattened views of the
 * bank's instruments and velocity regions. Adding a reference to a BankDocument stores it and
 * raises BankDocumentChanged once the base handling has finished. Removing that same reference
 * clears it and raises the event again. Adding a second bank document throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// バンクのコンポーネントマネージャクラス。
    /// </summary>
    public class BankComponentManager : ComponentManager
    {
        #region フィールド
        private DocumentReference bankDocumentRef;
        #endregion

        #region プロパティ

        /// <summary>
        /// コンポーネント管理しているバンクドキュメントを取得します。
        /// </summary>
        /// <value>
        /// 管理しているバンクドキュメント。管理していない場合は null を返す。
        /// </value>
        public BankDocument BankDocument
        {
            get
            {
                if (this.bankDocumentRef == null) {
                    return null;
                }

                // The reference's Document is settable, so the as cast yields null rather than
                // throwing if it no longer holds a BankDocument.
                return this.bankDocumentRef.Document as BankDocument;
            }
        }

        /// <summary>
        /// 管理しているバンクを取得します。
        /// </summary>
        /// <value>
        /// 管理しているバンク。管理していない場合は null を返す。
        /// </value>
        public Bank Bank
        {
            get
            {
                if (this.BankDocument == null) {
                    return null;
                }

                return this.BankDocument.Bank;
            }
        }

        /// <summary>
        /// インストゥルメント コレクションを取得します。
        /// </summary>
        /// <value>
        /// インストゥルメント コレクション。
        /// </value>
        public IEnumerable<Instrument> Instruments
        {
            get
            {
                // Bank is read as soon as the property is accessed, so a bank must be loaded.
                // Enumeration is deferred, and Cast throws during iteration if a child is not an
                // Instrument.
                return from instrument in Bank.Children.Cast<Instrument>() 
                        select instrument;
            }
        }

        /// <summary>
        /// ベロシティ レンジ コレクションを取得します。
        /// </summary>
        /// <value>
        /// ベロシティ レンジ コレクション。
        /// </value>
        public IEnumerable<VelocityRegion> VelocityRegions {
            get {
                // Flattens bank to instruments to key regions to velocity regions, in tree order.
                // For example, two instruments, each with one key region holding three velocity
                // regions, yield six items.
                return from instrument in Bank.Children.Cast<Instrument>()
                       from keyRegion in instrument.Children.Cast<KeyRegion>()
                       from velocityRegion in keyRegion.Children.Cast<VelocityRegion>()
                       select velocityRegion;
            }
        }
        #endregion
        #region イベント

        /// <summary>
        /// バンクドキュメントが変更した場合に発生するイベント。
        /// </summary>
        public event EventHandler BankDocumentChanged;

        #endregion
        #region メソッド

        #region ComponentManager

        protected override bool IsComponentTreeRoot(Component component)
        {
            // Only a Bank is a tree root for this manager.
            return component is Bank;
        }

        protected override void OnAddDocumentReference(DocumentReferenceEventArgs e)
        {
            base.OnAddDocumentReference(e);

            if (e.DocumentReference == null)
                return;

            // References to other document types get only the base handling.
            if (!(e.DocumentReference.Document is BankDocument))
                return;

            // The first bank reference stays tracked and the new one is not stored.
            if (this.bankDocumentRef != null)
                throw new System.Exception("bank document is already existing.");

            this.bankDocumentRef = e.DocumentReference;

            // A bank document without a bank is still tracked, but no change event is raised for
            // it.
            if (this.Bank == null)
                return;

            // バンクドキュメント変更イベントは必ずコンポーネントの登録を行った後に発生させる。
            OnBankDocumentChanged(new EventArgs());
        }

        protected override void OnRemoveDocumentReference(DocumentReferenceEventArgs e)
        {
            base.OnRemoveDocumentReference(e);

            if (e.DocumentReference == null)
                return;

            // Removing any other reference leaves the tracked bank untouched.
            if (e.DocumentReference != this.bankDocumentRef)
                return;

            this.bankDocumentRef = null;
            OnBankDocumentChanged(new EventArgs());
        }

        #endregion

        #region OnXXX

        protected virtual void OnBankDocumentChanged(EventArgs e)
        {
            if (this.BankDocumentChanged != null) {
                this.BankDocumentChanged(this, e);
            }
        }
        #endregion

        #endregion
    }
}
