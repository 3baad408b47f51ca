/*
 * Bundles the WPF DrawingContext that receives drawing commands with the view transform that maps
 * graph coordinates to screen coordinates, so drawing helpers need only one argument. Both values
 * are set once in the constructor and are exposed read-only.
 */
using System.Windows;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    //=========================================================================
    /// <summary>
    /// 描画するときに必要な情報をまとめたクラス
    /// </summary>
    //=========================================================================
    internal class GraphArgsDraw
    {
        #region || #PRIVATE : 非公開：変数

        private readonly System.Windows.Media.DrawingContext drawingContext;
        private readonly GraphViewTransform viewTransform;

        #endregion //|| #PRIVATE : 非公開：変数

        #region || +PUBLIC : 公開：メソッド/プロパティ

        #region Common

        #region Constructor/Destractor

        /// <summary>
        /// Stores both references as given and checks neither for null; the GraphDrawing overloads
        /// that take this object read both.
        /// </summary>
        public GraphArgsDraw(System.Windows.Media.DrawingContext drawingContext, GraphViewTransform viewTransform)
        {
            this.drawingContext = drawingContext;
            this.viewTransform = viewTransform;
        }

        #endregion //Constructor/Destractor

        #region Property

        public System.Windows.Media.DrawingContext DrawingContext
        {
            get { return this.drawingContext; }
        }

        public GraphViewTransform ViewTransform
        {
            get { return this.viewTransform; }
        }

        #endregion //Property

        #endregion //Common

        #endregion //|| +PUBLIC : 公開：メソッド/プロパティ

    } // class GraphArgsDraw
} // namespace BraraTia.ToolDevelopmentKit.Windows
