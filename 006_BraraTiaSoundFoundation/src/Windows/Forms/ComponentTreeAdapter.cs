/*
 * Keeps a tree of ComponentTreeItem objects in step with a Component hierarchy and turns edits
 * made in the tree into operations. SetValue, AddComponent and RemoveComponent build and execute a
 * parameter, insert or remove operation, record it in OperationHistory when one is set, and raise
 * OperationExecuted. AddItem and RemoveItem go the other way: they mirror a component change into
 * the tree items and raise Updated. While AddItem is building items, m_IsAction makes AddComponent
 * and RemoveComponent return at once. Each component's expansion state is saved when its item is
 * removed and restored when an item for it is added again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Parameters;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    ///   Component ざJくwݤA_^pA
    /// </summary>
    public class ComponentTreeAdapter : ITreeItemsSource
    {

        /// <summary>
        /// Root items only; the handler hooked in the constructor sets or clears the Adapter of
        /// items added to or removed from this collection, not of nested children.
        /// </summary>
        private ComponentTreeItemCollection m_Items;
        /// <summary>
        /// True only inside AddItem(Component) while it creates and inserts items; the finally
        /// block there resets it on every exit path.
        /// </summary>
        private bool m_IsAction;

        private EventHandler m_OnUpdated;
        private OperationExecutedEventHandler m_OnOperationExecuted;
        /// <summary>
        /// Last Expanded flag per component, written on removal; entries stay until DisposeItems()
        /// clears the whole map.
        /// </summary>
        private Dictionary<Component, bool> m_ItemExpanded;
        private bool m_Suspend = false;

        /// <summary>
        /// When null, operations still execute and OperationExecuted is still raised, but nothing
        /// is recorded and the transaction methods do nothing.
        /// </summary>
        private OperationHistory m_OperationHistory; // < ݤAuI


        /// <summary>
        ///   FꑈYx>describe<>|ヌo
        /// </summary>
        public event EventHandler Updated
        {
            add
            {
                // The delegate field is updated by read-modify-write, so the lock on this instance
                // keeps concurrent subscribers from overwriting each other.
                lock (this)
                {
                    m_OnUpdated += value;
                }
            }
            remove
            {
                lock (this)
                {
                    m_OnUpdated -= value;
                }
            }
        }

        /// <summary>
        ///   ݤA>hf_Oٺu
        /// </summary>
        public event OperationExecutedEventHandler OperationExecuted
        {
            add
            {
                lock (this)
                {
                    m_OnOperationExecuted += value;
                }
            }
            remove
            {
                lock (this)
                {
                    m_OnOperationExecuted -= value;
                }
            }
        }


        /// <summary>
        ///   歿
        /// </summary>
        public ComponentTreeAdapter()
        {
            m_Items = new ComponentTreeItemCollection();
            // Hooked before any item exists, so every root item added later receives this adapter.
            m_Items.CollectionChanged += new NotifyCollectionChangedEventHandler(m_Items_CollectionChanged);

            m_ItemExpanded = new Dictionary<Component, bool>();
        }

        /// <summary>
        /// Xヤ[m
        /// </summary>
        public void DisposeItems()
        {
            // Items are disposed depth-first but stay in their collections; dropping the saved
            // expansion state means items built afterwards start collapsed.
            DisposeItems( Items );
            m_ItemExpanded.Clear();
        }

        /// <summary>
        ///   ITreeItem
        /// </summary>
        public ComponentTreeItemCollection Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// Explicit interface implementation that returns the same collection under the interface
        /// type.
        /// </summary>
        ITreeItemCollection ITreeItemsSource.Items
        {
            get { return this.Items; }
        }


        /*!
          @brief  줌dsのしUv{匼B
          @return 줌dsのしUv{匼B
         */
        public bool Suspend
        {
            get { return m_Suspend; }
            set { m_Suspend = value; }
        }

        /// <summary>
        ///   ^pA
        /// </summary>
        public void Update()
        {
            // Raises Updated directly, without touching the history.
            OnUpdated(new EventArgs());
        }

        /// <summary>
        ///   歛
        /// </summary>
        public void BeginTransaction()
        {
            if (OperationHistory != null)
            {
                OperationHistory.BeginTransaction();
            }
        }

        /// <summary>
        /// p
        /// </summary>
        public void EndTransaction()
        {
            if (OperationHistory != null)
            {
                OperationHistory.EndTransaction();
            }

            // Updated is raised even without a history, so listeners refresh once after a batch;
            // CancelTransaction raises no event.
            OnUpdated();
        }

        /// <summary>
        ///   《
        /// </summary>
        public void CancelTransaction()
        {
            if (OperationHistory != null)
            {
                OperationHistory.CancelTransaction();
            }
        }


        /// <summary>
        ///   gpフݤA_
        /// </summary>
        ///   Operation gpフݤAuIܬO|IOperationExecutedItKCİ
        ///   g饼@jޒoAj]IODޒ故J戣ベ@jF
        public OperationHistory OperationHistory
        {
            get { return m_OperationHistory; }
            set { m_OperationHistory = value; }
        }

        /*!
          @brief  Parameter WۋbndP。
          @param name CTパラメータ名
          @return dsの撼蜅つゐCThParameter ひPtyC。
         */
        public virtual string NameConvert(string name)
        {
            // Identity mapping; an override can turn a parameter name into another name.
            return name;
        }


        /// <summary>
        ///   Component パラメータ㢙狾
        /// </summary>
        /// <param name="item">パラメータ@得{¨t Component L@jTreeItem</param>
        /// <param name="name">パラメータ名</param>
        /// <param name="value">それでもパラメータq</param>
        public virtual void SetValue(ComponentTreeItem item, string name, string value)
        {
            // Only the item's target component is used to look up the parameter.
            Component component = item.Target;

            // 存在ェҤ@战\ェ
            if (!component.Parameters.ContainsKey(name))
            {
                // An unknown name is ignored: no operation is created, recorded or announced.
                return;
            }

            SetParameterOperation setParameterOperation = null;
            setParameterOperation = new SetParameterOperation(component.Parameters, name, value);
            // The operation runs before it is reported, so the history only receives operations
            // that have already been applied.
            setParameterOperation.Execute();
            OnOperationExecuted(setParameterOperation);
        }


        /// <summary>
        ///   Component ú㢙狾
        /// </summary>
        /// <param name="parentItem">ܤ@ТEComponentItem</param>
        /// <param name="item">㢙狾ComponentItem</param>
        public void RemoveComponent(ComponentTreeItem parentItem, ComponentTreeItem item)
        {
            // 缓Ҥ|箬z委L
            if (m_IsAction)
            {
                // Returns early while AddItem(Component) is building items.
                return;
            }

            // T摩欢コ
            SaveExpansion(item.Target, item.Expanded);


            // R埆
            RemoveComponentOperation removeComponentOperation = null;
            // The expansion state was saved just before this, so a later AddComponent or AddItem
            // for the same component restores it.
            removeComponentOperation = new RemoveComponentOperation(new Component[] { item.Target });
            removeComponentOperation.Execute();
            OnOperationExecuted(removeComponentOperation);
        }

        /// <summary>
        ///   Component ǹ[{j
        /// </summary>
        /// <param name="parentItem">ܤ@ТEComponentItem</param>
        /// <param name="item">[{jComponentItem</param>
        ///
        /// @li:eComponent Wい方
        /// @li:家fTreeNDOE_Mi氡Wい方
        public void AddComponent(ComponentTreeItem parentItem, ComponentTreeItem item)
        {
            // 缓Ҥ|箬z委L
            if (m_IsAction)
            {
                return;
            }


            // wい骆
            ComponentTreeItem nextSiblingItem = item.NextSibling as ComponentTreeItem;
            // The insertion point comes from the tree: the item must already sit under its parent,
            // and its next tree sibling decides where the component goes among the model's
            // children.
            Component parentComponent = null;
            Component nextSiblingComponent = null;

            // wい骅氦Х
            parentComponent = parentItem.Target;
            // wい豭氦Х_
            nextSiblingComponent = (nextSiblingItem != null) ? nextSiblingItem.Target : null;

            // Рム
            InsertComponentOperation insertComponentOperation = null;
            // The index is the next sibling's position in the parent component's Children; for
            // children A, B, C with the item placed before C it is 2, and with no next sibling -1
            // is passed.
            insertComponentOperation = new InsertComponentOperation(parentComponent,
                (nextSiblingComponent != null) ? parentComponent.Children.IndexOf(nextSiblingComponent) : -1, new Component[] { item.Target });
            insertComponentOperation.Execute();
            // After the insert, the item's Expanded flag is taken from the saved state, false if
            // none was saved.
            OnOperationExecuted(insertComponentOperation);

            // dsのしUe
            item.Expanded = GetExpansion(item.Target);
        }


        /// <summary>
        ///   Component 虫禣
        /// </summary>
        /// <param name="component">@T Component</param>
        public void RemoveItem(Component component)
        {
            ComponentTreeItem parentItem = null;
            ComponentTreeItem item = null;


            // Searches all root items depth-first; a component with no tree item is ignored and
            // Updated is not raised.
            item = FindTreeItem(component);
            if (item == null)
            {
                return;
            }

            // T摩欢コ
            SaveExpansion(item.Target, item.Expanded);


            // TreeNDOE_虫誊ΜΤ
            parentItem = item.Parent;
            // 萦Τ禣
            parentItem.Children.Remove(item);


            // Raised only after the item has been detached from its parent's children.
            OnUpdated();
        }


        /// <summary>
        ///   Component 虫禣
        /// </summary>
        /// <param name="component">@T Component</param>
        public void AddItem(Component component)
        {
            // 碭mTreeItemオゑ_豭mTreeItemオゑM
            ComponentTreeItem parentItem = null;
            ComponentTreeItem nextSiblingItem = null;
            // 虫誊淼TreeItem
            ComponentTreeItem item = null;

            // 碭mComponent
            Component nextSiblingComponent = null;


            // wい骲`Γ豭Φ氦Р|Q[{J
            parentItem = FindTreeItem(component.Parent);
            // Without a tree item for the parent component nothing is added.
            if (parentItem == null)
            {
                return;
            }



            // TreeItemオゑ
            nextSiblingComponent = NextSiblingComponent(component);
            // The next sibling is searched only within the parent item's subtree; it is null when
            // the component is the last child.
            nextSiblingItem = FindTreeItem(parentItem, nextSiblingComponent);


            // MnΜ骟ㄧNぃ[{J
            if (nextSiblingItem != null)
            {
                if (nextSiblingItem.Target != nextSiblingComponent)
                {
                    return;
                }
            }


            // Every early return inside the try still resets the flag through finally, but skips
            // the Updated event after it.
            m_IsAction = true;
            try
            {
                // TreeItemNDOE
                item = CreateTreeItem(component);
                // An override of CreateTreeItem may return null, in which case nothing is added.
                if (item == null)
                {
                    return;
                }

                // TreeItemn1蕹{J
                if (InsertItem(parentItem, nextSiblingItem, item) == false)
                {
                    return;
                }


                // [{J弄joЪ院
                foreach (Component child in component.Children)
                {
                    // [{J
                    if (AddItem(item, null, child) == false)
                    {
                        // If a descendant cannot be inserted, the item just added is detached
                        // again, taking the descendants already placed under it along, so no
                        // partial subtree stays in the tree.
                        RemoveItem(item);
                        return;
                    }
                }


                // dsのしUe
                item.Expanded = GetExpansion(item.Target);


            }
            finally
            {
                m_IsAction = false;
            }

            // Reached only when the item and all its descendants were inserted.
            OnUpdated();
        }



        /// <summary>
        ///   Component [{J
        /// </summary>
        /// <returns>T [{J・(逛p]</returns>
        /// <param name="parentItem">@T Component 裆 ComponentTreeItem</param>
        /// <param name="nextSiblingItem">[{J弄jオゑT豭 ComponentTreeItem</param>
        /// <param name="component">Tオゑ[{Jパ Component</param>
        protected bool AddItem(ComponentTreeItem parentItem, ComponentTreeItem nextSiblingItem, Component component)
        {
            // T Component 裆 TreeItem
            ComponentTreeItem item = null;


            // T[m
            item = CreateTreeItem(component);
            // A null item counts as success: this component and its whole subtree are skipped
            // without failing the caller.
            if (item == null)
            {
                return true;
            }

            // [{J1蕹T
            if (InsertItem(parentItem, nextSiblingItem, item) == false)
            {
                // Failures only propagate; undoing the partial insert is left to the public
                // AddItem.
                return false;
            }

            // ObjectTree[{J
            foreach (Component child in component.Children)
            {
                // [{J
                if (AddItem(item, null, child) == false)
                {
                    // Children are always appended with no next sibling, so they keep the order of
                    // the component's Children.
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        ///   ComponentTreeItem [m
        /// </summary>
        ///   Tookm ComponentTreeItem k弦螈鹭涐暄iし
        /// <param name="component">[mオゑ Component</param>
        protected virtual ComponentTreeItem CreateTreeItem(Component component)
        {
            // Override point; a subclass may return a derived item or null.
            return new ComponentTreeItem(component);
        }

        /// <summary>
        ///   ComponentTreeItem z@@Τ_Ю
        /// </summary>
        ///   ΤoΪま Component 萦Τ_ComponentTreeItem
        /// <param name="component">ΤD Component</param>
        protected ComponentTreeItem FindTreeItem(Component component)
        {
            ComponentTreeItem foundItem = null;
            ComponentTreeItem result = null;


            // 盎ντC
            foreach (ComponentTreeItem item in Items)
            {
                // Τ
                foundItem = FindTreeItem(item, component);
                // The first match in root order wins; each root is searched in pre-order.
                if (foundItem != null)
                {
                    result = foundItem;
                    break;
                }
            }

            // T禣
            return result;
        }

        /// <summary>
        ///   ComponentTreeItem 蛰 Str9 萏
        /// </summary>
        ///   Τ item 萏Τ Component ComponentTreeItemC
        /// <param name="item">Τ]ComponentTreeItem</param>
        /// <param name="component">ΤD Component</param>
        protected ComponentTreeItem FindTreeItem(ComponentTreeItem item, Component component)
        {
            // Pre-order: the item itself is compared with == before its children, so the work
            // grows with the size of the subtree searched.
            ComponentTreeItem foundItem = null;


            // F面坝j肚_盎ντ
            if (item.Target == component)
            {
                return item;
            }

            // 盎ντサ
            foreach (ComponentTreeItem child in item.Children)
            {
                // ヘ
                foundItem = FindTreeItem(child, component);
                if (foundItem != null)
                {
                    return foundItem;
                }
            }

            // 兜するぽ]
            return null;
        }


        /// <summary>
        ///   ComponentTreeItem [{J
        /// </summary>
        ///   Tookm item 萦ΤJ parent 萦ΤB nextSibling 萦Τ豭
        ///   逛p豭]nextSibling 莰Way]C
        /// <returns>T [{J・(逛p]</returns>
        /// <param name="parentItem">T ComponentTreeItem 萦Τ</param>
        /// <param name="nextSiblingItem">[{J弄jB豭 ComponentTreeItem]莰ЫaybЦgC</param>
        /// <param name="item">T [{J弄 ComponentTreeItem</param>
        protected bool InsertItem(ComponentTreeItem parentItem, ComponentTreeItem nextSiblingItem, ComponentTreeItem item)
        {
            // 萦Τ bì壳

            // wい天
            if (nextSiblingItem != null)
            {
                // mwい骲`Γ弘奔
                int index = parentItem.Children.IndexOf(nextSiblingItem);

                // MncwV骇I
                if (index < 0)
                {
                    // A next sibling that is not a direct child of parentItem fails without
                    // inserting; otherwise, with children A, B and B as next sibling at index 1,
                    // the item is inserted at 1, giving A, item, B.
                    return false;
                }

                // wい骸［{Jnそ
                parentItem.Children.Insert(index, item);
            }

            else
            {
                // ［{J厩`Γ嘲膏[{J
                parentItem.Children.Add(item);
            }

            // With no next sibling the item was appended at the end.
            return true;
        }

        /// <summary>
        ///   ComponentTreeItem 蛰
        /// </summary>
        ///   Tookm item F Component 30m
        /// <param name="item">T ComponentTreeItem</param>
        protected void RemoveItem(ComponentTreeItem item)
        {
            // T Component 裆 ComponentTreeItem
            ComponentTreeItem parentItem = item.Parent;


            // 掏U
            parentItem.Children.Remove(item);
        }


        /// <summary>
        ///   wい烺m Component  Component ㄏノ
        /// </summary>
        ///   逛p砞wい烺m Component Nゲ null ^ǡC
        /// <param name="component"> Component</param>
        protected Component NextSiblingComponent(Component component)
        {
            // The component must have a parent, because the parent's Children list is read.
            Component parentComponent = component.Parent;
            int index = -1;


            // TCi骲`Γ弘奔]MncwV
            index = parentComponent.Children.IndexOf(component);
            // IndexOf gives -1 when the component is not among its parent's children, and then no
            // sibling is returned.
            if (index < 0)
            {
                return null;
            }


            // wい mChildrenC
            if (index + 1 < parentComponent.Children.Count)
            {
                // With Children A, B, C and component B at index 1, 2 < 3 gives C; for C at index
                // 2 the test 3 < 3 fails and null is returned.
                return parentComponent.Children[index + 1];
            }

            // 兜wい bLkビ ComponentC
            return null;
        }


        /// <summary>
        /// ql礶jWh
        /// </summary>
        /// <param name="operation">qlAbstractOperation 拊物妞i</param>
        protected void OnOperationExecuted(Operation operation)
        {
            // The operation is recorded before handlers run, so they see a history that already
            // contains it.
            if (OperationHistory != null)
            {
                OperationHistory.AddOperation(operation);
            }

            OnOperationExecuted(new OperationExecutedEventArgs(operation));
        }

        /// <summary>
        /// ql礶jWh
        /// </summary>
        protected virtual void OnOperationExecuted(OperationExecutedEventArgs e)
        {
            if (m_OnOperationExecuted != null)
            {
                // Handlers run synchronously on the calling thread, after the operation has
                // executed.
                m_OnOperationExecuted(this, e);
            }
        }


        /// <summary>
        /// Xe}l料祇jWh
        /// </summary>
        protected void OnUpdated()
        {
            OnUpdated(new EventArgs());
        }

        /// <summary>
        /// Xe}l料祇jWh
        /// </summary>
        private void OnUpdated(EventArgs e)
        {
            // The field is null while nobody is subscribed.
            if (m_OnUpdated != null)
            {
                m_OnUpdated(this, e);
            }
        }



        private void m_Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove change Adapter; other actions such as Replace or Reset leave it
            // as it is.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    foreach (ComponentTreeItem i in e.OldItems)
                    {
                        i.Adapter = null;
                    }
                    break;

                case NotifyCollectionChangedAction.Add:
                    foreach (ComponentTreeItem i in e.NewItems)
                    {
                        i.Adapter = this;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each root subtree is disposed in turn, depth-first.
        /// </summary>
        private void DisposeItems(ComponentTreeItemCollection Items)
        {
            foreach (ComponentTreeItem item in Items)
            {
                DisposeItems(item);
            }
        }

        /// <summary>
        /// Children are disposed before their parent; the cast throws InvalidCastException if an
        /// item does not implement IDisposable.
        /// </summary>
        private void DisposeItems(ComponentTreeItem item)
        {
            foreach (ComponentTreeItem childItem in item.Children)
            {
                DisposeItems(childItem);
            }

            ((IDisposable)item).Dispose();
        }

        private void SaveExpansion(Component Component, bool Expand)
        {
            // The indexer overwrites any earlier entry, so only the latest state per component is
            // kept.
            this.m_ItemExpanded[Component] = Expand;
        }

        private bool GetExpansion(Component Component)
        {
            bool bRet = false;

            // A component with no saved state defaults to collapsed.
            if (this.m_ItemExpanded.ContainsKey(Component))
            {
                bRet = this.m_ItemExpanded[Component];
            }

            return bRet;
        }


    }


}
