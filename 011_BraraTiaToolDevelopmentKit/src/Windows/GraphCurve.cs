/*
 * Holds an ordered list of keys that forms one curve, and draws, selects, moves and edits those
 * keys. Most operations loop over the keys and forward to each one, often only to selected keys.
 * Rebuild sorts the keys stably by X, clears and relinks PrevKey/NextKey between neighbours, and
 * then rebuilds each key's interval. Set and ChangeSelectedKeyType call Rebuild themselves, but
 * AddKey, RemoveSelection and the Keys setter do not, so the links stay stale until Rebuild runs.
 * Hit testing first tries each key, then samples the curve by binary subdivision, and then tests
 * vertical segments that depend on the NextKey links.
 */
using System;
using System.Collections.Generic;

using BraraTia.ToolDevelopmentKit.Animation.Curve;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// カーブの描画・演算を行うクラスです。
    /// </summary>
    internal class GraphCurve : GraphBase
    {
        // ------------------------------------------------------------
        // Constructors.

        public GraphCurve()
        {
        }

        /// <summary>
        /// Copies through Set, so the new curve holds clones of the source keys, is already sorted
        /// and linked, and shares no key objects with the source.
        /// </summary>
        public GraphCurve(GraphCurve source)
        {
            this.Set(source);
        }

        // ------------------------------------------------------------
        // Public properties.

        /// <summary>
        /// カーブのオプションを取得します。
        /// </summary>
        public GraphOption Option { get { return option; } }

        /// <summary>
        /// Replacing the list swaps the reference only; the new keys have no fresh PrevKey/NextKey
        /// links until Rebuild is called.
        /// </summary>
        public List<GraphKey> Keys { get { return keyList; } set { keyList = value; } }

        /// <summary>
        /// Indexes directly, so on an empty list this and LastKey throw; check HasKey first.
        /// </summary>
        public GraphKey FirstKey { get { return keyList[0]; } set { keyList[0] = value; } }

        public GraphKey LastKey { get { return keyList[keyList.Count - 1]; } set { keyList[keyList.Count - 1] = value; } }

        public bool HasKey { get { return keyList.Count >= 1; } }

        // ------------------------------------------------------------
        // Public Methods.

        public override void Draw(GraphArgsDraw args)
        {
            // ハンドル要素の描画.
            foreach (var key in keyList)
            {
                // Each pass finishes over all keys before the next pass starts, so every handle is
                // drawn before any interval and every key mark is drawn last.
                key.DrawHandle(args);
            }

            // 補間要素の描画.
            foreach (var key in keyList)
            {
                // The curve's own selection state is passed to each key, so interval drawing can
                // differ for a selected curve.
                key.DrawInterval(args, IsSelected);
            }

            // キー要素の描画.
            foreach (var key in keyList)
            {
                key.DrawKey(args);
            }
        }

        public override void MoveSelection(GraphArgsMove args)
        {
            // 選択中のオブジェクトをすべて移動.
            foreach (var key in keyList)
            {
                if (!key.IsSelected)
                {
                    continue;
                }

                // Unselected keys stay where they are, even when the curve itself is selected.
                key.MoveSelection(args);
            }
        }

        public override void OnEndMove(GraphArgsMove args)
        {
            foreach (var key in keyList)
            {
                // Unlike MoveSelection, the end of a move is forwarded to every key, selected or
                // not.
                key.OnEndMove(args);
            }
        }

        public override GraphRectangle GetBoundingBox()
        {
            // With no keys, nothing is merged and the default rectangle is returned as is.
            var rect = new GraphRectangle();

            foreach (var key in this.Keys)
            {
                rect.Merge(key.GetPosition());
            }

            return rect;
        }

        public override GraphRectangle GetSelectedBoundingBox()
        {
            var rect = new GraphRectangle();

            foreach (var key in this.Keys)
            {
                if (!key.IsSelected)
                {
                    continue;
                }

                rect.Merge(key.GetPosition());
            }

            return rect;
        }
        
        /// <summary>
        /// 選択中のキー要素をすべて削除します。
        /// </summary>
        public void RemoveSelection()
        {
            // Selected keys are gathered first because removing from Keys inside its own foreach
            // would invalidate the enumerator.
            var list = new List<GraphKey>();

            foreach (var key in this.Keys)
            {
                if (key.IsSelected)
                {
                    list.Add(key);
                }
            }

            // Example: a non-removable curve with 3 keys, all selected, keeps the first selected
            // key and loses the other 2; if only 2 of the 3 are selected, both are removed.
            var isAllSelected = list.Count == this.Keys.Count;

            for (int i = 0; i < list.Count; i++)
            {
                // 削除不可能なカーブでは、最低1キーは残す.
                if (!this.Option.IsRemovable && isAllSelected && i == 0)
                {
                    continue;
                }

                // Removal does not relink or resort the keys; the remaining neighbours keep their
                // old links until Rebuild.
                this.Keys.Remove(list[i]);
            }
        }

        /// <summary>
        /// 補完要素を再構築します。
        /// </summary>
        public void RebuildInterval()
        {
            foreach (var key in this.keyList)
            {
                key.RebuildInterval();
            }
        }

        /// <summary>
        /// 関係要素を再構築します。
        /// </summary>
        public void RebuildRelation()
        {
            // Links are cleared first because UpdateRelation never writes PrevKey on the first key
            // or NextKey on the last, so old links there would survive.
            this.RemoveRelation();
            this.UpdateRelation();
        }

        /// <summary>
        /// 全要素を再構築します。
        /// </summary>
        public void Rebuild()
        {
            this.SortKeys();
            // Relinking runs after the sort so that PrevKey and NextKey follow X order and not
            // insertion order.
            this.RebuildRelation();
            this.RebuildInterval();
        }

        public void SortKeys()
        {
            // ソートキーが同じなら元キーを先に.
            if (keyXComparison == null)
            {
                // The delegate is created once and cached in a static field shared by every curve.
                keyXComparison = new Comparison<GraphKey>(CompareKeyX);
            }

            // A stable sort keeps keys with equal X in their current order, which decides which of
            // them counts as the previous and which as the next for same-frame vertical segments.
            ListUtility.StableSort(this.Keys, keyXComparison);
        }

        public bool IsEmpty()
        {
            return this.Keys.Count == 0;
        }

        public void SelectAllKeys()
        {
            this.IsSelected = true;

            foreach (var key in this.Keys)
            {
                key.IsSelected = true;
            }
        }

        public GraphKey GetFirstSelectedKey()
        {
            foreach (var key in this.Keys)
            {
                if (key.IsSelected == true)
                {
                    // Returns the first selected key in list order, or null when no key is
                    // selected.
                    return key;
                }
            }

            return null;
        }
        
        public override void UnSelect()
        {
            foreach (var key in this.Keys)
            {
                key.UnSelect();
            }

            this.IsSelected = false;
        }

        public virtual void ChangeSelectedKeyType(Type type)
        {
            // 型変換.
            for (int i = 0; i < Keys.Count; i++)
            {
                var key = Keys[i];

                if (!key.IsSelected)
                {
                    continue;
                }

                if (type == typeof(GraphKeyBool))
                {
                    Keys[i] = new GraphKeyBool();
                    // The replacement key copies its state from the old key through Set. A type
                    // outside these five branches leaves the key unchanged.
                    Keys[i].Set(key);
                }
                else if (type == typeof(GraphKeyHermite))
                {
                    Keys[i] = new GraphKeyHermite();
                    Keys[i].Set(key);
                }
                else if (type == typeof(GraphKeyInt))
                {
                    Keys[i] = new GraphKeyInt();
                    Keys[i].Set(key);
                }
                else if (type == typeof(GraphKeyLinear))
                {
                    Keys[i] = new GraphKeyLinear();
                    Keys[i].Set(key);
                }
                else if (type == typeof(GraphKeyStep))
                {
                    Keys[i] = new GraphKeyStep();
                    Keys[i].Set(key);
                }
            }

            // The new key objects start without links, so Rebuild is needed to sort and relink
            // them.
            this.Rebuild();
        }

        public override bool TryToSelect(GraphArgsSelect args)
        {
            // An empty curve returns false without changing its selection state.
            if (!HasKey)
            {
                return false;
            }

            // 頂点要素.
            bool selected = false;

            foreach (var key in this.Keys)
            {
                if (key.TryToSelect(args))
                {
                    selected = true;

                    // Checking stops at the first key hit, so at most one key is asked to take the
                    // selection.
                    break;
                }
            }

            // カーブ要素.
            if (!selected)
            {
                selected = this.HitCheck(args);
            }

            // 縦線要素.
            if (!selected)
            {
                selected = this.TryToSelectVerticalSegment(args);
            }

            // The result overwrites the curve's selection, so a miss also deselects a curve that
            // was selected before.
            this.IsSelected = selected;

            return selected;
        }

        public void AdjustHandlePosition(GraphArgsDraw args)
        {
            foreach (var key in keyList)
            {
                key.AdjustHandlePosition(args);
            }
        }

        public void Set(GraphCurve source)
        {
            Ensure.Argument.NotNull(source);
            Ensure.Argument.NotNull(source.Keys);

            this.Keys.Clear();

            foreach (var key in source.Keys)
            {
                // Keys are cloned so that later edits to either curve do not affect the other.
                this.Keys.Add((GraphKey) key.Clone());
            }

            this.Option.Set(source.Option);
            this.IsSelected = source.IsSelected;
            // Rebuild sorts and links the cloned keys among themselves.
            this.Rebuild();
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Only curves of exactly the same runtime type can be equal; a subclass instance never
            // equals a base GraphCurve.
            if (other.GetType() != this.GetType())
            {
                return false;
            }
            return this.Equals(other as GraphCurve);
        }

        public override int GetHashCode()
        {
            int hash = 0;

            foreach (var key in this.Keys)
            {
                // XOR does not depend on key order, and two keys with equal hashes cancel each
                // other out.
                hash ^= key.GetHashCode();
            }

            return base.GetHashCode() ^ hash;
        }

        /// <summary>
        /// A key is added only when the curve is selected or has no keys; otherwise it is dropped
        /// without notice. Keys aren't sorted or linked here; Rebuild does that.
        /// </summary>
        public virtual void AddKey(GraphKey key)
        {
            // 選択中なら、追加.
            if (this.IsSelected)
            {
                this.Keys.Add(key);
            }
            // 初キーなら、追加して選択中にする.
            else if (this.Keys.Count == 0)
            {
                this.Keys.Add(key);
                this.IsSelected = true;
            }
        }

        public virtual void AddKeys(IEnumerable<GraphKey> keys)
        {
            foreach (var key in keys)
            {
                // On an unselected empty curve, the first key selects the curve, so every
                // following key is accepted as well.
                this.AddKey(key);
            }
        }

        public virtual void ClearKeys()
        {
            this.Keys.Clear();
        }

        internal bool IsCurveSelected()
        {
            return this.IsSelected;
        }

        internal void SetHandleUnionedState(bool isUnioned)
        {
            foreach (var key in this.Keys)
            {
                // 選択中のキーのみ操作.
                if (!key.IsSelected)
                {
                    continue;
                }

                key.SetHandleUnionedState(isUnioned);
            }
        }

        internal void SetSlope(GraphArgsCommon args, float slope)
        {
            foreach (var key in this.Keys)
            {
                // 選択中のキーのみ操作.
                if (!key.IsSelected)
                {
                    continue;
                }

                key.SetSlope(args, slope);
            }
        }

        internal bool IsKeySelected()
        {
            foreach (var key in this.Keys)
            {
                if (key.IsSelected)
                {
                    return true;
                }
            }
            return false;
        }

        protected bool Equals(GraphCurve other)
        {
            Ensure.Argument.NotNull(other);

            if (!base.Equals(other))
            {
                return false;
            }

            if (Keys.Count != other.Keys.Count)
            {
                return false;
            }

            // Keys are compared pairwise by position, so the same keys in a different order are
            // not equal.
            for (int i = 0; i < Keys.Count; i++)
            {
                var key0 = this.Keys[i];
                var key1 = other.Keys[i];
                if (!key0.Equals(key1))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 垂直セグメントの選択試行を行います。
        /// </summary>
        /// <param name="args">選択要素.</param>
        protected bool TryToSelectVerticalSegment(GraphArgsSelect args)
        {
            foreach (var key in this.Keys)
            {
                if (key.NextKey == null)
                {
                    continue;
                }

                // ステップ補間では、次キー位置の垂直セグメントを判定します。
                if (key is GraphKeyStep)
                {
                    // Example: a step key at (10, 2) with the next key at (20, 5) tests the
                    // segment from (20, 2) to (20, 5), which is the jump drawn at the next key's
                    // frame.
                    var item = new GraphVector2(key.NextKey.X, key.Y);
                    var s0 = new GraphSegment(item, key.NextKey.Position);

                    if (args.Rectangle.Touch(s0))
                    {
                        return true;
                    }
                }

                // Step keys also fall through to this test. Only neighbours on exactly the same X
                // form a vertical segment, for example keys at X = 30 with Y 1 and Y 4.
                if (key.X != key.NextKey.X)
                {
                    continue;
                }

                // 同じフレームに並ぶキー間のセグメントからも判定を取ります。
                var s1 = new GraphSegment(key.Position, key.NextKey.Position);

                if (args.Rectangle.Touch(s1))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ヒットチェックを行います。
        /// </summary>
        /// <param name="args">ハンドルへの参照.</param>
        /// <returns>ヒットした場合は真値を返します。</returns>
        protected virtual bool HitCheck(GraphArgsSelect args)
        {
            // 描画範囲.
            // この範囲から生成したカーブでヒット判定を採ります。.
            var worldRect = new GraphRectangle(args.Rectangle);

            // ヒット判定のために.
            var curve = GraphConverterCurve.ToAnimCurve(this);

            // Both rectangles are copies of the selection rectangle, so the frames searched are
            // its X range and a hit needs a value inside its Y range.
            var checkDepth = 0;

            // クリック幅での判定に合わせます。
            var scale = args.ViewTransform.GetScaleForWorldToScreen();
            var clickRange = new GraphRectangle(args.Rectangle);

            // 判定するフレーム範囲.
            var maximumFrame = (int) (clickRange.Width * scale.X);

            // 判定の深さ.
            for (; maximumFrame >= 1; maximumFrame /= 2)
            {
                // The depth counts halvings until the width in screen pixels drops below 1.
                // Example: a world width of 0.5 at scale 40 gives 20, and 20, 10, 5, 2, 1 give
                // depth 5.
                checkDepth++;
            }

            var frameBase = worldRect.MinX;
            var frameBaseWidth = worldRect.Width;

            return this.HitCheck(curve, worldRect, checkDepth, frameBase, frameBaseWidth);
        }

        /// <summary>
        /// 深さ優先で二分検索を行います。
        /// </summary>
        /// <param name="curve">アニメーションカーブ.</param>
        /// <param name="worldRect">ワールド矩形.</param>
        /// <param name="frameBase">基本フレーム.</param>
        /// <param name="checkDepth">検査の深度.</param>
        /// <param name="frameWidth">フレーム幅.</param>
        /// <returns>ヒットしたなら真値を返します。</returns>
        protected bool HitCheck(
            ISegmentsFloatCurve curve,
            GraphRectangle worldRect, int checkDepth, float frameBase, float frameWidth)
        {
            // Samples the midpoint of [frameBase, frameBase + frameWidth], then recurses into the
            // left and right halves, so depth d samples up to 2^(d+1) - 1 frames. Example: base 0,
            // width 8, depth 1 samples 4, then 2 and 6.
            var x = frameWidth * 0.5f;
            var frame = frameBase + x;

            // フレーム内に範囲があるか.
            if (frame >= curve.StartFrame && frame <= curve.EndFrame)
            {
                // 判定を行います。.
                var evaluat = curve.Evaluate(frame);

                // 表示範囲内ならばヒット.
                if (evaluat >= worldRect.MinY && evaluat <= worldRect.MaxY)
                {
                    return true;
                }
            }

            // 終了深度以下なら、次の判定を行いません。.
            if (checkDepth <= 0)
            {
                // A frame outside the curve's start and end is not evaluated, but its halves are
                // still searched until the depth runs out.
                return false;
            }

            checkDepth--;

            // 真値を返すならば、なによりも先に終了.
            if (this.HitCheck(curve, worldRect, checkDepth, frameBase, x))
            {
                return true;
            }

            return this.HitCheck(curve, worldRect, checkDepth, frame, x);
        }

        private void RemoveRelation()
        {
            foreach (var key in keyList)
            {
                key.PrevKey = null;
                key.NextKey = null;
            }
        }

        private void UpdateRelation()
        {
            for (int i = 0; i < keyList.Count; i++)
            {
                var key = keyList[i];

                // 先頭キー以外は前キーを設定.
                if (i != 0)
                {
                    // After the earlier clearing, the first key keeps PrevKey null and the last
                    // key keeps NextKey null; a single key keeps both null.
                    key.PrevKey = keyList[i - 1];
                }

                // 末尾キー以外は次キーを設定.
                if (i != keyList.Count - 1)
                {
                    key.NextKey = keyList[i + 1];
                }
            }
        }

        // ------------------------------------------------------------
        // Private fields.

        readonly GraphOption option = new GraphOption();

        /// <summary>
        /// Not readonly, because the Keys setter can replace the whole list.
        /// </summary>
        List<GraphKey> keyList = new List<GraphKey>();

        #region キーX座標比較のための関数

        static Comparison<GraphKey> keyXComparison;

        /// <summary>
        /// If either X is NaN, both tests fail and the keys compare as equal.
        /// </summary>
        private static int CompareKeyX(GraphKey key0, GraphKey key1)
        {
            if (key0.X < key1.X)
            {
                return -1;
            }
            else if (key0.X > key1.X)
            {
                return +1;
            }
            else
            {
                return 0;
            }
        }

        #endregion
    }
}
