/*
 * Supplies the colors used to paint the graph editor: fixed colors for slope handle arms and the
 * grid, selection-dependent colors for intervals, keys and Hermite handle points, and a converter
 * from 0–1 float channels to byte colors. The top-level GetColor and Key.GetColor(bool) both
 * resolve through SelectedColor and GetNotSelectedColor, so changing those two methods changes
 * every selection color built on them. The nested classes Key and HermiteHandle hold the rules for
 * each kind of element.
 */
using System.Windows;

namespace BraraTia.ToolDevelopmentKit.Windows
{
    //=========================================================================
    internal static class GraphColors
    {
        /// <summary>
        /// GraphDrawingObj.DrawHandleArm chooses between the two arm colors: this one when the
        /// handle is not unioned, the next one when it is.
        /// </summary>
        public static readonly System.Windows.Media.Color SlopeHandleBroken = System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0xFF, 0x00);
        public static readonly System.Windows.Media.Color SlopeHandleArmUnioned = System.Windows.Media.Color.FromArgb(0xFF, 0x00, 0xFF, 0xFF);
        public static readonly System.Windows.Media.Color GridBackground = System.Windows.Media.Color.FromArgb(0xFF, 0x8C, 0x8C, 0x8C);
        public static readonly System.Windows.Media.Color GridMainLine = System.Windows.Media.Color.FromArgb(0xFF, 0x00, 0x00, 0x00);
        /// <summary>
        /// Only this color has an alpha below 0xFF, so grid sub-lines are blended over whatever
        /// lies beneath them.
        /// </summary>
        public static readonly System.Windows.Media.Color GridSubLine = System.Windows.Media.Color.FromArgb(0x4C, 0x00, 0x00, 0x00);

        //=========================================================================
        // Methods.
        //=========================================================================
        #region Interface.

        public static System.Windows.Media.Color GetColor(bool isSelected)
        {
            if (isSelected)
            {
                return SelectedColor();
            }
            else
            {
                return GetNotSelectedColor();
            }
        }

        public static System.Windows.Media.Color SelectedColor()
        {
            return System.Windows.Media.Colors.Yellow;
        }

        public static System.Windows.Media.Color GetNotSelectedColor()
        {
            return System.Windows.Media.Colors.Black;
        }

        /// <summary>
        /// Key.GetColor returns this color only when the key and its child are both selected.
        /// </summary>
        public static System.Windows.Media.Color GetOnlyChildSelectedColor()
        {
            return System.Windows.Media.Colors.White;
        }

        public static System.Windows.Media.Color FromArgb(float a, float r, float g, float b)
        {
            // Each channel is clamped to 0–1, scaled by 255 and truncated by the byte cast, so 0.5
            // gives 127 rather than 128, 1.2 gives 255 and -0.3 gives 0.
            byte alpha = (byte)(FloatUtility.Clamp(a, 0.0f, 1.0f) * 255);
            byte red = (byte)(FloatUtility.Clamp(r, 0.0f, 1.0f) * 255);
            byte green = (byte)(FloatUtility.Clamp(g, 0.0f, 1.0f) * 255);
            byte blue = (byte)(FloatUtility.Clamp(b, 0.0f, 1.0f) * 255);

            return System.Windows.Media.Color.FromArgb(alpha, red, green, blue);
        }

        #endregion Interface.

        //=========================================================================
        /// <summary>
        /// 各キーの色を決めるための静的クラスです。
        /// </summary>
        //=========================================================================
        #region || ##STATIC : 静的クラス

        public static class Key
        {
            //=========================================================================
            // Methods.
            //=========================================================================
            #region Interface.

            public static System.Windows.Media.Color GetColor(bool isSelected)
            {
                if (isSelected)
                {
                    return GraphColors.SelectedColor();
                }
                else
                {
                    return GraphColors.GetNotSelectedColor();
                }
            }

            /// <summary>
            /// A color other than the default needs the key itself to be selected. (true, true)
            /// gives the child-selected color, (true, false) the selected color, and (false, true)
            /// falls through to the not-selected color.
            /// </summary>
            public static System.Windows.Media.Color GetColor(bool isSelected, bool isChildSelected)
            {
                if (isSelected && isChildSelected)
                {
                    return GraphColors.GetOnlyChildSelectedColor();
                }
                else if (isSelected)
                {
                    return GraphColors.SelectedColor();
                }
                else
                {
                    return GraphColors.GetNotSelectedColor();
                }
            }

            #endregion Interface.
        }

        #endregion || ##STATIC : 静的クラス

        #region || ##STATIC : 静的クラス

        public static class HermiteHandle
        {
            //=========================================================================
            // Methods.
            //=========================================================================
            #region Interface.

            public static System.Windows.Media.Color GetPointColor(bool isSelected, bool isParentSelected)
            {
                // The point's own selection outranks its parent's. When neither is selected the
                // color is fully transparent, so a fill in this color leaves nothing visible.
                if (isSelected)
                {
                    return GetPointColorSelected();
                }
                else if (isParentSelected)
                {
                    return GetPointColorParentSelected();
                }
                else
                {
                    return System.Windows.Media.Colors.Transparent;
                }
            }

            #endregion Interface.

            #region Implementation.

            //=========================================================================
            /// <summary>
            /// 選択状態を見るとき
            /// </summary>
            //=========================================================================
            private static System.Windows.Media.Color GetPointColorSelected()
            {
                return System.Windows.Media.Colors.Yellow;
            }

            //=========================================================================
            /// <summary>
            /// 親選択状態を見るとき
            /// </summary>
            //=========================================================================
            private static System.Windows.Media.Color GetPointColorParentSelected()
            {
                // Each channel becomes a 0–1 fraction and is scaled back to a byte by a truncating
                // cast, and FromRgb then builds an opaque color from the three bytes.
                float selectedR = (0x66 / 255.0f);
                float selectedG = (0x66 / 255.0f);
                float selectedB = (0xcc / 255.0f);

                // 実際に使用するのは整数値
                byte r = (byte)(255 * selectedR);
                byte g = (byte)(255 * selectedG);
                byte b = (byte)(255 * selectedB);

                return System.Windows.Media.Color.FromRgb(r, g, b);
            }

            #endregion Implementation.
        }

        #endregion || ##STATIC : 静的クラス
    } // class GraphColors
} // BraraTia.ToolDevelopmentKit.Windows
