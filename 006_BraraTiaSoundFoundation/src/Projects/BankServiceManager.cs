/*
 * Keeps one BankService per bank file and hands out reference-counted BankServiceReference objects
 * to it. OpenItem finds or opens the service, registers a new reference in that service's
 * BankServiceItem and raises Added. When the last reference of a service is closed, the item
 * closes the service, and the manager's Closing handler drops it from both tables and raises
 * Removed. CloseItem and Clear close the service directly, and the item then closes any references
 * still outstanding when the service's Closed event fires.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using BraraTia.SoundFoundation.Core.Resources;
    using BraraTia.SoundFoundation.Documents;
    using BraraTia.ToolDevelopmentKit;

    public class BankServiceManager
    {
        #region Methods

        /// <summary>
        /// <see cref="BankServiceManager"/> オブジェクトを初期化する。
        /// </summary>
        /// <param name="documentService">ドキュメントサービス。</param>
        public BankServiceManager(DocumentService documentService, SoundIntermediateOutputTraits intermediateOutputTraits)
        {
            // Both dependencies are stored and passed to every BankService this manager creates.
            Ensure.Argument.NotNull(documentService);
            Ensure.Argument.NotNull(intermediateOutputTraits);
            this.documentService = documentService;
            this.IntermediateOutputTraits = intermediateOutputTraits;
        }

        #endregion

        #region Events

        /// <summary>
        /// <see cref="BankService"/> オブジェクトが追加された時に発生する。
        /// </summary>
        public event BankServiceEventHandler Added
        {
            // Synchronized locks on the manager instance, so concurrent subscribers do not lose
            // each other's handlers while the delegate is combined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.added += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.added -= value;
            }
        }

        /// <summary>
        /// <see cref="BankService"/> オブジェクトが除去された時に発生する。
        /// </summary>
        public event BankServiceEventHandler Removed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.removed += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.removed -= value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// 各バンクサービスへの参照を取得する。
        /// </summary>
        /// <value>各バンクサービスへの参照。</value>
        public IEnumerable<BankService> Values
        {
            get
            {
                // This is a live view of the table, so enumerating it while a service is opened or
                // closed throws, because opening and closing change the entries.
                return this.serviceTable.Values;
            }
        }

        /// <summary>
        /// 指定したファイルパスを参照するバンクサービスを取得する。
        /// </summary>
        /// <param name="bankFilePath">バンクファイルパス。</param>
        /// <returns>指定したファイルパスを参照するバンクサービス。</returns>
        /// <exception cref="System.ArgumentNullException">bankFilePathがnull参照である。</exception>
        public BankService this[string bankFilePath]
        {
            get
            {
                Ensure.Argument.NotNull(bankFilePath);

                // Unlike Contains, an unknown path makes the dictionary throw KeyNotFoundException
                // instead of returning null.
                BankService value = this.serviceTable[bankFilePath];
                return value;
            }
        }

        /// <summary>
        /// 中間出力で使用する Traits を取得または変更する。
        /// </summary>
        private SoundIntermediateOutputTraits IntermediateOutputTraits { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// 指定したファイルパスのバンクを表す BankService オブジェクトが存在するかチェックする。
        /// </summary>
        /// <param name="bankFilePath">バンクファイルパス。</param>
        /// <returns><c>true</c> 指定したファイルパスのBankServiceオブジェクトは存在する; 存在しない場合は, <c>false</c>.</returns>
        public bool Contains(string bankFilePath)
        {
            Ensure.Argument.NotNull(bankFilePath);
            return this.serviceTable.ContainsKey(bankFilePath);
        }

        /// <summary>
        /// 指定したファイルパスのバンクサービスへの参照を取得する。
        /// </summary>
        /// <param name="filePath">バンクサービスへの参照を取得する対象のファイルパス。</param>
        /// <returns>指定したファイルパスのバンクサービスへの参照。</returns>
        /// <exception cref="System.ArgumentNullException">filePathがnull参照である。</exception>
        /// <exception cref="System.ArgumentException">filePathが<see cref="String.Empty"/>、または<see cref="String.Empty"/>のみで構成される文字列である。</exception>
        /// <exception cref="InvalidOperationException">ドキュメントが初期化されていない。</exception>
        public BankServiceReference OpenItem(string filePath)
        {
            Ensure.Argument.NotNull(filePath);
            Ensure.Argument.StringNotEmpty(filePath);

            // 指定したファイルパスのバンクサービスを取得する。
            BankService bankService = null;
            // TryGetValue leaves bankService null when the path is not registered, which selects
            // the create branch.
            this.serviceTable.TryGetValue(filePath, out bankService);

            if (bankService == null)
            {
                // 新規作成。
                bankService = new BankService(this.documentService, this.IntermediateOutputTraits);

                // 指定したファイルパスのバンクサービスのオープンに失敗したら ServiceException をスローする。
                bankService.Open(new FileResource(filePath));

                // The table key comes from the opened document's resource, not from the filePath
                // argument, so later lookups by filePath find this service only when the two
                // strings match.
                this.serviceTable.Add(bankService.BankDocument.Resource.Key, bankService);

                // The item counts the references to this service and closes the service when the
                // last one is closed.
                BankServiceManager.BankServiceItem item = new BankServiceManager.BankServiceItem(bankService);
                this.itemTable.Add(bankService, item);

                // Lets the manager drop the service from both tables however it gets closed,
                // including when its last reference closes it.
                bankService.Closing += this.OnTargetClosing;
            }

            // Every call gets its own reference, even for a service that is already open; two
            // OpenItem calls on one path give one service with two references.
            BankServiceReference reference = new BankServiceReference(bankService);
            try
            {
                this.itemTable[bankService].AddReference(reference);
                this.OnAdded(new BankServiceEventArgs(bankService));
            }
            catch
            {
                // Closing the reference undoes the registration. If it was the only reference, the
                // item closes the service, and the Closing handler then removes it from the
                // tables.
                reference.Close();
                throw;
            }

            return reference;
        }

        /// <summary>
        /// 指定したファイルパスのバンクサービスを閉じる。
        /// </summary>
        /// <param name="bankFilePath">閉じるバンクサービスのファイルパス。</param>
        /// <exception cref="System.ArgumentNullException">bankServiceがnull参照である。</exception>
        public void CloseItem(string bankFilePath)
        {
            if (bankFilePath == null)
            {
                throw new ArgumentNullException("bankService");
            }

            // An unknown path is ignored rather than reported.
            if (!this.serviceTable.ContainsKey(bankFilePath))
            {
                return;
            }

            BankService bankService = this.serviceTable[bankFilePath];

            // Closing the service makes the manager's Closing handler remove the table entries.
            // The item then closes every reference still open on the service, whatever the
            // reference count.
            bankService.Close();
        }

        /// <summary>
        /// 全てのバンクサービスを閉じる。
        /// </summary>
        public void Clear()
        {
            // The loop ends only because each CloseItem call removes its entry through the Closing
            // handler; the first key is read again on each pass because the table changes
            // underneath.
            while (0 < this.serviceTable.Count)
            {
                KeyValuePair<string, BankService> pair = this.serviceTable.First();
                this.CloseItem(pair.Key);
            }
        }

        /// <summary>
        /// <see cref="Added"/> イベントを発生させる。
        /// </summary>
        /// <param name="e">イベントの引数を格納した <see cref="BankServiceEventArgs"/>。</param>
        /// <exception cref="ArgumentNullException"><paramref name="e"/>がnull参照である。</exception>
        protected virtual void OnAdded(BankServiceEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot leave a null to invoke.
            BankServiceEventHandler handler = this.added;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// <see cref="Removed"/> イベントを発生させる。
        /// </summary>
        /// <param name="e">イベントの引数を格納した <see cref="BankServiceEventArgs"/>。</param>
        /// <exception cref="ArgumentNullException"><paramref name="e"/>がnull参照である。</exception>
        protected virtual void OnRemoved(BankServiceEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // After this detach, a later Closing from the same service object no longer reaches
            // this manager.
            e.BankService.Closing -= this.OnTargetClosing;

            BankServiceEventHandler handler = this.removed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// インスタンスでバンクサービスが閉じられる時に発生する。
        /// </summary>
        /// <param name="sender">イベントの発生源。</param>
        /// <param name="e">イベントを格納した引数。</param>
        private void OnTargetClosing(object sender, EventArgs e)
        {
            // The sender is taken to be a BankService, and its resource key must still equal the
            // key used at registration for the Remove to find the entry.
            BankService service = sender as BankService;

            this.serviceTable.Remove(service.BankDocument.Resource.Key);
            this.itemTable.Remove(service);
            // Removed is raised only after both tables are updated, so its handlers already see
            // the service gone from Values and Contains.
            this.OnRemoved(new BankServiceEventArgs(service));
        }

        #endregion

        #region Variables

        /// <summary>
        /// Keyed by the document resource key of each open service; each key maps to one service.
        /// </summary>
        private Dictionary<string, BankService> serviceTable = new Dictionary<string, BankService>();

        /// <summary>
        /// Holds the reference-counting item for each service in serviceTable; OpenItem adds a
        /// service to both tables and OnTargetClosing removes it from both.
        /// </summary>
        private Dictionary<BankService, BankServiceManager.BankServiceItem> itemTable = new Dictionary<BankService, BankServiceManager.BankServiceItem>();

        private DocumentService documentService;

        /// <summary>
        /// Backing delegates for the Added and Removed events.
        /// </summary>
        private BankServiceEventHandler added;

        private BankServiceEventHandler removed;

        #endregion

        #region BankServiceItem

        /// <summary>
        /// Tracks the open references to one BankService. It closes the service when the last of
        /// them closes, and it closes all of them when the service itself closes.
        /// </summary>
        private class BankServiceItem
        {
            #region Methods

            /// <summary>
            /// <see cref="BankServiceManager.BankServiceItem"/> オブジェクトを初期化する。
            /// </summary>
            /// <param name="target">利用途中のバンク。</param>
            public BankServiceItem(BankService target)
            {
                Ensure.Argument.NotNull(target);

                this.Target = target;

                // Stays subscribed until OnTargetClosed detaches it.
                target.Closed += this.OnTargetClosed;
            }

            #endregion

            #region Properties

            /// <summary>
            /// 利用途中のバンクを取得する。
            /// </summary>
            /// <value>利用途中のバンク。</value>
            public BankService Target
            {
                get;
                private set;
            }

            #endregion

            #region Methods

            /// <summary>
            /// このオブジェクトに利用中のデータの参照を登録する。
            /// </summary>
            /// <param name="reference">利用中のバンク。</param>
            public void AddReference(BankServiceReference reference)
            {
                Ensure.Argument.NotNull(reference);

                // Because this is a set, adding the same reference twice keeps one entry.
                this.referenceSet.Add(reference);
                reference.Closed += this.OnReferenceClosed;
            }

            /// <summary>
            /// このオブジェクトに登録した利用中のデータの参照を削除する。
            /// </summary>
            /// <param name="reference">利用中のバンク。</param>
            public void RemoveReference(BankServiceReference reference)
            {
                Ensure.Argument.NotNull(reference);

                this.referenceSet.Remove(reference);
                reference.Closed -= this.OnReferenceClosed;
            }

            /// <summary>
            /// このオブジェクトに登録した全ての参照を削除する。
            /// </summary>
            private void RemoveAllReferences()
            {
                // The loop walks a copy because each Close raises Closed, whose handler calls
                // RemoveReference and would change the set during enumeration.
                BankServiceReference[] references = this.referenceSet.ToArray();
                for (int i = 0; i < references.Length; ++i)
                {
                    BankServiceReference reference = references[i];
                    reference.Close();
                }

                this.referenceSet.Clear();
            }

            #endregion

            #region Events

            /// <summary>
            /// ターゲットが閉じられた時に呼び出される。
            /// </summary>
            /// <param name="sender">イベントの発生源。</param>
            /// <param name="e">引数。</param>
            private void OnTargetClosed(object sender, EventArgs e)
            {
                this.RemoveAllReferences();
                // The item unsubscribes itself once done, so a second Closed from the same service
                // does nothing here.
                this.Target.Closed -= this.OnTargetClosed;
            }

            /// <summary>
            /// 登録していた参照が閉じられた時に呼び出される。
            /// </summary>
            /// <param name="sender">イベントの発生源。</param>
            /// <param name="e">引数。</param>
            private void OnReferenceClosed(object sender, EventArgs e)
            {
                // Removing the reference also detaches this handler from it.
                this.RemoveReference(sender as BankServiceReference);

                // When the service is no longer open, for example when its references are being
                // closed after the service itself closed, the count is skipped so the service is
                // not closed again.
                if (!this.Target.IsOpened)
                {
                    return;
                }

                // Example: with two references on one service, closing the first leaves a count of
                // one and nothing happens; closing the second brings the count to zero and closes
                // the service.
                if (this.referenceSet.Count == 0)
                {
                    this.Target.Close();
                }
            }

            #endregion

            #region Variables

            /// <summary>
            /// The references currently handed out for Target; their count is the reference count.
            /// </summary>
            private HashSet<BankServiceReference> referenceSet = new HashSet<BankServiceReference>();

            #endregion
        }

        #endregion
    }
}
