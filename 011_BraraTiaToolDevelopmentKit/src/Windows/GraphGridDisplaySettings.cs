/*
 * Holds how grid numbers are shown: the rounding precision and a screen offset for labels, which
 * GraphGrid sets to 4 and (+2, -18).
 */
using System.Windows;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    class GraphGridDisplaySettings
    {
        private int m_DigitAfterDecimalPoint;
        private Point m_NumberDisplayShift;

        public int DigitAfterDecimalPoint
        {
            get { return m_DigitAfterDecimalPoint; }
            set { m_DigitAfterDecimalPoint = value; }
        }

        /// <summary>
        /// X is used as the fixed left position of y labels, and Y as the offset added to the x
        /// label row.
        /// </summary>
        public Point NumberDisplayShift
        {
            get { return m_NumberDisplayShift; }
            set { m_NumberDisplayShift = value; }
        }
    } // class GraphGridDisplaySettings
}
