/*
 * Removes sibling components from their shared parent's Children and can put them back where they
 * were. The constructor rejects null items, drops duplicates, requires a common parent, and seeds
 * each component's recorded index with -1. ExecuteInternal records each component's position just
 * before removing it. RollbackInternal reinserts the components in reverse order at those
 * positions, skips any that are still -1, and then clears the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.SoundFoundation.Operations;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// 指定されたオブジェクトを <see cref="Component.Children" /> コレクションから削除するための操作オブジェクトを表します。
    /// </summary>
    public class RemoveComponentOperation : OperationImpl
    {
        /// <summary>
        /// Components in first-seen order with duplicates removed. This order sets the removal
        /// order, and reversed, the reinsertion order.
        /// </summary>
        List<Component> _components = new List<Component>();

        //プロパティ。
        public IEnumerable<Component> Components
        {
            get { return _components; }
        }
        #region フィールド
        /// <summary>
        /// The index each component had when it was removed, or -1 until Execute removes it.
        /// </summary>
        Dictionary<Component, int> _index = new Dictionary<Component, int>();
        Component _ownerComponent;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// <see cref="RemoveComponentOperation" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="component">
        /// 所有者の <see cref="Component.Children" /> コレクションから削除する <see cref="Component" /> オブジェクト。
        /// </param>
        public RemoveComponentOperation(Component component)
            : this(new Component[] { component })
        {
        }

        /// <summary>
        /// <see cref="RemoveComponentOperation" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="components">
        /// 所有者の <see cref="Component.Children" /> コレクションから削除する <see cref="Component" /> オブジェクトのコレクション。
        /// </param>
        public RemoveComponentOperation(IEnumerable<Component> components)
        {
            if (components == null)
            {
                throw new ArgumentNullException("components");
            }

            Component ownerComponent = null;

            foreach (Component c in components)
            {
                if (c == null)
                {
                    // 無効なコンポーネント
                    throw new ArgumentException("invalid argument");
                }

                // 重複は無視する
                if (_index.ContainsKey(c))
                {
                    continue;
                }

                // Each new component's parent is compared with the parent recorded for the
                // previous one.
                if (ownerComponent != null && ownerComponent != c.Parent)
                {
                    throw new ArgumentException("each component must have a same parent");
                }

                this._components.Add(c);
                _index.Add(c, -1);
                ownerComponent = c.Parent;
            }

            // Only the last recorded parent is checked here. Empty input passes with a null owner.
            if (0 < _components.Count && ownerComponent == null)
            {
                throw new ArgumentException("each component must have a same parent");
            }

            _ownerComponent = ownerComponent;
        }
        #endregion

        #region メソッド

        /// <summary>
        /// このオブジェクトの実行処理を行います。
        /// </summary>
        /// <returns>
        /// 正常に実行された場合に true を返します。
        /// このメソッドが呼ばれた後に <see cref="OperationImpl.IsExecuted" /> プロパティの返す値は、true であることが保証されています。
        /// </returns>
        protected override bool ExecuteInternal()
        {
            try
            {
                foreach (var c in _components)
                {
                    // The position is looked up at removal time, after earlier removals. For
                    // children A,B,C, removing A then C records A=0 and C=1, because C has already
                    // shifted left.
                    int index = c.Parent.Children.IndexOf(c);

                    if (index < 0)
                    {
                        // A component that is no longer among its parent's children stops the
                        // loop, and the catch then handles the removals already made.
                        throw new Exception("expected error");
                    }

                    _index[c] = index;

                    c.Parent.Children.RemoveAt(index);
                }
            }
            catch
            {
                // Reinserts the components removed before the failure. Components not yet reached
                // still hold -1, so they are skipped.
                this.RollbackInternal();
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
            // Reverse order rebuilds the list correctly. With A=0, C=1 and children [B], inserting
            // C at 1 gives [B,C], then A at 0 gives [A,B,C]. Forward order would give [A,C,B].
            int i = _components.Count - 1;

            // 挿入する順番が前後すると、
            // 元に戻しても、一意にならなくなってしまう可能性がある為、
            // 逆順に挿入する。
            while (0 <= i)
            {
                Component c = _components[i];

                // 削除位置が記録されていなければスキップ
                if (!_index.ContainsKey(c))
                {
                    i--;
                    continue;
                }

                int index = _index[c];

                // An index beyond the current count is skipped. An index equal to the count is
                // still allowed and appends.
                if (_ownerComponent.Children.Count < index)
                {
                    i--;
                    continue;
                }

                // -1 marks a component that Execute never removed.
                if (index < 0)
                {
                    i--;
                    continue;
                }

                // ここまで次に続けば、そのコンポーネントは挿入してもよい。
                _ownerComponent.Children.Insert(_index[c], c);
                i--;
            }

            // 一時変数内容クリア。
            _index.Clear();

            // Because the record has been cleared, a second rollback without a new Execute skips
            // every component.
            return true;
        }
        #endregion
    }
}
