/*
 * Stores a colour as four float channels that raise change notifications only when a value
 * actually changes, and converts the colour to hue, saturation and value on demand. The arithmetic
 * operators work channel by channel and return new instances. The Set overloads copy from another
 * RGBA colour or convert from an HsvaColor first. Equality compares the four channels exactly.
 */
namespace BraraTia.ToolDevelopmentKit
{
    public sealed class RgbaColor : BraraTia.ToolDevelopmentKit.ComponentModel.ObservableObject, BraraTia.ToolDevelopmentKit.IRgbaColor, System.IEquatable<RgbaColor>
    {
        private float red;
        private float green;
        private float blue;
        /// <summary>
        /// Alpha starts at 1 and the other channels at 0, so the parameterless constructor yields
        /// (0, 0, 0, 1).
        /// </summary>
        private float alpha = 1f;
        public RgbaColor()
        {
        }
        public RgbaColor(float r, float g, float b, float a)
        {
            this.Set(r, g, b, a);
        }
        public RgbaColor(BraraTia.ToolDevelopmentKit.IRgbaColor source)
        {
            this.Set(source);
        }
        public RgbaColor(BraraTia.ToolDevelopmentKit.IColor source)
        {
            this.Set(source);
        }
        [System.ComponentModel.NotifyParentProperty(true)]
        public float R
        {
            get
            {
                return this.red;
            }
            set
            {
                // Assigning the current value does nothing and raises no event; G, B and A behave
                // the same way. NaN never equals itself, so assigning NaN always raises
                // PropertyChanged.
                if(this.red == value)
                {
                    return ;
                }
                this.red = value;
                this.OnPropertyChanged("R");
            }
        }
        [System.ComponentModel.NotifyParentProperty(true)]
        public float G
        {
            get
            {
                return this.green;
            }
            set
            {
                if(this.green == value)
                {
                    return ;
                }
                this.green = value;
                this.OnPropertyChanged("G");
            }
        }
        [System.ComponentModel.NotifyParentProperty(true)]
        public float B
        {
            get
            {
                return this.blue;
            }
            set
            {
                if(this.blue == value)
                {
                    return ;
                }
                this.blue = value;
                this.OnPropertyChanged("B");
            }
        }
        [System.ComponentModel.NotifyParentProperty(true)]
        public float A
        {
            get
            {
                return this.alpha;
            }
            set
            {
                if(this.alpha == value)
                {
                    return ;
                }
                this.alpha = value;
                this.OnPropertyChanged("A");
            }
        }
        public float H
        {
            get
            {
                // H, S and V each run the full conversion, so reading all three converts the
                // colour three times.
                return this.ToHsvaColor().H;
            }
        }
        public float S
        {
            get
            {
                return this.ToHsvaColor().S;
            }
        }
        public float V
        {
            get
            {
                return this.ToHsvaColor().V;
            }
        }
        public static BraraTia.ToolDevelopmentKit.RgbaColor operator +(BraraTia.ToolDevelopmentKit.RgbaColor lhs, BraraTia.ToolDevelopmentKit.RgbaColor rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);
            // Results are not clamped: adding two colours whose alpha is 1 gives alpha 2.
            return new BraraTia.ToolDevelopmentKit.RgbaColor(lhs.R + rhs.R, lhs.G + rhs.G, lhs.B + rhs.B, lhs.A + rhs.A);
        }
        public static BraraTia.ToolDevelopmentKit.RgbaColor operator -(BraraTia.ToolDevelopmentKit.RgbaColor lhs, BraraTia.ToolDevelopmentKit.RgbaColor rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);
            return new BraraTia.ToolDevelopmentKit.RgbaColor(lhs.R - rhs.R, lhs.G - rhs.G, lhs.B - rhs.B, lhs.A - rhs.A);
        }
        public static BraraTia.ToolDevelopmentKit.RgbaColor operator *(BraraTia.ToolDevelopmentKit.RgbaColor vec, float scalar)
        {
            Ensure.Argument.NotNull(vec);
            return new BraraTia.ToolDevelopmentKit.RgbaColor(vec.R * scalar, vec.G * scalar, vec.B * scalar, vec.A * scalar);
        }
        public static BraraTia.ToolDevelopmentKit.RgbaColor operator /(BraraTia.ToolDevelopmentKit.RgbaColor vec, float scalar)
        {
            Ensure.Argument.NotNull(vec);
            Ensure.Operation.DividerNotZero(scalar);
            // After the zero check, the reciprocal is computed once and the four channels are
            // multiplied by it.
            float reciprocal = 1f / scalar;
            return new BraraTia.ToolDevelopmentKit.RgbaColor(vec.R * reciprocal, vec.G * reciprocal, vec.B * reciprocal, vec.A * reciprocal);
        }
        public void Set(float r, float g, float b, float a)
        {
            // Each channel goes through its property, so one notification is raised for each
            // channel that changes.
            this.R = r;
            this.G = g;
            this.B = b;
            this.A = a;
        }
        public void Set(BraraTia.ToolDevelopmentKit.IRgbaColor source)
        {
            Ensure.Argument.NotNull(source);
            this.R = source.R;
            this.G = source.G;
            this.B = source.B;
            this.A = source.A;
        }
        public void Set(BraraTia.ToolDevelopmentKit.IColor source)
        {
            Ensure.Argument.NotNull(source);
            // An IRgbaColor is copied directly. Any other source must be an HsvaColor, which is
            // converted to RGBA first.
            BraraTia.ToolDevelopmentKit.IRgbaColor rgbaColor = source as BraraTia.ToolDevelopmentKit.IRgbaColor;
            if(rgbaColor == null)
            {
                BraraTia.ToolDevelopmentKit.HsvaColor hsvaColor = source as BraraTia.ToolDevelopmentKit.HsvaColor;
                Ensure.Operation.ObjectNotNull(hsvaColor);
                rgbaColor = hsvaColor.ToRgbaColor();
            }
            this.Set(rgbaColor);
        }
        public void Set(object source)
        {
            // An argument that is not a RgbaColor becomes null through the as-cast and is passed
            // on as null.
            this.Set((BraraTia.ToolDevelopmentKit.IRgbaColor)(source as BraraTia.ToolDevelopmentKit.RgbaColor));
        }
        public object Clone()
        {
            // The cast selects the IRgbaColor constructor overload.
            return new BraraTia.ToolDevelopmentKit.RgbaColor((BraraTia.ToolDevelopmentKit.IRgbaColor)this);
        }
        public bool Equals(BraraTia.ToolDevelopmentKit.RgbaColor other)
        {
            // Compares each channel with exact float equality; a null other gives false.
            return other != null && (this.R == other.R && this.G == other.G && (this.B == other.B && this.A == other.A));
        }
        public override bool Equals(object other)
        {
            return this.Equals((other as BraraTia.ToolDevelopmentKit.RgbaColor));
        }
        public override int GetHashCode()
        {
            // Equal colours give equal hashes because the same four channel hashes are combined.
            // XOR ignores channel order, so (1,0,0,1) and (0,1,0,1) also give the same value.
            return this.R.GetHashCode() ^ this.G.GetHashCode() ^ this.B.GetHashCode() ^ this.A.GetHashCode();
        }
        public override string ToString()
        {
            return string.Format("[{0} {1} {2} {3}]", new object[]
			{
				this.R, 
				this.G, 
				this.B, 
				this.A
			});
        }
        public BraraTia.ToolDevelopmentKit.IHsvaColor ToHsvaColor()
        {
            float t;
            float r = this.R;
            float g = this.G;
            float b = this.B;
            // v ends up as the largest of r, g and b, and min as the smallest.
            float v = System.Math.Max(r, g);
            v = System.Math.Max(v, b);
            float min = System.Math.Min(r, g);
            min = System.Math.Min(min, b);
            // A maximum of 0 returns zero hue, saturation and value, and keeps the alpha.
            if(v == 0f)
            {
                return new BraraTia.ToolDevelopmentKit.HsvaColor(0f, 0f, 0f, this.A);
            }
            // When all channels are equal the colour is grey; hue and saturation are reported as
            // 0.
            if(v == min)
            {
                return new BraraTia.ToolDevelopmentKit.HsvaColor(0f, 0f, v, this.A);
            }
            // Hue comes from whichever channel is largest and is returned as a fraction of a full
            // turn in [0,1). When channels tie for largest, red is chosen first, then green.
            if(v == r)
            {
                t = (g - b) / (v - min) + 0f;
                t /= 6f;
                // Subtracting the floor wraps negative values. For (1, 0, 0.5): (0 - 0.5)/1 =
                // -0.5, divided by 6 gives -0.0833, and adding 1 gives 0.9167.
                t -= (float)System.Math.Floor((double)t);
            }
            else if(v == g)
            {
                t = (b - r) / (v - min) + 2f;
                t /= 6f;
                t -= (float)System.Math.Floor((double)t);
            }
            else
            {
                // Blue is largest here: pure blue (0,0,1) gives (0 - 0)/1 + 4 = 4, and 4/6 =
                // 0.667.
                t = (r - g) / (v - min) + 4f;
                t /= 6f;
                t -= (float)System.Math.Floor((double)t);
            }
            // Saturation is the spread divided by the maximum. v is non-zero here because of the
            // earlier check.
            float s = (v - min) / v;
            return new BraraTia.ToolDevelopmentKit.HsvaColor(t, s, v, this.A);
        }
    }
}
