using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.SoundFoundation.Operations;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// <see cref="IComponentBindable" /> オブジェクトへ <see cref="IComponentBinding" /> オブジェクトを追加するための操作オブジェクトを表します。
    /// </summary>
    public class AddComponentBindingOperation : OperationImpl
    {
        #region プロパティ

        /// <summary>
        /// 追加する <see cref="IComponentBinding" /> オブジェクトのコレクションを取得します。
        /// </summary>
        public IEnumerable<IComponentBinding> Bindings
        {
            get { return _bindings; }
        }

        /// <summary>
        /// ターゲットとなる <see cref="IComponentBindable" /> オブジェクトを取得します。
        /// </summary>
        public IComponentBindable Target
        {
            get { return _target; }
        }
        #endregion

        #region フィールド
        private IComponentBindable _target;
        private IComponentBinding[] _bindings;
        /// <summary>
        /// -1 means append. Only the constructor that takes an index sets any other value.
        /// </summary>
        private int _bindingsIndex = -1;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="AddComponentBindingOperation" /> クラスの新しいインスタンスをコレクションの末尾に <see cref="IComponentBinding" /> を一つ挿入するものとして初期化します。
        /// </summary>
        /// <param name="target">ターゲットとなる <see cref="IComponentBindable" /> オブジェクト。</param>
        /// <param name="binding">挿入する <see cref="IComponentBinding" /> オブジェクト。</param>
        public AddComponentBindingOperation(IComponentBindable target, IComponentBinding binding)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (binding == null)
            {
                throw new ArgumentNullException("binding");
            }
            // Both single-binding constructors reject a binding without a TargetFilePath.
            if (binding.TargetFilePath == null)
            {
                throw new ArgumentException("binding.TargetFilePath must not e null.");
            }

            _target = target;
            _bindings = new IComponentBinding[] { binding };
        }

        /// <summary>
        /// <see cref="AddComponentBindingOperation" /> クラスの新しいインスタンスを指定位置に <see cref="IComponentBinding" /> を一つ挿入するものとして初期化します。
        /// </summary>
        /// <param name="target">ターゲットとなる <see cref="IComponentBindable" /> オブジェクト。</param>
        /// <param name="binding">挿入する <see cref="IComponentBinding" /> オブジェクト。</param>
        /// <param name="index">挿入するコレクション中オブジェクトの位置。</param>
        public AddComponentBindingOperation(IComponentBindable target, IComponentBinding binding, int index)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (binding == null)
            {
                throw new ArgumentNullException("binding");
            }
            if (binding.TargetFilePath == null)
            {
                throw new ArgumentException("binding.TargetFilePath must not e null.");
            }

            _bindingsIndex = index;
            _target = target;
            _bindings = new IComponentBinding[] { binding };
        }

        /// <summary>
        /// <see cref="AddComponentBindingOperation" /> クラスの新しいインスタンスをコレクションの末尾に <see cref="IComponentBinding" /> を複数挿入するものとして初期化します。
        /// </summary>
        /// <param name="target">ターゲットとなる <see cref="IComponentBindable" /> オブジェクト。</param>
        /// <param name="bindings">挿入する <see cref="IComponentBinding" /> オブジェクトのコレクション。</param>
        public AddComponentBindingOperation(IComponentBindable target, IEnumerable<IComponentBinding> bindings)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (bindings == null)
            {
                throw new ArgumentNullException("bindings");
            }

            // Each binding is cast to Component here, so a binding that is not a Component throws
            // InvalidCastException. A binding that already has a parent is rejected.
            foreach (Component c in bindings)
            {
                if (c.Parent != null)
                {
                    throw new ArgumentException("component must not have a parent");
                }
            }
            _target = target;
            _bindings = bindings.ToArray();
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
            for (int i = 0; i < _bindings.Length; i++)
            {
                IComponentBinding binding = _bindings[i];

                // The index is set only by the constructor that takes one binding, so Insert runs
                // for at most one binding.
                if (_bindingsIndex < 0)
                {
                    _target.Bindings.Add(binding);
                    continue;
                }

                _target.Bindings.Insert(_bindingsIndex, binding);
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
            foreach (IComponentBinding binding in _bindings)
            {
                // Bindings are removed by value, so each one is found wherever it now sits in the
                // collection.
                _target.Bindings.Remove(binding);
            }

            return true;
        }
        #endregion
    }
}
