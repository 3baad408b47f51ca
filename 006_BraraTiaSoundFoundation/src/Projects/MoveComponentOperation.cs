/*
 * Reorders components within a single parent's Children as an undoable operation. Each constructor
 * checks that all moved components share one parent and turns its target into an index, resolving
 * -1 or the target component's position at construction time. ExecuteInternal records each
 * component's current index in undoData before moving it. RollbackInternal moves the components
 * back to those indices, then clears them, so a rollback only undoes the most recent execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// コンポーネントの階層構造を変更するオペレーションクラスです
    /// </summary>
    public class MoveComponentOperation : OperationImpl
    {
        Component[] targetComponents;
        /// <summary>
        /// Stays -1 only when the collection constructor receives no components and so has no
        /// parent.
        /// </summary>
        int targetIndex = -1;
        Component parent;
        /// <summary>
        /// Holds each component's index from before a move. Rollback moves only the
        /// components found here.
        /// </summary>
        Dictionary<Component,int> undoData = new Dictionary<Component,int>();

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <remarks>
        /// componentを対象のインデックスの位置に移動を行うオペレーションクラスのインスタンスを構築します。
        /// </remarks>
        /// <param name="component">移動を行う対象のコンポーネントオブジェクト</param>
        /// <param name="targetIndex">移動先の位置　-1でインデックスの末尾</param>
        public MoveComponentOperation(Component component, int targetIndex)
        {
            if (component == null)
                throw new ArgumentNullException("component");

            if(component.Parent == null)
                throw new ArgumentException("component must have a parent.");
            
            // Besides -1, only indices of existing children are accepted: with 3 children, 0 to 2
            // are valid and 3 throws. A -1 then becomes Count, here 3, meaning the end.
            if (targetIndex != -1 && (targetIndex < -1 || component.Parent.Children.Count <= targetIndex))
                throw new ArgumentOutOfRangeException("targetIndex");

            this.targetComponents = new Component[] { component };
            this.parent = component.Parent;
            this.targetIndex = (-1 != targetIndex) ? targetIndex : this.parent.Children.Count;
        }

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <remarks>
        /// componentを対象のtargetComponentの位置に移動を行うオペレーションクラスのインスタンスを構築します。
        /// </remarks>
        /// <param name="component">移動を行う対象のコンポーネントオブジェクト</param>
        /// <param name="targetComponent">移動先のコンポーネントオブジェクト</param>
        public MoveComponentOperation(Component component, Component targetComponent)
        {
            if (component == null)
                throw new ArgumentNullException("component");

            if (component.Parent == null)
                throw new ArgumentException("component.Parent is invalid.");

            if (targetComponent == null)
                throw new ArgumentNullException("targetComponent");

            if (targetComponent.Parent != component.Parent)
                throw new ArgumentException("targetComponent.Parent is invalid.");

            this.targetComponents = new Component[] { component };
            this.parent = component.Parent;
            // The index is fixed now, so if the children are reordered before execution the move
            // still goes to this position rather than to wherever targetComponent then sits.
            this.targetIndex = this.parent.Children.IndexOf(targetComponent);
        }

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <remarks>
        /// componentsを対象のインデックスの位置に移動を行うオペレーションクラスのインスタンスを構築します。
        /// </remarks>
        /// <param name="components">移動を行う対象のコンポーネントオブジェクトコレクション</param>
        /// <param name="targetIndex">移動先の位置　-1でインデックスの末尾</param>
        public MoveComponentOperation(IEnumerable<Component> components, int targetIndex)
        {
            if (components == null)
                throw new ArgumentNullException("components");
            
            // Each component's parent is compared with the first one seen; an empty sequence
            // leaves parent null.
            Component parent = null;
            foreach (var component in components)
            {
                if (component.Parent == null)
                    throw new ArgumentException("all components must have a same parent.");

                if (parent != null && parent != component.Parent)
                    throw new ArgumentException("all components must have a same Parent.");

                parent = component.Parent;
            }

            // Unlike the single-component constructor, this check lets targetIndex equal
            // Children.Count: with 3 children, 3 is accepted.
            if (targetIndex < -1 || (parent != null && parent.Children.Count < targetIndex))
                throw new ArgumentOutOfRangeException("targetIndex.");

            this.targetComponents = components.ToArray();
            this.parent = parent;

            // With no components there is no parent to resolve against, so the index stays -1.
            if (parent == null)
            {
                this.targetIndex = -1;
                return;
            }

            this.targetIndex = (-1 != targetIndex) ? targetIndex : parent.Children.Count;
        }

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <remarks>
        /// componentsを対象のtargetComponentの位置に移動を行うオペレーションクラスのインスタンスを構築します。
        /// </remarks>
        /// <param name="components">移動を行う対象のコンポーネントオブジェクトコレクション</param>
        /// <param name="targetComponent">移動先のコンポーネントオブジェクト</param>
        public MoveComponentOperation(IEnumerable<Component> components, Component targetComponent)
        {
            if (components == null)
                throw new ArgumentNullException("components");

            if (targetComponent == null)
                throw new ArgumentNullException("targetComponent");

            if (targetComponent.Parent == null)
                throw new ArgumentException("targetComponent must have a parent.");

            // An empty sequence passes this loop, leaving targetComponents empty but with a valid
            // parent and index.
            foreach (var component in components)
            {
                if (targetComponent.Parent != component.Parent)
                    throw new ArgumentException("component.Parent must be targetComponent.Parent.");
            }

            this.targetComponents = components.ToArray();
            this.parent = targetComponent.Parent;
            this.targetIndex = parent.Children.IndexOf(targetComponent);
        }
        
        /// <summary>
        /// 移動先のターゲットインデックスを取得します。
        /// </summary>
        public int TargetIndex
        {
            get { return this.targetIndex; }
        }

        /// <summary>
        /// 移動を行うコンポーネントを取得します。
        /// </summary>
        public IEnumerable<Component> Components
        {
            get { return this.targetComponents;  }
        }

        /// <summary>
        /// MoveComponentOperationの実行処理を行います
        /// </summary>
        protected override bool ExecuteInternal()
        {
            try
            {
                // A single component goes through the single-item Move overload; several go
                // through the overload that takes the whole array.
                if (1 == this.targetComponents.Length)
                {
                    this.undoData[this.targetComponents[0]] = this.parent.Children.IndexOf(this.targetComponents[0]);
                    this.parent.Children.Move(this.targetComponents[0], this.targetIndex);
                }
                else
                {
                    // All indices are recorded before the move, since moving the group changes the
                    // positions of the others.
                    foreach (var component in this.targetComponents)
                        this.undoData[component] = this.parent.Children.IndexOf(component);

                    this.parent.Children.Move(this.targetComponents, this.targetIndex);
                }
            }
            catch
            {
                // If a move throws, the recorded indices are discarded, so a later rollback moves
                // nothing; the method still returns true.
                this.undoData.Clear();
            }

            return true;
        }
        
        /// <summary>
        /// MoveComponentOperationのロールバック処理を行います
        /// </summary>
        protected override bool RollbackInternal()
        {
            // Children events are suspended around the restoring moves and resumed once all of
            // them are done.
            this.parent.Children.SuspendEvent();

            // Components are restored from last to first, each moved back to the index recorded
            // for it; any without a record are skipped.
            for (int i = this.targetComponents.Length - 1; 0 <= i; --i)
            {
                var component = this.targetComponents[i];

                if (!this.undoData.ContainsKey(component))
                    continue;

                this.parent.Children.Move(component, this.undoData[component]);
            }

            this.parent.Children.ResumeEvent();

            // Clearing leaves nothing to undo until the next execute records fresh indices.
            this.undoData.Clear();

            return true;
        }
    }
}
