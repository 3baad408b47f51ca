using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.SoundFoundation.Operations;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// <see cref="Component" /> オブジェクトを <see cref="Component.Children" /> コレクションに挿入するための操作オブジェクトを表します。
    /// </summary>
    public class InsertComponentOperation : OperationImpl
    {
        #region プロパティ

        /// <summary>
        /// ターゲットとなる <see cref="Component" /> オブジェクトを取得します。
        /// </summary>
        public Component Target
        {
            get { return _target; }
        }

        /// <summary>
        /// 挿入するインデックスを取得します。
        /// </summary>
        /// <value>
        /// 挿入するインデックスを取得します。
        /// 0 から <see cref="Component.Children" /> のカウント数に相当する値までの範囲になくてはなりません。
        /// </value>
        public int InsertIndex
        {
            get { return _insertIndex; }
        }

        /// <summary>
        /// 挿入する <see cref="Component" /> オブジェクトのコレクションを取得します。
        /// </summary>
        public IEnumerable<Component> Components
        {
            get { return _components; }
        }
        #endregion

        #region フィールド
        private Component _target;
        private int _insertIndex;
        private Component[] _components;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// <see cref="InsertComponentOperation" /> クラスの新しいインスタンスをコレクションの末尾に単一のコンポーネントを挿入するものとして初期化します。
        /// </summary>
        /// <param name="target">
        /// ターゲットとなる <see cref="Component" /> オブジェクト。
        /// </param>
        /// <param name="component">
        /// 挿入する <see cref="Component" /> オブジェクト。
        /// </param>
        public InsertComponentOperation(Component target, Component component) :
            this(target, -1, component)
        {
        }

        /// <summary>
        /// <see cref="InsertComponentOperation" /> クラスの新しいインスタンスを単一のコンポーネントを挿入するものとして初期化します。
        /// </summary>
        /// <param name="target">ターゲットとなる <see cref="Component" /> オブジェクト。</param>
        /// <param name="insertIndex">
        /// 挿入開始インデックス。
        /// 0 から <see cref="Component.Children" /> のカウント数に相当する値までの範囲になくてはなりません。
        /// ただし、-1 が指定された場合は、コレクションの末尾にコンポーネントを挿入するものとして初期化されます。
        /// </param>
        /// <param name="component">
        /// 挿入する <see cref="Component" /> オブジェクト。
        /// </param>
        public InsertComponentOperation(Component target, int insertIndex, Component component)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            // -1 means append, and any lower value is rejected.
            if (insertIndex < -1)
            {
                throw new ArgumentException("insertIndex must not be less than -1.");
            }
            // An index equal to Children.Count is allowed and appends.
            if (target.Children.Count < insertIndex)
            {
                throw new ArgumentException("insertIndex must be less than target.Children.Count.");
            }
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }
            // A component that already has a parent is rejected.
            if (component.Parent != null)
            {
                throw new ArgumentException("component must not have a parent");
            }

            _target = target;
            // Append is resolved to the current count here, not at Execute. For example, with 3
            // children, -1 becomes 3 even if more children are added before Execute.
            _insertIndex = (insertIndex == -1) ? target.Children.Count : insertIndex;
            _components = new Component[] { component };
        }

        /// <summary>
        /// <see cref="InsertComponentOperation" /> クラスの新しいインスタンスを指定されたコレクションを挿入するものとして初期化します。
        /// </summary>
        /// <param name="target">ターゲットとなる <see cref="Component" /> オブジェクト。</param>
        /// <param name="insertIndex">
        /// 挿入開始インデックス。
        /// 0 から <see cref="Component.Children" /> のカウント数に相当する値までの範囲になくてはなりません。
        /// ただし、-1 が指定された場合は、コレクションの末尾にコンポーネントを挿入するものとして初期化されます。
        /// </param>
        /// <param name="components">
        /// 挿入する <see cref="Component" /> オブジェクトのコレクション。
        /// </param>
        public InsertComponentOperation(Component target, int insertIndex, IEnumerable<Component> components)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (insertIndex < -1)
            {
                throw new ArgumentException("insertIndex must not be less than -1.");
            }
            if (insertIndex > target.Children.Count)
            {
                throw new ArgumentException("insertIndex must be less than target.Children.Count.");
            }
            if (components == null)
            {
                throw new ArgumentNullException("components");
            }
            foreach (Component component in components)
            {
                if (component.Parent != null)
                {
                    throw new ArgumentException("component must not have a parent");
                }
            }

            _target = target;
            _insertIndex = (insertIndex == -1) ? target.Children.Count : insertIndex;
            // The collection is copied, so later changes to the caller's sequence do not affect
            // Execute or Rollback.
            _components = components.ToArray();
        }
        #endregion

        #region メソッド

        /// <summary>
        /// このオブジェクトの実行処理を行います。
        /// </summary>
        /// <returns>
        /// 正常に実行された場合に true を返します。
        /// このメソッドが呼ばれた後に <see cref="OperationImpl.IsExecuted" /> プロパティの返す値は、元に戻す場合を除き true になることが保証されています。
        /// </returns>
        protected override bool ExecuteInternal()
        {
            // Components go into consecutive positions and keep their order. For example, index 1
            // with [X, Y] puts X at 1 and Y at 2.
            int index = _insertIndex;

            foreach (Component component in _components)
            {
                _target.Children.Insert(index, component);
                index++;
            }

            return true;
        }

        /// <summary>
        /// このオブジェクトの実行により行われた処理を、実行前の状態に戻します。
        /// </summary>
        /// <returns>
        /// 正常に実行前の状態に戻せた場合に true を返します。
        /// このメソッドが呼ばれた後に <see cref="OperationImpl.IsExecuted" /> プロパティの返す値は、false であることが保証されています。
        /// </returns>
        protected override bool RollbackInternal()
        {
            foreach (Component component in _components)
            {
                // Each component is removed from its current parent, which is the target only if
                // nothing has moved it since Execute.
                component.Parent.Children.Remove(component);
            }

            return true;
        }
        #endregion
    }
}
