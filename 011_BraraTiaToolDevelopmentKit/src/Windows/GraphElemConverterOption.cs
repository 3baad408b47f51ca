/*
 * Holds the display scale for graph element conversion and keeps each axis away from zero by
 * resetting a near-zero axis to 1.
 */
namespace BraraTia.ToolDevelopmentKit.Windows
{
    /// <summary>
    /// <see cref="IGraphElemConverterOption"/>を用いたGraph表示の仕様変換オプションクラスです。
    /// </summary>
    internal class GraphElemConverterOption : IGraphElemConverterOption
    {
        /// <inheritdoc/>
        public GraphVector2 DisplayScale
        {
            get
            {
                return m_DisplayScale;
            }
            set
            {
                m_DisplayScale = value;
                
                // Each axis is checked on its own with FloatUtility.NearlyEqual, so setting (0,
                // 2.5) stores (1, 2.5).
                if(FloatUtility.NearlyEqual(m_DisplayScale.X, 0))
                {
                    m_DisplayScale.X = 1;
                }
                
                if(FloatUtility.NearlyEqual(m_DisplayScale.Y, 0))
                {
                    m_DisplayScale.Y = 1;
                }
            }
        }
        
        GraphVector2 m_DisplayScale = new GraphVector2(1, 1);
    }
}
