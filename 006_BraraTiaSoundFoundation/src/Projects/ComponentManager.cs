/*
 * Keeps a set of SoundDocument references keyed by resource key, makes one top component the root
 * of an event tree with the manager at its top, and mirrors the root's descendants into a
 * name-keyed component dictionary. AddDocument stores a clone of the reference and, if no root
 * exists yet, takes the first top component that the subclass's IsComponentTreeRoot accepts. It
 * then registers the root's descendants, raises ComponentsAdded and dispatches a binding event.
 * The constructor binds three routed events in the tunnelling phase, so changes inside the tree
 * update the dictionary, raise the add/remove events, dispatch UpdateSoundProjectItemBindingEvent
 * and recompute dirty flags. RemoveDocument undoes these steps and closes the stored reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Collections;
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// 複数の <see cref="SoundDocument"/> が持つコンポーネントツリーの管理を行います。
    /// </summary>
    public abstract class ComponentManager : IEventRoutable
    {
        //--------------------------------------------------------------------------------
        #region 内部クラス

        /// <summary>
        /// <see cref="DocumentReference"/> とリソースのキーの辞書を表します。
        /// </summary>
        private class DocumentReferenceDictionary<TDocument> :
            Dictionary<string, DocumentReference>, Core.Collections.IReadOnlyDictionary<string, TDocument>
            where TDocument : Document
        {
            //--------------------------------------------------------------------------------
            #region IReadOnlyDictionary の実装

            TDocument[] Core.Collections.IReadOnlyDictionary<string, TDocument>.Values
            {
                // Inside the class, Values is the base Dictionary's collection, because the
                // interface member is implemented explicitly. Each call builds a new array,
                // projecting every reference's Document through an `as` cast.
                get
                { return Values.Cast<DocumentReference>().Select(docRef => docRef.Document as TDocument).ToArray(); }
            }

            /// <summary>
            /// The explicit indexer delegates to the base Dictionary indexer. A key that is not
            /// present therefore throws KeyNotFoundException rather than returning null.
            /// </summary>
            TDocument Core.Collections.IReadOnlyDictionary<string, TDocument>.this[string resourceKey]
            {
                get { return this[resourceKey].Document as TDocument; }
            }

            /// <summary>
            /// Yields pairs in the base dictionary's enumeration order, converting each Document
            /// lazily as the caller advances.
            /// </summary>
            IEnumerator<KeyValuePair<string, TDocument>>
                IEnumerable<KeyValuePair<string, TDocument>>.GetEnumerator()
            {
                foreach (KeyValuePair<string, DocumentReference> item in this)
                {
                    yield return new KeyValuePair<string, TDocument>(
                        item.Key,
                        item.Value.Document as TDocument);
                }
            }
            #endregion IReadOnlyDictionary の実装
            //--------------------------------------------------------------------------------

            /// <summary>
            /// 項目を追加します。
            /// </summary>
            /// <param name="item">
            /// 保持する <see cref="DocumentReference"/> 。
            /// null の場合、例外をスローします。
            /// <see cref="DocumentReference.Document"/> 内の <see cref="Resource"/> が null の場合、
            /// 例外をスローします。
            /// TDocument 型ではない場合、例外をスローします。
            /// </param>
            /// <exception cref="System.ArgumentException">
            /// <paramref name="item"/> の <see cref="DocumentReference.Document"/> が null です。
            /// または <paramref name="item"/> の <see cref="DocumentReference.Document"/> 内にある
            /// <see cref="Resource"/> が null です。
            /// または <paramref name="item"/> の <see cref="DocumentReference.Document"/> が
            /// <see cref="TDocument"/> 型ではありません。
            /// </exception>
            public void Add(DocumentReference item)
            {
                // The checks run in a fixed order: missing document, then wrong type, then missing
                // resource. The first check that fails decides which message is thrown.
                if (item.Document == null)
                    throw new System.ArgumentException("item.Document must not be null.");

                if (!(item.Document is TDocument))
                    throw new System.ArgumentException("invalid document type.");

                if (item.Document.Resource == null)
                    throw new System.ArgumentException("item.Document.Resource must not be null.");

                // This resolves to the base Dictionary.Add(string, DocumentReference), not back to
                // this overload. A repeated Resource.Key therefore throws ArgumentException, and
                // nothing is stored.
                this.Add(item.Document.Resource.Key, item);
            }
        }
        #endregion 内部クラス
        //--------------------------------------------------------------------------------

        #region フィールド

        private Component _rootComponent;
        /// <summary>
        /// Created in the constructor with the manager as its owner. It holds the event bindings
        /// and carries every event the manager dispatches.
        /// </summary>
        private EventRouter _eventRouter;
        /// <summary>
        /// Keyed by each document's Resource.Key. It holds the clones made by AddDocument and is
        /// exposed read-only through Documents.
        /// </summary>
        private readonly DocumentReferenceDictionary<SoundDocument> _documents =
            new DocumentReferenceDictionary<SoundDocument>();
        /// <summary>
        /// Holds the descendants of the root component under their names. AddDocument never puts
        /// the root itself here.
        /// </summary>
        private readonly ComponentDictionaryImpl _componentDictionary = new ComponentDictionaryImpl();
        /// <summary>
        /// Holds at most the current root, since only the RootComponent setter changes it. It is
        /// exposed as IEventRoutable.Children, making the root the manager's single child in the
        /// event tree.
        /// </summary>
        private readonly ComponentList _children = new ComponentList(null);
        #endregion フィールド

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public ComponentManager()
        {
            // The router must exist before the BindEvent calls below, because BindEvent adds to
            // its Bindings.
            _eventRouter = new EventRouter(this);
            // Each binding passes only a tunnelling handler; null is given for the bubbling phase.
            this.BindEvent<ComponentChildrenChangedEventArgs>(typeof(ComponentChildrenChangedEvent),
                this.OnAddOrRemoveComponents, null);

            this.BindEvent<ComponentNameChangedEventArgs>(typeof(ComponentNameChangedEvent),
                this.OnRenameComponent, null);

            this.BindEvent<RoutingEventArgs>(typeof(RequestUpdateSoundProjectItemBindingEvent),
                this.OnRequestUpdateSoundProjectItemBinding, null);
        }

        #region イベント

        /// <summary>
        /// コンポーネントを追加させようとすると発行されます。
        /// </summary>
        public event ComponentEventHandler ComponentsAdded;

        /// <summary>
        /// コンポーネントを削除しようとすると発行されます。
        /// </summary>
        public event ComponentEventHandler ComponentsRemoved;
        #endregion // イベント

        #region プロパティ

        /// <summary>
        /// 管理している <see cref="SoundDocument"/> のディクショナリを取得します。
        /// </summary>
        public Core.Collections.IReadOnlyDictionary<string, SoundDocument> Documents
        { get { return _documents; } }

        /// <summary>
        /// 管理しているコンポーネントのディクショナリを取得します。
        /// </summary>
        public ComponentDictionary ComponentDictionary
        { get { return _componentDictionary; } }

        #region IEventRoutable の実装

        /// <summary>
        /// A null parent makes the manager the top of the event tree.
        /// </summary>
        IEventRoutable IEventRoutable.Parent
        { get { return null; } }

        Core.Collections.IReadOnlyCollection<IEventRoutable> IEventRoutable.Children
        { get { return _children; } }

        EventRouter IEventRoutable.Router
        { get { return _eventRouter; } }
        #endregion // IEventRoutable の実装
        #endregion プロパティ

        /// <summary>
        /// ルートコンポーネントを取得または設定します。
        /// </summary>
        protected Component RootComponent
        {
            get { return _rootComponent; }
            // The setter is private, so only AddDocument and RemoveDocument change the root.
            private set
            {
                // Assigning the current root again does nothing. Without this check, the root
                // would be detached and then added a second time to _children.
                if (value == _rootComponent)
                    return;

                // The old root is unlinked in both directions: its EventTreeParent is cleared and
                // it is removed from _children.
                if (_rootComponent != null)
                {
                    _rootComponent.EventTreeParent = null;
                    _children.Remove(_rootComponent);
                }

                _rootComponent = value;

                if (_rootComponent != null)
                {
                    // The parent link and the child list are set together, so the tree is walkable
                    // from either end.
                    _rootComponent.EventTreeParent = this;
                    _children.Add(_rootComponent);
                }
            }
        }

        /// <summary>
        /// 指定したキーの DocumentReference を管理しているかを調べます。
        /// </summary>
        /// <param name="resourceKey">調べるキー。</param>
        /// <returns>
        /// 指定したキーを持つ DocumentReference を管理している場合 true 、
        /// そうでない場合 false 。
        /// </returns>
        public bool ContainsDocument(string resourceKey)
        { return _documents.ContainsKey(resourceKey); }

        /// <summary>
        /// DocumentReference を登録します。
        /// </summary>
        /// <param name="docRef">登録する DocumentReference 。</param>
        public void AddDocument(DocumentReference docRef)
        {
            // The manager stores the result of docRef.Clone(), not the caller's docRef. The stored
            // object is what RemoveDocument later closes, and it is what the
            // OnAddDocumentReference hook receives.
            var clonedDocRef = docRef.Clone();
            // A direct cast: a document that is not a SoundDocument throws InvalidCastException
            // before anything is stored.
            var document = (SoundDocument)clonedDocRef.Document;
            // Validation and duplicate-key failures throw here, before the root or the dictionary
            // are touched.
            _documents.Add(clonedDocRef);

            // Only the first document with an accepted top component supplies the root. Top
            // components of later documents are not attached here.
            if (this.RootComponent == null)
            {
                foreach (var component in document.TopComponents)
                {
                    // The subclass decides what may be the root. The first match wins and the
                    // break stops the search.
                    if (IsComponentTreeRoot(component))
                    {
                        this.RootComponent = component;
                        // Only the root's descendants are registered, starting from its children.
                        // The root itself stays out of the dictionary.
                        foreach (var childComponent in this.RootComponent.Children)
                            AddComponentsToComponentDictionary(childComponent);

                        // ComponentsAdded is raised only when the root has at least one child, so
                        // listeners never receive an empty list from here.
                        if (this.RootComponent.Children.Count > 0)
                            OnComponentsAdded(new ComponentEventArgs(this.RootComponent.Children));
                        break;
                    }
                }
            }

            // Runs after any root change above, so the binding event is dispatched with the new
            // tree already attached.
            LinkDocumentReference(document);

            OnAddDocumentReference(new DocumentReferenceEventArgs(clonedDocRef));
        }

        /// <summary>
        /// 指定したキーの DocumentReference を削除します。
        /// </summary>
        /// <param name="resourceKey">削除する DocumentReference が持つキー。</param>
        public void RemoveDocument(string resourceKey)
        {
            // A null key is rejected. A key that is not registered is silently ignored by the next
            // check.
            if (resourceKey == null)
                throw new System.ArgumentNullException("resourceKey");

            if (!_documents.ContainsKey(resourceKey))
                return;

            var docRef = _documents[resourceKey];
            // The `as` cast means that a missing or non-sound document skips component cleanup.
            // The reference is still removed and closed afterwards.
            var document = docRef.Document as SoundDocument;
            if (document != null)
            {
                foreach (var component in document.TopComponents)
                    UnlinkDocumentReference(document);

                foreach (var component in document.TopComponents)
                {
                    // Removes only descendants, matching AddDocument, which registered the root's
                    // children but never the root itself.
                    RemoveChildComponentsFromComponentDictionary(component);

                    if (this.RootComponent == component)
                    {
                        // Clearing the root through the setter also detaches it from the event
                        // tree. No component from another document takes its place.
                        this.RootComponent = null;
                    }
                }

                // ComponentsRemoved carries the document's top components, whereas AddDocument's
                // ComponentsAdded carried the root's children.
                if (document.TopComponents.Length > 0)
                    OnComponentsRemoved(new ComponentEventArgs(document.TopComponents));
            }

            // The reference leaves the dictionary first, then the hook runs, then it is closed, so
            // the hook still sees an open reference.
            _documents.Remove(resourceKey);
            OnRemoveDocumentReference(new DocumentReferenceEventArgs(docRef));
            docRef.Close();
        }

        /// <summary>
        /// 登録されている DocumentReference のすべてを削除します。
        /// </summary>
        public void ClearDocuments()
        {
            // The keys are copied to an array first, because RemoveDocument changes the
            // dictionary. Enumerating the live key collection while removing would throw
            // InvalidOperationException.
            var keys = _documents.Keys.ToArray();
            foreach (var key in keys)
                this.RemoveDocument(key);
        }

        /// <summary>
        /// DocumentReference を登録した際に呼ばれます。
        /// </summary>
        /// <param name="e">イベントの引数。</param>
        protected virtual void OnAddDocumentReference(DocumentReferenceEventArgs e)
        {
        }

        /// <summary>
        /// DocumentReference を削除した際に呼ばれます。
        /// </summary>
        /// <param name="e">イベントの引数。</param>
        protected virtual void OnRemoveDocumentReference(DocumentReferenceEventArgs e)
        {
        }

        /// <summary>
        /// <see cref="ComponentsAdded"/> を発行します。
        /// </summary>
        /// <param name="e">イベントデータ。</param>
        protected virtual void OnComponentsAdded(ComponentEventArgs e)
        {
            // A null argument throws even when nobody is subscribed.
            if (e == null)
                throw new System.ArgumentNullException("e");

            if (this.ComponentsAdded != null)
                this.ComponentsAdded(this, e);
        }

        /// <summary>
        /// <see cref="ComponentsRemoved"/> を発行します。
        /// </summary>
        /// <param name="e">イベントデータ。</param>
        protected virtual void OnComponentsRemoved(ComponentEventArgs e)
        {
            // As with OnComponentsAdded, a null argument throws regardless of subscribers.
            if (e == null)
                throw new System.ArgumentNullException("e");

            if (this.ComponentsRemoved != null)
                this.ComponentsRemoved(this, e);
        }

        /// <summary>
        /// 指定したコンポーネントがコンポーネントツリーのルートに格納されるべきかどうかを返します。
        /// </summary>
        /// <param name="component">判定するコンポーネント。</param>
        /// <returns>指定したコンポーネントがルートに格納されるべきである場合 true 、
        /// そうでない場合 false 。</returns>
        protected abstract bool IsComponentTreeRoot(Component component);

        /// <summary>
        /// 指定した <see cref="SoundDocument"/> に対して <see cref="DocumentReference"/> を紐づけます。
        /// </summary>
        /// <param name="document">紐づける <see cref="SoundDocument"/> 。</param>
        private void LinkDocumentReference(SoundDocument document)
        {
            // Sends an Added binding event through the manager's router. What reacts to it depends
            // on the bindings registered elsewhere.
            _eventRouter.DispatchEvent(
                new SoundDocumentBindingEventArgs(document, SoundDocumentChangedAction.Added));
        }

        /// <summary>
        /// 指定した <see cref="SoundDocument"/> に対して <see cref="DocumentReference"/> の紐づけを解除します。
        /// </summary>
        /// <param name="document">紐づけを解除する <see cref="SoundDocument"/> 。</param>
        private void UnlinkDocumentReference(SoundDocument document)
        {
            // Sends the Removed counterpart of the event sent by LinkDocumentReference.
            _eventRouter.DispatchEvent(
                new SoundDocumentBindingEventArgs(document, SoundDocumentChangedAction.Removed));
        }

        /// <summary>
        /// 管理している <see cref="SoundDocument"/> のダーティフラグを更新します。
        /// </summary>
        private void UpdateDocumentDirtyFlag()
        {
            // Dirty flags are recomputed for every managed document, not only the one that
            // changed.
            // A reference already closed by its finalizer (an unclosed service is closed from its own
            // finalizer at exit) has no document left to update.
            foreach (var docRef in _documents.Values)
                (docRef.Document as SoundDocument)?.UpdateComponentsDirty();
        }

        /// <summary>
        /// 指定したコンポーネントとその子孫のコンポーネントをコンポーネントディクショナリに追加します。
        /// </summary>
        /// <param name="component">コンポーネントディクショナリに追加するコンポーネント。</param>
        private void AddComponentsToComponentDictionary(Component component)
        {
            // A null component ends that branch of the recursion without error.
            if (component == null)
                return;

            // Registration is pre-order: a parent goes into the dictionary before its children.
            // For example, a tree A with child B and grandchild C is added as A, then B, then C.
            _componentDictionary.Add(component.Name, component);
            foreach (var child in component.Children)
                AddComponentsToComponentDictionary(child);
        }

        /// <summary>
        /// 指定したコンポーネントとその子孫のコンポーネントをコンポーネントディクショナリから削除します。
        /// </summary>
        /// <param name="component">コンポーネントディクショナリから削除するコンポーネント。</param>
        private void RemoveComponentsFromComponentDictionary(Component component)
        {
            if (component == null)
                return;

            // Removal is post-order: children go before their parent, the reverse of the order
            // used when adding.
            foreach (var child in component.Children)
                RemoveComponentsFromComponentDictionary(child);
            // Entries are removed by component, not by name, unlike the name-keyed Add.
            _componentDictionary.Remove(component);
        }

        /// <summary>
        /// 指定したコンポーネントの子孫のコンポーネントをコンポーネントディクショナリから削除します。
        /// </summary>
        /// <param name="component">子孫のコンポーネントを削除するコンポーネント。</param>
        private void RemoveChildComponentsFromComponentDictionary(Component component)
        {
            if (component == null)
                return;

            // Only the descendants are removed; the given component keeps its own entry, if it has
            // one.
            foreach (var child in component.Children)
                RemoveComponentsFromComponentDictionary(child);
        }

        /// <summary>
        /// <see cref="RoutingEventArgs"/> にイベントを処理する <see cref="EventHandler"/> を登録します。
        /// </summary>
        /// <typeparam name="TEventArgs"><see cref="RoutingEventArgs"/> から派生した型。</typeparam>
        /// <param name="eventType">バインドするイベントの <see cref="Type"/> 。</param>
        /// <param name="tunnelEventHandler">トンネリングフェーズで使用するイベントハンドラ。</param>
        /// <param name="bubbleEventHandler">バブリングフェーズで使用するイベントハンドラ。</param>
        private void BindEvent<TEventArgs>(
            Type eventType,
            RoutingEventBinding<TEventArgs>.SpecificEventHandler tunnelEventHandler,
            RoutingEventBinding<TEventArgs>.SpecificEventHandler bubbleEventHandler)
            where TEventArgs : RoutingEventArgs
        {
            // Only the event type is checked. Either handler may be null, as the constructor's
            // calls show for the bubbling phase.
            if (eventType == null)
                throw new ArgumentNullException("eventType");

            _eventRouter.Bindings.Add(
                new RoutingEventBinding<TEventArgs>(eventType, tunnelEventHandler, bubbleEventHandler));
        }

        /// <summary>
        /// 対象の <see cref="ComponentChildrenChangedEvent"/> を捕捉した際に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントファクトリ。イベントを発行したコンポーネント。</param>
        /// <param name="e">イベントのデータ。</param>
        private void OnAddOrRemoveComponents(object sender, ComponentChildrenChangedEventArgs e)
        {
            // An empty component list skips the dictionary and the add/remove events. The binding
            // update and the dirty-flag refresh below still run.
            if (e.Components.Length > 0)
            {
                // Any action other than Add or Remove leaves the dictionary unchanged and raises
                // no component event.
                switch (e.Action)
                {
                    case ComponentChildrenChangedAction.Add:
                        foreach (var component in e.Components)
                            AddComponentsToComponentDictionary(component);
                        // Raised after the dictionary update, so handlers already find the new
                        // components by name.
                        OnComponentsAdded(new ComponentEventArgs(e.Components));
                        break;

                    case ComponentChildrenChangedAction.Remove:
                        foreach (var component in e.Components)
                            RemoveComponentsFromComponentDictionary(component);
                        // Raised after the entries are gone, so lookups by these names no longer
                        // succeed inside handlers.
                        OnComponentsRemoved(new ComponentEventArgs(e.Components));
                        break;
                }
            }

            // ここでコンポーネントの更新イベントを発行して、各コンポーネントを管理しているオブジェクトに通知する
            _eventRouter.DispatchEvent(new ComponentManagerEventArgs(new UpdateSoundProjectItemBindingEvent(), this));

            // Dirty flags are refreshed last, after the binding update has been dispatched.
            UpdateDocumentDirtyFlag();
        }

        /// <summary>
        /// 対象の <see cref="ComponentNameChangedEvent"/> を捕捉した際に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントファクトリ。イベントを発行したコンポーネント。</param>
        /// <param name="e">イベントのデータ。</param>
        private void OnRenameComponent(object sender, ComponentNameChangedEventArgs e)
        {
            // ここでコンポーネントの更新イベントを発行して、各コンポーネントを管理しているオブジェクトに通知する
            _eventRouter.DispatchEvent(new ComponentManagerEventArgs(new UpdateSoundProjectItemBindingEvent(), this));

            // Unlike OnAddOrRemoveComponents, the binding update is dispatched above before the
            // dictionary changes. A name that is not registered, such as the root's, is skipped.
            if (_componentDictionary.Contains(e.OldName))
            {
                _componentDictionary.Rename(e.OldName, e.NewName);
            }

            // Every rename marks documents for a dirty recheck, even when the old name was not in
            // the dictionary.
            UpdateDocumentDirtyFlag();
        }

        /// <summary>
        /// 対象の <see cref="RequestUpdateSoundProjectItemBindingEvent"/> を捕捉した際に呼ばれます。
        /// </summary>
        /// <param name="sender">イベントファクトリ。イベントを発行したコンポーネント。</param>
        /// <param name="e">イベントのデータ。</param>
        private void OnRequestUpdateSoundProjectItemBinding(object sender, RoutingEventArgs e)
        {
            // Turns a request into the same update dispatch used by the other handlers. It leaves
            // the dictionary and the dirty flags untouched.
            _eventRouter.DispatchEvent(new ComponentManagerEventArgs(new UpdateSoundProjectItemBindingEvent(), this));
        }
    }
}
