/*
 * Keeps a list of display items in step with a ComponentList in both directions. Adding or
 * removing items builds insert or remove component operations, runs them at once, records them in
 * an optional OperationHistory and reports them through OperationExecuted; adding or removing
 * components inserts or removes the matching items. The flags dirty and isDirtyInterlock mark
 * which side is handling a change, so neither handler echoes the change back to the other.
 * InterlockComponent is switched off while AddItems and Sort rebuild the items wholesale. After
 * each change Updated is raised, or deferred while it is suspended.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

#region

using System.Collections.Specialized;

#endregion

using System.Linq;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Parameters;
using BraraTia.SoundFoundation.Projects;
using Component = BraraTia.SoundFoundation.Projects.Component;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// Bridges a ComponentListItemCollection and a ComponentList; CreateListItem and CreateComparer
    /// are the virtual points a subclass can override.
    /// </summary>
    public class ComponentListAdapter : IListItemsSource
    {
        public event EventHandler Updated;
        public event OperationExecutedEventHandler OperationExecuted;

        public ComponentListAdapter()
        {
            // Set before the items collection exists, so from the start any item added or removed
            // by a caller turns into a component operation.
            this.InterlockComponent = true;

            this.items = new ComponentListItemCollection();
            // The collection is readonly and subscribed once here, so this handler lives as long
            // as the adapter; only the component list subscription is swapped by AddItems.
            this.items.CollectionChanged += this.OnItemsChanged;
        }

        public Component ItemsOwner
        {
            get
            {
                // With no list assigned, or after AddItems(null), there is no owner.
                if (this.targetList == null)
                {
                    return null;
                }
                return this.targetList.Owner;
            }
        }

        public ComponentList OwnerItemList
        {
            get { return this.targetList; }
        }

        /// <summary>
        /// 対象リストを入れ替えます。
        /// </summary>
        /// <param name="list">対象となるコンポーネントリスト</param>
        public void AddItems(ComponentList list)
        {
            // Detaching first means later changes to the previous list no longer create or remove
            // items here.
            if (this.targetList != null)
            {
                // 前のハンドラを解除
                this.targetList.CollectionChanged -= this.OnOwnerListChanged;
            }
            // アイテムの変更をコンポーネントに反映しない
            this.InterlockComponent = false;
            // アイテムリストをクリア
            this.Items.Clear();
            // A null list leaves the items empty and, below, no list attached, which turns
            // ItemsOwner into null.
            if (list != null)
            {
                // 対象リストからコンポーネントを登録
                foreach (var component in list)
                {
                    // アイテムリストにアイテムを登録 ※CreateListItem は派生クラスでの拡張を想定
                    this.Items.Add(this.CreateListItem(component));
                }
            }
            // アイテムの変更をコンポーネントに反映する
            this.InterlockComponent = true;
            // 対象リストを上書き
            this.targetList = list;
            if (this.targetList != null)
            {
                // 対象リストが変更されたイベントのハンドラを登録
                this.targetList.CollectionChanged += this.OnOwnerListChanged;
            }
        }

        public ComponentListItemCollection Items
        {
            get { return this.items; }
        }

        IListItemCollection IListItemsSource.Items
        {
            get { return this.Items; }
        }

        /// <summary>
        /// When false, item changes run no operations and component list changes leave the items
        /// alone; OnItemsChanged still sets adapters and raises Updated.
        /// </summary>
        public bool InterlockComponent
        {
            get { return this.intearlockComponent; }
            set { this.intearlockComponent = value; }
        }

        /// <summary>
        /// The three transaction calls pass straight through when a history is set and do nothing
        /// otherwise.
        /// </summary>
        public void BeginTransaction()
        {
            if (this.OperationHistory != null)
            {
                this.OperationHistory.BeginTransaction();
            }
        }

        public void EndTransaction()
        {
            if (this.OperationHistory != null)
            {
                this.OperationHistory.EndTransaction();
            }
            // Raised even with no history, so every ended transaction reports an update, or
            // records one while Updated is suspended.
            this.OnUpdated();
        }

        /// <summary>
        /// Unlike EndTransaction, cancelling raises no Updated.
        /// </summary>
        public void CancelTransaction()
        {
            if (this.OperationHistory != null)
            {
                this.OperationHistory.CancelTransaction();
            }
        }

        public OperationHistory OperationHistory
        {
            get { return this.operationHistory; }
            set { this.operationHistory = value; }
        }


        /// <summary>
        /// name and type are only handed to CreateComparer; SortOrder.None restores the order of
        /// the component list instead of comparing values.
        /// </summary>
        public void Sort(string name, Type type, SortOrder sortOrder)
        {
            // 現在のリスト
            var items = this.Items.ToArray();
            // An empty item list returns before anything is cleared or any event is raised.
            if (items.Length <= 0)
            {
                return;
            }
            // ソートされているリスト
            ComponentListItem[] sortedItems = items;

            // ソート順によってソート
            switch (sortOrder)
            {
                // Rebuilds in component list order, with one entry per component and null where no
                // item targets it.
                case SortOrder.None:
                    sortedItems = this.Sort(items);
                    break;

                case SortOrder.Ascending:
                    sortedItems = this.Sort(items, this.CreateComparer(name, type, true));
                    break;

                case SortOrder.Descending:
                    sortedItems = this.Sort(items, this.CreateComparer(name, type, false));
                    break;
            }

            // オペレーションの記録をしないように
            this.InterlockComponent = false;
            // 一旦リストをクリア
            this.Items.Clear();

            // ソートされたリストから表示されているリストに設定
            for (int i = 0; i < sortedItems.Length; ++i)
            {
                // Each Add raises Updated on its own, so callers wanting one notification can wrap
                // Sort in SuspendUpdatedEvent and ResumeUpdatedEvent.
                IListItem item = sortedItems[i];
                this.Items.Add(item);
            }
            // オペレーションの記録をするように
            this.InterlockComponent = true;
        }

        /// <summary>
        /// コンポーネント値を直接変更する
        /// </summary>
        /// <param name="targetComponent"></param>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public virtual void SetValue(Component targetComponent, string name, object value)
        {
            // An unknown parameter name is ignored silently: nothing runs, nothing is recorded, no
            // event is raised.
            if (!targetComponent.Parameters.ContainsKey(name))
            {
                return;
            }
            var operation = new SetParameterOperation(targetComponent.Parameters, name, value);
            // The value is changed at once; recording and OperationExecuted follow only after it.
            operation.Execute();
            this.OnOperationExecuted(operation);
        }

        /// <summary>
        /// Updated イベントを発行しないよう設定する
        /// </summary>
        public void SuspendUpdatedEvent()
        {
            // Clearing isEventFired here means only requests made after this call count toward the
            // single event in ResumeUpdatedEvent.
            this.isSuppressingUpdated = true;
            this.isEventFired = false;
        }

        /// <summary>
        /// Updated イベントが発行されるよう設定する
        /// </summary>
        public void ResumeUpdatedEvent()
        {
            // The flag is not counted, so one resume ends the suspension however many suspends
            // came before it.
            this.isSuppressingUpdated = false;
            if (this.isEventFired)
            {
                // Any number of requests while suspended collapse into one Updated event here.
                this.OnUpdated();
            }
        }

        /// <summary>
        /// 新しいリストアイテムを生成します。派生クラスによって独自のリストアイテムの生成に拡張可能です。
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        protected virtual ComponentListItem CreateListItem(Component component)
        {
            // Used both when AddItems fills the items and when OnComponentAdded mirrors a new
            // component.
            return new ComponentListItem(component);
        }

        /// <summary>
        /// 比較クラスを生成します。派生クラスによって比較方法を拡張可能です。
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="ascending"></param>
        /// <returns></returns>
        protected virtual ListComparer CreateComparer(string name, Type type, bool ascending)
        {
            return new ListComparer(name, type, ascending);
        }

        /// <summary>
        /// item の直後の ComponentListItem を取得します。
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected ComponentListItem GetNextSibling(ComponentListItem item)
        {
            // item の次のインデックス
            int nextIndex = this.items.IndexOf(item) + 1;
            // When item is the last entry there is no sibling, and OnItemAdded then treats the
            // item as the tail.
            if (nextIndex >= this.items.Count)
            {
                // item は末尾として処理
                return null;
            }
            // item の次のアイテム
            return this.items[nextIndex] as ComponentListItem;
        }

        /// <summary>
        /// オペレーションが実行される毎に呼び出されます。
        /// </summary>
        /// <param name="operation"></param>
        protected void OnOperationExecuted(Operation operation)
        {
            // Recorded before handlers run, so OperationExecuted subscribers already find the
            // operation in the history.
            if (this.OperationHistory != null)
            {
                this.OperationHistory.AddOperation(operation);
            }
            this.OnOperationExecuted(new OperationExecutedEventArgs(operation));
        }

        protected virtual void OnOperationExecuted(OperationExecutedEventArgs e)
        {
            if (this.OperationExecuted != null)
            {
                this.OperationExecuted(this, e);
            }
        }

        /// <summary>
        /// Updated イベントを発行します。
        /// イベントを抑制している場合は、発行要求があったことを記録します。
        /// </summary>
        protected void OnUpdated()
        {
            this.OnUpdated(new EventArgs());
        }

        #region Privates

        private void OnUpdated(EventArgs e)
        {
            // While suspended, the request is only remembered so ResumeUpdatedEvent can raise it
            // later.
            if (this.isSuppressingUpdated)
            {
                this.isEventFired = true;
                return;
            }
            if (this.Updated != null)
            {
                this.Updated(this, e);
            }
        }

        /// <summary>
        /// アイテムリストにアイテムが追加されたときの動作を行います。
        /// </summary>
        /// <param name="item"></param>
        private void OnItemAdded(ComponentListItem item)
        {
            // Places the new component before the component of the item that now follows it; for
            // example, an item inserted between A and B gives B's index in the owner's Children,
            // and an item added last passes -1.
            if (this.InterlockComponent)
            {
                // item の次のアイテム
                ComponentListItem nextSibling = null;
                // 追加する親コンポーネント
                Component ownerComponent = null;
                // 挿入位置のコンポーネント
                Component insertComponent = null;
                // item の次のコンポーネントを取得
                nextSibling = this.GetNextSibling(item);
                // コンポーネントリストを持ったコンポーネント
                ownerComponent = this.targetList.Owner;
                // item が末尾かの判定
                insertComponent = (nextSibling != null) ? nextSibling.Target : null;
                // コンポーネントを挿入する
                var insertOp = new InsertComponentOperation(ownerComponent,
                    (insertComponent != null) ? ownerComponent.Children.IndexOf(insertComponent) : -1,
                    new[] { item.Target });
                insertOp.Execute();
                this.OnOperationExecuted(insertOp);
            }
        }

        /// <summary>
        /// アイテムリストからアイテムが取り除かれたときの動作を行います。
        /// </summary>
        /// <param name="item"></param>
        private void OnItemRemoved(ComponentListItem item)
        {
            // Removes the item's target component as an operation, so the removal can go into the
            // history like an insert.
            if (this.InterlockComponent)
            {
                // コンポーネントを除去する
                var removeOp = new RemoveComponentOperation(new[] { item.Target });
                removeOp.Execute();
                this.OnOperationExecuted(removeOp);
            }
        }

        /// <summary>
        /// アイテムリストに変更があったときの動作を行います。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // dirty stays true while operations run below, so the component list events they cause
            // are ignored by OnOwnerListChanged instead of creating duplicate items.
            this.dirty = true;
            // Only Add and Remove are mirrored; any other action only raises Updated.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (ComponentListItem newValue in e.NewItems)
                    {
                        // The adapter is set even when the change came from the component list, so
                        // every item in the collection points back to this adapter.
                        newValue.Adapter = this;
                        // isDirtyInterlock is true when this item was inserted by
                        // OnOwnerListChanged; pushing it back as an operation would insert the
                        // component a second time.
                        if (!this.isDirtyInterlock)
                        {
                            this.OnItemAdded(newValue);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (ComponentListItem oldValue in e.OldItems)
                    {
                        if (!this.isDirtyInterlock)
                        {
                            this.OnItemRemoved(oldValue);
                        }
                        // Cleared after OnItemRemoved, so the item still points to the adapter
                        // while its component is removed.
                        oldValue.Adapter = null;
                    }
                    break;
            }
            this.dirty = false;
            this.OnUpdated();
        }

        /// <summary>
        /// コンポーネントに一致するアイテムリストの ComponentListItem コレクションを取得します。
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private ComponentListItem[] GetListItems(Component component)
        {
            // Returns every item whose Target matches, so a component shown by several items
            // yields all of them.
            return this.Items.Cast<ComponentListItem>().Where(i => i.Target == component).ToArray();
        }

        /// <summary>
        /// コンポーネントが追加されたときの動作を行います。
        /// </summary>
        /// <param name="component"></param>
        private void OnComponentAdded(Component component)
        {
            if (!this.InterlockComponent)
            {
                return;
            }
            // コンポーネントの次の位置
            var nextIndex = this.targetList.IndexOf(component) + 1;
            // Inserting before the item of the next component keeps both lists in the same order;
            // for list [A, X, B] with X just added, nextIndex is 2, so the new item goes before
            // B's item.
            if (nextIndex < this.targetList.Count)
            {
                // 次のコンポーネントを取得
                var other = this.targetList[nextIndex];
                // 次のコンポーネントのアイテムを検索
                var others = this.GetListItems(other);
                // 次のアイテムの位置
                var index = this.items.IndexOf(others[0]);
                // 次のアイテムの前に挿入
                this.items.Insert(index, this.CreateListItem(component));
                return;
            }
            // 末尾のときは単純に末尾へ
            this.items.Add(this.CreateListItem(component));
        }

        /// <summary>
        /// コンポーネントが除去されたときの動作を行います。
        /// </summary>
        /// <param name="component"></param>
        private void OnComponentRemoved(Component component)
        {
            if (!this.InterlockComponent)
            {
                return;
            }
            // コンポーネントを持つアイテムをリストから全て取得
            var items = this.GetListItems(component);
            // Every item for the component is removed, not just the first.
            for (int i = 0; i < items.Length; ++i)
            {
                // i 番目のアイテムを取得
                var item = items[i];
                // アイテムを削除
                this.items.Remove(item);
            }
        }

        /// <summary>
        /// コンポーネントリストに変更があったときの動作を行います。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOwnerListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Set when the change came from this adapter's own operation, whose item already
            // exists.
            if (this.dirty)
            {
                return;
            }
            // Marks the items changes below as coming from the component list, so OnItemsChanged
            // does not turn them back into operations.
            this.isDirtyInterlock = true;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (Component component in e.NewItems)
                    {
                        this.OnComponentAdded(component);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (Component component in e.OldItems)
                    {
                        this.OnComponentRemoved(component);
                    }
                    break;
            }
            this.isDirtyInterlock = false;
            this.OnUpdated();
        }

        /// <summary>
        /// 配列を comparer で比較した結果のソート済みの配列を取得します。
        /// </summary>
        /// <param name="array"></param>
        /// <param name="comparer"></param>
        /// <returns></returns>
        private ComponentListItem[] Sort(ComponentListItem[] array, IComparer<IListItem> comparer)
        {
            // An empty input gives a fresh empty array rather than the same instance.
            if (array.Length <= 0)
            {
                return new ComponentListItem[0];
            }
            // マージソートするために配列型からリスト型へ変換
            var list = new List<ComponentListItem>();
            list.AddRange(array);
            // リストをソート
            this.MergeSort(comparer, list);
            // ソート済みリストを配列にして返す
            return list.ToArray();
        }

        /// <summary>
        /// リストを target で比較してマージソートします。
        /// </summary>
        /// <param name="target"></param>
        /// <param name="list"></param>
        private void MergeSort(IComparer<IListItem> target, List<ComponentListItem> list)
        {
            // Sorts list in place by splitting it, sorting each half recursively, clearing list
            // and merging back.
            switch (list.Count)
            {
                case 0:
                case 1:
                    return;

                case 2:
                    // Swaps only when the first is strictly greater, so equal items keep their
                    // order, the same as in the merge below.
                    if (target.Compare(list[0], list[1]) > 0)
                    {
                        // 2 要素は入れ替えるだけ
                        var temp = list[0];
                        list[0] = list[1];
                        list[1] = temp;
                    }
                    return;
            }

            // sleft は左のリスト、sright は右のリスト
            List<ComponentListItem> sleft, sright;
            // 配列の中間位置
            int m = list.Count / 2;

            // list を左と右のリストに分ける
            sleft = new List<ComponentListItem>();
            sright = new List<ComponentListItem>();
            int i = 0;
            for (; i < m; ++i)
            {
                sleft.Add(list[i]);
            }
            for (; i < list.Count; ++i)
            {
                sright.Add(list[i]);
            }

            this.MergeSort(target, sleft);
            this.MergeSort(target, sright);
            list.Clear();

            int il = 0;
            int ir = 0;
            while (il < sleft.Count && ir < sright.Count)
            {
                // Only a strictly greater left element lets the right one go first; on ties the
                // left wins, which keeps the sort stable.
                if (target.Compare(sleft[il], sright[ir]) > 0)
                {
                    // right が left より小さいとき
                    list.Add(sright[ir]);
                    ir++;
                }
                else
                {
                    // left が right 以下のとき
                    list.Add(sleft[il]);
                    il++;
                }
            }
            // After one half runs out, the rest of the other half is already sorted and is
            // appended unchanged.
            while (il < sleft.Count)
            {
                list.Add(sleft[il]);
                il++;
            }
            while (ir < sright.Count)
            {
                list.Add(sright[ir]);
                ir++;
            }
        }

        /// <summary>
        /// アイテムリスト中の操作対象の ComponentListItem を取得します。
        /// </summary>
        /// <param name="items"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private ComponentListItem GetTarget(ComponentListItem[] items, Component target)
        {
            // Linear search that returns the first item targeting the component, or null when none
            // does.
            foreach (var item in items)
            {
                if (item.Target == target)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// アイテムを対象リストのコンポーネントの順に並べた配列を取得します。
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        private ComponentListItem[] Sort(ComponentListItem[] items)
        {
            var resultItems = new List<ComponentListItem>();
            ComponentListItem foundItem = null;

            if (this.targetList != null)
            {
                // The result follows the component list's order and length, not the input's, so
                // items whose component is no longer listed are dropped.
                foreach (var targetItem in this.targetList)
                {
                    foundItem = this.GetTarget(items, targetItem);
                    resultItems.Add(foundItem);
                }
            }
            return resultItems.ToArray();
        }

        #endregion Privates

        #region DataMember

        private readonly ComponentListItemCollection items;

        // アイテムリストの変更を処理中かどうか。
        // これにより、コンポーネントリストの変更処理への再入を防止します。
        private bool dirty;
        // 更新イベントを抑制する
        private bool isSuppressingUpdated;
        // 抑制中に更新イベントの発行要求があったかどうか
        private bool isEventFired;
        // 対象リスト
        private ComponentList targetList;

        // コンポーネントリストの変更を処理中かどうか
        private bool isDirtyInterlock;
        private bool intearlockComponent;

        /// <summary>
        /// Optional; every use checks for null, so without a history operations still run and are
        /// reported but not recorded.
        /// </summary>
        private OperationHistory operationHistory;

        #endregion DataMember
    }

    #region OperationExecutedEventArgs

    /// <summary>
    /// Carries the operation that OnOperationExecuted has just run and, when a history is set,
    /// recorded.
    /// </summary>
    public class OperationExecutedEventArgs : EventArgs
    {
        public OperationExecutedEventArgs(Operation operation)
        {
            this.operation = operation;
        }

        public Operation Operation
        {
            get { return this.operation; }
        }

        private readonly Operation operation;
    }

    #endregion OperationExecutedEventArgs
}
