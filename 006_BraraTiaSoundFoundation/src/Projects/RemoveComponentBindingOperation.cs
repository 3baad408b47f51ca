/*
 * Removes a set of bindings from an IComponentBindable's Bindings list as an undoable operation.
 * The constructor rejects nulls, drops duplicates and records each binding with index -1.
 * ExecuteInternal replaces that index with the position each binding had when it was removed.
 * RollbackInternal reinserts the bindings in reverse order at those positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// IComponentBindableオブジェクトからComponentBindingを削除するオペレーションクラスです
    /// </summary>
    public class RemoveComponentBindingOperation : OperationImpl
    {
        IComponentBindable targetObject;
        List<IComponentBinding> bindings = new List<IComponentBinding>();
        Dictionary<IComponentBinding, int> bindingsIndex =  new Dictionary<IComponentBinding, int>();

        public RemoveComponentBindingOperation(IComponentBindable target, IComponentBinding binding)
            : this(target, new IComponentBinding[] {binding })
        {
        }

        public RemoveComponentBindingOperation(IComponentBindable target, IEnumerable<IComponentBinding> bindings)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            if (bindings == null)
                throw new ArgumentNullException("bindings");

            foreach (var b in bindings)
            {
                if (b == null)
                    throw new ArgumentException("invalid argument");

                // Duplicates are skipped so each binding is removed and restored only once.
                if (this.bindingsIndex.ContainsKey(b))
                    continue;

                this.bindings.Add(b);
                this.bindingsIndex.Add(b, -1);
            }

            this.targetObject = target;
        }

        /// <summary>
        /// ComponentBindingを削除する対象のIComponentBindeオブジェクトを取得します。
        /// </summary>
        public IComponentBindable Target
        {
            get { return this.targetObject; }
        }

        /// <summary>
        /// 削除するComponentBindingオブジェクトのリストを取得します。
        /// </summary>
        public IEnumerable<IComponentBinding> Bindings
        {
            get { return this.bindings; }
        }

        /// <summary>
        /// OerationImplの実行処理を行います
        /// </summary>
        protected override bool ExecuteInternal()
        {
            try
            {
                foreach (var binding in this.bindings)
                {
                    var index = this.targetObject.Bindings.IndexOf(binding);
                    // A binding missing from the list throws, and the catch rolls back whatever
                    // was already removed in this run.
                    if (0 > index)
                        throw new Exception("expected error");
                        
                    this.bindingsIndex[binding] = index;
                    this.targetObject.Bindings.RemoveAt(index);
                }
            }
            catch
            {
                // Bindings not reached before the failure still hold -1 and are skipped by the
                // rollback's range check; ExecuteInternal still returns true.
                this.RollbackInternal();
            }

            return true;
        }

        /// <summary>
        /// OperationImplのロールバック処理を行います
        /// </summary>
        protected override bool RollbackInternal()
        {
            // Reinserting in reverse makes each recorded index, taken after the earlier removals,
            // valid again when used. For example, removing B at 1 and then D at 2 from [A,B,C,D]
            // is undone by inserting D at 2, then B at 1.
            foreach (var binding in this.bindings.Reverse<IComponentBinding>())
            {
                if (!this.bindingsIndex.ContainsKey(binding))
                    continue;

                var index = this.bindingsIndex[binding];
                if (0 <= index && index <= this.targetObject.Bindings.Count)
                    this.targetObject.Bindings.Insert(this.bindingsIndex[binding], binding);
            }

            // Clearing the indices means a second rollback reinserts nothing.
            this.bindingsIndex.Clear();

            return true;
        }
    }
}
