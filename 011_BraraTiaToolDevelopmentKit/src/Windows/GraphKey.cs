/*
 * A curve key: a point linked to its neighbours through PrevKey and NextKey. It owns an in and an
 * out direction handle, whose slopes shape neighbouring Hermite segments, and it holds the segment
 * that starts at it. RebuildInterval must run after NextKey is set, since DrawInterval draws that
 * stored segment. Drawing is split into DrawKey, DrawInterval and DrawHandle, while the inherited
 * Draw does nothing. Selection tries the handles before the key itself, and MoveSelection routes a
 * move to the key position, the selected handles or the slopes; with the handles joined, dragging
 * one handle turns the other by the same on-screen angle.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphKey : GraphPoint
    {
        #region Fields

        /// <summary>
        /// Neighbour links, null at either end of the chain; Set, Clone and Equals neither copy nor
        /// compare them.
        /// </summary>
        private GraphKey        _prevKey;
        private GraphKey        _nextKey;
        /// <summary>
        /// Owned for the key's whole life. The property setters copy into these objects instead of
        /// replacing them, and ctor makes this key their parent.
        /// </summary>
        private readonly GraphHandle _inHandle  = new GraphHandle(GraphHandle.DirectionMode.In);
        private readonly GraphHandle _outHandle = new GraphHandle(GraphHandle.DirectionMode.Out);

        /// <summary>
        /// When true, moving one selected handle rotates the other with it; true by default.
        /// </summary>
        private bool            _isHandleUnioned = true;


        /// <summary>
        /// The segment from this key to NextKey, built by RebuildInterval; its type depends on the
        /// key class.
        /// </summary>
        private GraphInterval   _interval;

        #endregion Fields

        #region Constructors

        public GraphKey()
        {
            this.ctor();
        }

        public GraphKey(float x, float y) : base(x, y)
        {
            this.ctor();
        }

        public GraphKey(float x, float y, float inSlope, float outSlope) : base(x, y)
        {
            this.ctor();
            this.InSlope  = inSlope;
            this.OutSlope = outSlope;
        }

        /// <summary>
        /// Starts from the base default constructor, then takes position and handle state from
        /// source through Set.
        /// </summary>
        public GraphKey(GraphKey source)
        {
            this.ctor();
            this.Set(source);
        }

        #endregion Constructors

        #region Properties

        public GraphKey PrevKey
        {
            get { return this._prevKey; }
            set { this._prevKey = value; }
        }

        public GraphKey NextKey
        {
            get { return this._nextKey; }
            set { this._nextKey = value; }
        }

        public GraphHandle InHandle
        {
            get { return this._inHandle; }
            // Copies value's state into the owned handle, so the reference and its parent link
            // stay the same.
            set { this._inHandle.Set(value); }
        }

        public GraphHandle OutHandle
        {
            get { return this._outHandle; }
            set { this._outHandle.Set(value); }
        }

        public bool IsHandleUnioned
        {
            get { return this._isHandleUnioned; }
            set { this._isHandleUnioned = value; }
        }

        /// <summary>
        /// Stored on the in handle. A Hermite segment reads a key's InSlope through the segment
        /// that ends at that key.
        /// </summary>
        public float InSlope
        {
            get { return this._inHandle.Slope; }

            set { this._inHandle.Slope = value; }
        }

        public float OutSlope
        {
            get { return this._outHandle.Slope; }

            set { this._outHandle.Slope = value; }
        }

        public GraphInterval Interval
        {
            get { return this._interval; }
            set { this._interval = value; }
        }

        /// <summary>
        /// True when either handle is selected; selection and moves use this to give the handles
        /// priority over the key.
        /// </summary>
        public bool IsChildSelected
        {
            get { return (this.InHandle.IsSelected || this.OutHandle.IsSelected); }
        }

        #endregion Properties

        #region Methods

        public void SetHandleUnionedState(bool isUnioned)
        {
            this._isHandleUnioned = isUnioned;
        }


        /// <summary>
        /// Does nothing; a key is drawn through DrawKey, DrawInterval and DrawHandle instead.
        /// </summary>
        public override void Draw(GraphArgsDraw args)
        {
        }

        public virtual void DrawKey(GraphArgsDraw args)
        {
            GraphDrawingObj.DrawKey(args, this);
        }

        /// <summary>
        /// Draws nothing for the last key, which has no NextKey. Otherwise Interval must already be
        /// built, and it takes the parent's selection state before drawing.
        /// </summary>
        public virtual void DrawInterval(GraphArgsDraw args, bool isParentSelected)
        {
            if (this.NextKey != null)
            {
                this.Interval.IsSelected = isParentSelected;
                this.Interval.Draw(args);
            }
        }

        /// <summary>
        /// A key's in slope shapes only the Hermite segment built by its previous key, and its out
        /// slope only the Hermite segment it builds itself, so each handle is drawn only in that
        /// case.
        /// </summary>
        public virtual void DrawHandle(GraphArgsDraw args)
        {
            // Inの描画
            if (this.PrevKey is GraphKeyHermite)
            {
                this.InHandle.Draw(args);
            }

            // Outの描画
            if (this is GraphKeyHermite && this.NextKey != null)
            {
                this.OutHandle.Draw(args);
            }
        }

        public void AdjustHandlePosition(GraphArgsDraw args)
        {
            this.InHandle.AdjustPosition(args.ViewTransform);
            this.OutHandle.AdjustPosition(args.ViewTransform);
        }

        /// <summary>
        /// Handles get a hit test only when the key is already selected. A hit on either handle
        /// returns true at once and skips the key's own test. When the key ends up selected, both
        /// handles are repositioned for the current view.
        /// </summary>
        public override bool TryToSelect(GraphArgsSelect args)
        {
            bool result = false;

            if (this.IsSelected)
            {
                this.InHandle.TryToSelect(args);
                this.OutHandle.TryToSelect(args);
            }

            //InまたはOutの方向ハンドルが選択されていた場合
            if (this.IsChildSelected)
            {
                return true;
            }

            if (base.TryToSelect(args))
            {
                result = true;
            }

            if (this.IsSelected)
            {
                this.InHandle.AdjustPosition(args.ViewTransform);
                this.OutHandle.AdjustPosition(args.ViewTransform);
            }

            return result;
        }

        /// <summary>
        /// The three parts are independent and applied in this order; each runs only when its
        /// argument is set.
        /// </summary>
        public override void MoveSelection(GraphArgsMove args)
        {
            if (args.Position != null)
            {
                // 座標移動
                this.MovePosition(args);
            }

            if (args.Translate != null)
            {
                // ベクトル移動
                this.MoveVector(args);
            }

            if (args.Slope != null)
            {
                // 傾き
                this.LockSlope(args);
            }
        }

        /// <summary>
        /// Gives both handles the same slope, so the curve enters and leaves the key at one slope.
        /// </summary>
        public void SetSlope(GraphArgsCommon args, float slope)
        {
            this._inHandle.Slope = slope;
            this._inHandle.AdjustPosition(args.ViewTransform);
            this._outHandle.Slope = slope;
            this._outHandle.AdjustPosition(args.ViewTransform);
        }

        /// <summary>
        /// Builds a plain base segment; Hermite, step and bool keys override this with their own
        /// segment type.
        /// </summary>
        public virtual void RebuildInterval()
        {
            this.Interval = new GraphInterval(this, this.NextKey);
        }

        /// <summary>
        /// Copies the base state and both handles' state; the neighbour links and the interval are
        /// left as they are.
        /// </summary>
        public void Set(GraphKey source)
        {
            base.Set(source);
            this._outHandle.Set(source._outHandle);
            this._inHandle.Set(source._inHandle);
        }

        public override object Clone()
        {
            return new GraphKey(this);
        }

        /// <summary>
        /// Only an object of exactly the same runtime type can be equal; the typed overload then
        /// compares the base state and both handles.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == this)
            {
                return true;
            }

            if (other == null ||other.GetType() != GetType())
            {
                return false;
            }

            return Equals(other as GraphKey);
        }

        /// <summary>
        /// ハッシュコードを返します。
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode() ^ this._inHandle.GetHashCode() ^
                this._outHandle.GetHashCode();
        }

        /// <summary>
        /// 値が指すオブジェクトと現在のオブジェクトが同じ値を持つかどうかを判断します。
        /// </summary>
        protected bool Equals(GraphKey other)
        {
            Ensure.Argument.NotNull(other);

            if (!base.Equals(other))
            {
                return false;
            }

            if (!other._outHandle.Equals(this._outHandle))
            {
                return false;
            }

            if (!other._inHandle.Equals(this._inHandle))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every constructor runs this so that both handles know this key as their parent.
        /// </summary>
        private void ctor()
        {
            this._inHandle.Parent  = this;
            this._outHandle.Parent = this;
        }

        /// <summary>
        /// 傾きの変更処理。
        /// 値が指定された側のハンドルの傾きを設定する。
        /// </summary>
        private void LockSlope(GraphArgsMove args)
        {
            // NaN means leave that side unchanged. Slope.X goes to the in handle and Slope.Y to
            // the out handle, and each changed handle is repositioned.
            if (!float.IsNaN(args.Slope.X))
            {
                this._inHandle.Slope = args.Slope.X;
                this._inHandle.AdjustPosition(args.ViewTransform);
            }

            if (!float.IsNaN(args.Slope.Y))
            {
                this._outHandle.Slope = args.Slope.Y;
                this._outHandle.AdjustPosition(args.ViewTransform);
            }
        }

        /// <summary>
        /// ハンドルが選択されていた場合の座標移動処理。
        /// </summary>
        private void MovePosition(GraphArgsMove args)
        {
            // NaN keeps the current coordinate, so a move can set only X or only Y; both handles
            // are then repositioned around the new point.
            if (!float.IsNaN(args.Position.X))
            {
                this.X = args.Position.X;
            }

            if (!float.IsNaN(args.Position.Y))
            {
                this.Y = args.Position.Y;
            }

            this._inHandle.AdjustPosition(args.ViewTransform);
            this._outHandle.AdjustPosition(args.ViewTransform);
        }

        /// <summary>
        /// キー選択時の移動制御。
        /// また、キー内の大きさの調整特殊処理。
        /// </summary>
        private void MoveVector(GraphArgsMove args)
        {
            // With joined handles and a handle selected, that handle drives the other and the key
            // itself stays in place.
            if (this.IsHandleUnioned && this.IsChildSelected)
            {
                this.MoveSelectedVector(args);
                return;
            }

            if (this._inHandle.IsSelected)
            {
                this._inHandle.MoveSelection(args);
            }

            if (this._outHandle.IsSelected)
            {
                this._outHandle.MoveSelection(args);
            }

            // Once a handle has been moved, the key stays where it is, even if it is selected.
            if (this.IsChildSelected)
            {
                return;
            }

            if (this.IsSelected)
            {
                base.MoveSelection(args);
                this._inHandle.AdjustPosition(args.ViewTransform);
                this._outHandle.AdjustPosition(args.ViewTransform);
            }
        }

        /// <summary>
        /// 選択されたハンドルを移動し、反対側のハンドルを連動させる
        /// </summary>
        private void MoveSelectedVector(GraphArgsMove args)
        {
            // With both handles selected there is no single driving handle, so neither moves.
            if (this._inHandle.IsSelected && this._outHandle.IsSelected)
            {
                return;
            }

            if (this._inHandle.IsSelected)
            {
                this.MoveVector(args, this._inHandle, this._outHandle);
                return;
            }

            if (this._outHandle.IsSelected)
            {
                this.MoveVector(args, this._outHandle, this._inHandle);
            }
        }

        /// <summary>
        /// ハンドルを1つだけ移動
        /// </summary>
        private void MoveVector(GraphArgsMove args, GraphHandle selected, GraphHandle unselected)
        {
            // マウスを動かす前のハンドルベクトル
            var selectedPreviousArm = selected.GetNormalizedArm();
            // The arm is read before and after the move so that the angle between the two can be
            // measured.
            selected.MoveSelection(args);
            // マウスを動かした後のハンドルベクトル
            var selectedNextArm = selected.GetNormalizedArm();

            // 画面上のベクトルにする
            var preVector = GraphTransformer.DoWorldToScreenOnlySize(args.ViewTransform, selectedPreviousArm);
            // Both arms are measured in screen units and normalized, so their dot product is the
            // cosine of the on-screen angle even when the axes are scaled differently.
            var nextVector = GraphTransformer.DoWorldToScreenOnlySize(args.ViewTransform, selectedNextArm);
            preVector.Normalize();
            nextVector.Normalize();

            // 内積を求める
            var cosTheta = preVector.Dot(nextVector);
            // Rounding can push the dot product slightly past 1 or -1, where Math.Acos returns
            // NaN.
            cosTheta     = FloatUtility.Clamp(cosTheta, -1, 1);
            double theta = Math.Acos(cosTheta);

            /*
            --------------------------------------------------------
                2ベクトルの内積
                |ベクトルa|・|ベクトルb|・cosθ
                はベクトルaとベクトルbの大きさと角度θで求められます。

                2ベクトルの内積を使って角度や長さを求め、
                2ベクトルの外積
                |ベクトルa|・|ベクトルb|・sinθ
                の単位ベクトルに内積と外積を適応して未知のベクトルに変換する
            --------------------------------------------------------
            */

            var sinTheta = (float)Math.Sin(theta);

            // 外積用ベクトル
            var pre3dVector  = new Vector3(selectedPreviousArm.X, selectedPreviousArm.Y, 0);
            // Acos gives only an angle from 0 to π, so the sign of the cross product's Z (x0·y1 −
            // y0·x1 of the world arms) decides the turning direction.
            var next3dVector = new Vector3(selectedNextArm.X, selectedNextArm.Y, 0);

            // 外積を求める
            var cross = pre3dVector.Cross(next3dVector);

            //外積の向きが画面奥側に向いている場合は
            //sinの符号をマイナスにすることで値を合わせる。
            if (cross.Z < 0.0f)
            {   
                // sinを反転
                sinTheta *= -1;
            }

            //選択ハンドルと同じ角度だけ回転させる
            GraphVector2 normalizeOut = unselected.GetNormalizedArm();
            normalizeOut = GraphTransformer.DoWorldToScreenOnlySize(args.ViewTransform, normalizeOut);
            GraphVector2 newVector = new GraphVector2();
            // Rotates the other arm by the measured angle in screen space; for example, arm (1, 0)
            // with cos 0.8 and sin 0.6 becomes (0.8, -0.6).
            newVector.X = (normalizeOut.X * cosTheta) + (normalizeOut.Y * sinTheta);
            newVector.Y = -(normalizeOut.X * sinTheta) + (normalizeOut.Y * cosTheta);

            // Back in world units the slope is Y/X; if the transform leaves sizes unchanged, the
            // example above gives -0.75.
            newVector = GraphTransformer.DoScreenToWorldOnlySize(args.ViewTransform, newVector);

            //回転後のベクトルが垂直な場合、傾きを最大値に設定する
            if(FloatUtility.NearlyEqual(newVector.X , 0.0f))
            {
                // A vertical arm has no finite Y/X, so the slope is capped at
                // GraphSettings.MaxSlope.
                unselected.Slope = GraphSettings.MaxSlope;
            }
            else
            {
                //ハンドルを移動
                unselected.Slope = newVector.Y / newVector.X;
            }
            //ハンドルの位置を調整
            unselected.AdjustPosition(args.ViewTransform);
        }

        #endregion Methods
    }
}
