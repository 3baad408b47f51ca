/*
 * A graph object that also owns child graph objects. ToGraphViewItem checks for IGraphTree and
 * recurses into Objects. The list is created once and has no setter, so children are added by
 * changing it in place.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// ツリー型のグラフオブジェクトクラスです。
    /// </summary>
    public class GraphTree : GraphObject, IGraphTree
    {
        #region パブリック プロパティ
        /// <summary>
        /// 子要素のグラフオブジェクトのリストを取得します。
        /// </summary>
        public IList<IGraphObject> Objects
        {
            get
            {
                return _objects;
            }
        }
        #endregion

        #region プライベート フィールド
        private IList<IGraphObject> _objects = new List<IGraphObject>();
        #endregion
    }
}
