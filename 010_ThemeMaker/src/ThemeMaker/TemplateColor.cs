/*
 * Holds one theme colour entry. It keeps integer grid positions and indices, a set of WPF colours
 * (dark, main, light, shadow, GrowColor and three text colours) and a shadow offset, and it also
 * exposes each colour as a brush. Setting Name also fills ToneName and, when the name has a second
 * underscore-separated part, HuePageNum. Because of this, the order in which Name, ToneName and
 * HuePageNum are assigned decides which values win. The constructor gives every field a starting
 * value, with indices at -1 and colours all zero.
 */
using System;


namespace ThemeMaker
{
    public class TemplateColor
    {
        private int _id;

        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        private int _allVerticalPos;

        public int AllVerticalPos
        {
            get { return _allVerticalPos; }
            set { _allVerticalPos = value; }
        }

        private int _allHorizontalPos;

        public int AllHorizontalPos
        {
            get { return _allHorizontalPos; }
            set { _allHorizontalPos = value; }
        }

        private int _huePageNum;

        public int HuePageNum
        {
            get { return _huePageNum; }
            set { _huePageNum = value; }
        }

        private int _huePos;

        public int HuePos
        {
            get { return _huePos; }
            set { _huePos = value; }
        }

        private int _tonePaneNum;

        public int TonePaneNum
        {
            get { return _tonePaneNum; }
            set { _tonePaneNum = value; }
        }

        private int _tonePos;

        public int TonePos
        {
            get { return _tonePos; }
            set { _tonePos = value; }
        }

        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;

                // Splitting on underscores turns "abc_3" into ToneName "abc" and HuePageNum 3. A
                // name with no underscore, such as "---", yields one part and leaves HuePageNum
                // unchanged, and any parts after the second are ignored. A null value throws here,
                // after _name has already been stored.
                string[] w = _name.Split('_');
                _toneName = w[0];
                if (w.Length > 1)
                {
                    // int.Parse throws FormatException when the second part is not a whole number,
                    // as in "abc_x" or "abc_". By then _name and _toneName have already changed,
                    // so the object is left half updated.
                    HuePageNum = int.Parse(w[1]);
                }

            }
        }

        /// <summary>
        /// The key that TemplateColors.SearchTemplateColor looks colours up by.
        /// </summary>
        public string KeyName { get; set; }

        /// <summary>
        /// Written both by its own setter and by the Name setter, so whichever of the two runs last
        /// decides the value.
        /// </summary>
        private string _toneName;

        public string ToneName
        {
            get
            {
                return _toneName;
            }
            set
            {
                _toneName = value;
            }
        }

        private System.Windows.Media.Color _DarkColor;

        public System.Windows.Media.Color DarkColor
        {
            get { return _DarkColor; }
            set { _DarkColor = value; }
        }

        private System.Windows.Media.Color _MainColor;

        public System.Windows.Media.Color MainColor
        {
            get { return _MainColor; }
            set { _MainColor = value; }
        }

        private System.Windows.Media.Color _LightColor;

        public System.Windows.Media.Color LightColor
        {
            get { return _LightColor; }
            set { _LightColor = value; }
        }

        private System.Windows.Media.Color _ShadowColor;

        public System.Windows.Media.Color ShadowColor
        {
            get { return _ShadowColor; }
            set { _ShadowColor = value; }
        }

        private byte _ShadowA;

        public byte ShadowA
        {
            get { return _ShadowA; }
            set { _ShadowA = value; }
        }

        private System.Windows.Media.Color _GrowColor;

        public System.Windows.Media.Color GrowColor
        {
            get { return _GrowColor; }
            set { _GrowColor = value; }
        }

        private System.Windows.Media.Color _TextShadowColor;

        public System.Windows.Media.Color TextShadowColor
        {
            get { return _TextShadowColor; }
            set { _TextShadowColor = value; }
        }

        private System.Windows.Media.Color _TextMainColor;

        public System.Windows.Media.Color TextMainColor
        {
            get { return _TextMainColor; }
            set { _TextMainColor = value; }
        }

        private System.Windows.Media.Color _TextSelectColor;

        public System.Windows.Media.Color TextSelectColor
        {
            get { return _TextSelectColor; }
            set { _TextSelectColor = value; }
        }

        private double _TextShadowPosition;

        public double TextShadowPosition
        {
            get { return _TextShadowPosition; }
            set { _TextShadowPosition = value; }
        }

        /// <summary>
        /// Every read builds a fresh SolidColorBrush from the colour at that moment, so a brush
        /// taken earlier does not follow later changes to DarkColor. The same holds for each brush
        /// property below.
        /// </summary>
        public System.Windows.Media.Brush DarkColorBrush
        {
            get { return new System.Windows.Media.SolidColorBrush(this.DarkColor); }
        }

        public System.Windows.Media.Brush MainColorBrush
        {
            get { return new System.Windows.Media.SolidColorBrush(this.MainColor); }
        }
        public System.Windows.Media.Brush LightColorBrush
        {
            get { return new System.Windows.Media.SolidColorBrush(this.LightColor); }
        }
        public System.Windows.Media.Brush ShadowColorBrush
        {
            get { return new System.Windows.Media.SolidColorBrush(this.ShadowColor); }
        }
        public System.Windows.Media.Brush GrowColorBrush
        {
            get { return new System.Windows.Media.SolidColorBrush(this.GrowColor); }
        }
        public System.Windows.Media.Brush TextShadowColorBrush
        {
            get { return new System.Windows.Media.SolidColorBrush(this.TextShadowColor); }
        }

        public System.Windows.Media.Brush TextMainColorBrush
        {
            get { return new System.Windows.Media.SolidColorBrush(this.TextMainColor); }
        }

        public System.Windows.Media.Brush TextSelectColorBrush
        {
            get { return new System.Windows.Media.SolidColorBrush(this.TextSelectColor); }
        }



        //初期値
        public TemplateColor()
        {
            // Every index starts at -1, and every colour starts at the default Color, whose alpha,
            // red, green and blue are all 0, so it is fully transparent.
            this.ID = -1;
            this.AllVerticalPos = -1;
            this.AllHorizontalPos = -1;
            this.HuePageNum = -1;
            this.HuePos = -1;
            this.TonePaneNum = -1;
            this.TonePos = -1;
            // HuePageNum is set to -1 before this line, but "---" contains no underscore, so the
            // Name setter keeps it at -1 and sets ToneName to "---".
            this.Name = "---";
            this.DarkColor = new System.Windows.Media.Color();
            this.MainColor = new System.Windows.Media.Color();
            this.LightColor = new System.Windows.Media.Color();
            this.ShadowColor = new System.Windows.Media.Color();
            this.ShadowA = 0;
            this.GrowColor = new System.Windows.Media.Color();
            this.TextShadowColor = new System.Windows.Media.Color();
            this.TextMainColor = new System.Windows.Media.Color();
            this.TextSelectColor = new System.Windows.Media.Color();
            this.TextShadowPosition = 0;

        }
    }
}
