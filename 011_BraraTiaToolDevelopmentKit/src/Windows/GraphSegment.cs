/*
 * Holds a mutable pair of 2D endpoints, P0 and P1, which GraphDrawing uses for lines and
 * GraphDrawingObj uses for handle arms and intervals. The parameterless constructor puts both
 * endpoints at (0, 0), and ToString writes out all four coordinates.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    internal class GraphSegment
    {
        //=========================================================================
        /// <summary>
        /// 二つの座標を持つクラスです。
        /// </summary>
        //=========================================================================
        #region || ##CONST : 定数

        #endregion //|| ##CONST : 定数

        #region || #PRIVATE : 非公開：変数

        #region Common

        private GraphVector2 p0;
        private GraphVector2 p1;

        #endregion //Common

        #endregion //|| #PRIVATE : 非公開：変数

        #region || &STATIC : 静的メソッド

        #endregion //|| &STATIC : 静的メソッド

        #region || .PROTECTED : 継承可：メソッド

        #region CommonProtected

        #endregion //CommonProtected

        #region PhysicsProtected

        #endregion //PhysicsProtected

        #endregion //|| .PROTECTED : 継承可：メソッド

        #region || +PUBLIC : 公開：メソッド/プロパティ

        #region Common

        #region Constructor/Destractor

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public GraphSegment()
        {
            this.p0 = new GraphVector2();
            this.p1 = new GraphVector2();
        }

        public GraphSegment(GraphVector2 p0, GraphVector2 p1)
        {
            // The given vectors are stored by reference, not copied. Later changes to them through
            // Set, X or Y also move this segment's endpoints.
            this.p0 = p0;
            this.p1 = p1;
        }

        public GraphSegment(float x0, float y0, float x1, float y1)
        {
            // Builds new vectors from the four coordinates, so the segment shares nothing with the
            // caller.
            this.p0 = new GraphVector2(x0, y0);
            this.p1 = new GraphVector2(x1, y1);
        }

        #endregion //Constructor/Destractor

        #region Property

        public GraphVector2 P0
        {
            get
            {
                return this.p0;
            }

            set
            {
                // The setters replace the endpoint reference, and the segment itself raises no
                // change notification.
                this.p0 = value;
            }
        }

        public GraphVector2 P1
        {
            get
            {
                return this.p1;
            }

            set
            {
                this.p1 = value;
            }
        }

        #endregion //Property

        #region Method

        /// <summary>
        /// ベクトルの情報を文字列化する。
        /// </summary>
        public override string ToString()
        {
            // For endpoints (1, 2) and (3, 4) the text is "[P0.X=1, P0.Y=2, P1.X=3, P1.Y=4]".
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append("[");
            sb.Append("P0.X=");
            sb.Append(this.P0.X);
            sb.Append(", P0.Y=");
            sb.Append(this.P0.Y);
            sb.Append(", P1.X=");
            sb.Append(this.P1.X);
            sb.Append(", P1.Y=");
            sb.Append(this.P1.Y);
            sb.Append("]");

            return sb.ToString();
        }

        #endregion //Method

        #endregion //Common

        #endregion //|| +PUBLIC : 公開：メソッド/プロパティ
    }
} //BraraTia.ToolDevelopmentKit.Windows
