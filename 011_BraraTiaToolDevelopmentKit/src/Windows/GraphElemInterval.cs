/*
 * Holds a graph interval as two corner points plus a selection flag, with copy and assignment
 * helpers. The plain constructors keep the GraphVector2 references they are given. The copy
 * constructor, Clone and Set instead copy values into this interval's own vectors. Those vector
 * references never change after construction because the fields are readonly.
 */
using System.Windows;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// グラフ上に表示する区間を表すクラス
    /// </summary>
    internal class GraphElemInterval
    {
        /// <summary>
        /// 区間の左下座標
        /// </summary>
        readonly GraphVector2 p0;
        /// <summary>
        /// 区間の右上座標
        /// </summary>
        readonly GraphVector2 p1;

        #region ダーティフラグ
        bool isSelected;
        #endregion ダーティフラグ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="p0">区間の左下座標</param>
        /// <param name="p1">区間の右上座標</param>
        public GraphElemInterval(GraphVector2 p0, GraphVector2 p1)
        {
            // The vectors are stored as given, not copied, so a later Set on this interval also
            // changes the caller's objects.
            this.p0 = p0;
            this.p1 = p1;
        }

        /// <summary>
        /// Takes the corners from the arguments but only the selection state from obj, which must
        /// not be null because its field is read directly.
        /// </summary>
        public GraphElemInterval(GraphVector2 p0, GraphVector2 p1, GraphElemInterval obj)
        {
            this.p0 = p0;
            this.p1 = p1;
            isSelected = obj.isSelected;
        }

        public GraphElemInterval(GraphVector2 p0, GraphVector2 p1, bool isSelected)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.IsSelected = isSelected;
        }

        /// <summary>
        /// コピーコンストラクタ
        /// </summary>
        public GraphElemInterval(GraphElemInterval source)
        {
            // Fresh vectors are needed because Set writes into P0 and P1 rather than replacing
            // them, so the copy holds vector objects of its own instead of the source's.
            this.p0 = new GraphVector2();
            this.p1 = new GraphVector2();
            Set(source);
        }

        public virtual bool IsSelected
        {
            get{ return isSelected; }
            set{ isSelected = value; }
        }

        /// <summary>
        /// 区間の左下座標を取得する
        /// </summary>
        public GraphVector2 P0
        {
            get{ return p0; }
        }

        /// <summary>
        /// 区間の右上座標を取得する
        /// </summary>
        public GraphVector2 P1
        {
            get{ return p1; }
        }
        
        /// <summary>
        /// 要素をデバッグ用文字列で表現する
        /// </summary>
        public override string ToString()
        {
            // base.ToString() here is object's, so the third part is the type name.
            return string.Format("[{0}, {1}, {2}]", P0.ToString(), P1.ToString(), base.ToString());
        }

        /// <summary>
        /// オブジェクトを複製する。
        /// </summary>
        /// <returns>同じ値を持つオブジェクト</returns>
        public object Clone()
        {
            return new GraphElemInterval(this);
        }
        
        /// <summary>
        /// オブジェクトの値を代入をする。
        /// </summary>
        /// <param name="source">変更する内容を所持しているオブジェクト</param>
        public void Set(object source)
        {
            // An argument that is not a GraphElemInterval becomes null through the as cast and
            // reaches the null check in the typed overload.
            this.Set(source as GraphElemInterval);
        }
        
        protected void Set(GraphElemInterval source)
        {
            Ensure.Argument.NotNull(source);

            isSelected = source.isSelected;
            P0.Set(source.P0);
            P1.Set(source.P1);
        }
    }
}
