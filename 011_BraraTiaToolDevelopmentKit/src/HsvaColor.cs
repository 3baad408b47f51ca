/*
 * Stores a colour as hue, saturation, value and alpha, and raises a change notification for each
 * component whose value actually changes. The parameterised constructors, the copy methods and
 * Clone all go through the four-argument Set, which writes H, S, V and A in that order. R, G and B
 * are not stored: each read converts the colour through ToRgbaColor, so they raise no
 * notifications of their own.
 */
namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// HSVA counterpart of RgbaColor: H, S, V and A are stored (hue in [0, 1)), R, G and B are
    /// derived on each read.
    /// </summary>
    public sealed class HsvaColor : BraraTia.ToolDevelopmentKit.ComponentModel.ObservableObject, BraraTia.ToolDevelopmentKit.IHsvaColor, System.IEquatable<HsvaColor>
    {
        private float hue;
        private float saturation;
        private float value;
        /// <summary>
        /// Alpha starts at 1, so a default colour is opaque black.
        /// </summary>
        private float alpha = 1f;
        public HsvaColor()
        {
        }
        public HsvaColor(float h, float s, float v, float a)
        {
            this.Set(h, s, v, a);
        }
        public HsvaColor(BraraTia.ToolDevelopmentKit.IColor source)
        {
            this.Set(source);
        }
        public float H
        {
            get { return this.hue; }
            // Exact float comparison; assigning the current value again raises nothing.
            set { if(this.hue != value) { this.hue = value; this.OnPropertyChanged("H"); } }
        }
        public float S
        {
            get { return this.saturation; }
            set { if(this.saturation != value) { this.saturation = value; this.OnPropertyChanged("S"); } }
        }
        public float V
        {
            get { return this.value; }
            set { if(this.value != value) { this.value = value; this.OnPropertyChanged("V"); } }
        }
        public float A
        {
            get { return this.alpha; }
            set { if(this.alpha != value) { this.alpha = value; this.OnPropertyChanged("A"); } }
        }
        /// <summary>
        /// Each read builds a new RgbaColor, so reading all three channels converts the colour
        /// three times.
        /// </summary>
        public float R { get { return this.ToRgbaColor().R; } }
        public float G { get { return this.ToRgbaColor().G; } }
        public float B { get { return this.ToRgbaColor().B; } }
        /// <summary>
        /// Values are stored unclamped; hue is wrapped only during conversion.
        /// </summary>
        public void Set(float h, float s, float v, float a)
        {
            this.H = h;
            this.S = s;
            this.V = v;
            this.A = a;
        }
        public void Set(BraraTia.ToolDevelopmentKit.IHsvaColor source)
        {
            Ensure.Argument.NotNull(source);
            this.Set(source.H, source.S, source.V, source.A);
        }
        public void Set(BraraTia.ToolDevelopmentKit.IColor source)
        {
            Ensure.Argument.NotNull(source);
            this.Set(source.H, source.S, source.V, source.A);
        }
        /// <summary>
        /// A source that is not an HsvaColor becomes null here and fails the NotNull check.
        /// </summary>
        public void Set(object source)
        {
            this.Set((BraraTia.ToolDevelopmentKit.IHsvaColor)(source as BraraTia.ToolDevelopmentKit.HsvaColor));
        }
        public object Clone()
        {
            return new BraraTia.ToolDevelopmentKit.HsvaColor((BraraTia.ToolDevelopmentKit.IColor)this);
        }
        public bool Equals(BraraTia.ToolDevelopmentKit.HsvaColor other)
        {
            return other != null && this.H == other.H && this.S == other.S && this.V == other.V && this.A == other.A;
        }
        public override bool Equals(object other)
        {
            return this.Equals(other as BraraTia.ToolDevelopmentKit.HsvaColor);
        }
        public override int GetHashCode()
        {
            return this.H.GetHashCode() ^ this.S.GetHashCode() ^ this.V.GetHashCode() ^ this.A.GetHashCode();
        }
        /// <summary>
        /// Inverse of RgbaColor.ToHsvaColor: the hue is taken in sixths of the circle.
        /// </summary>
        public BraraTia.ToolDevelopmentKit.IRgbaColor ToRgbaColor()
        {
            // Keeps only the fractional part of hue: H = -0.25 wraps to 0.75, which gives h = 4.5,
            // sector 4 and f = 0.5.
            float h = (this.H - (float)System.Math.Floor((double)this.H)) * 6f;
            int sector = (int)h;
            float f = h - sector;
            float v = this.V;
            // For H = 0.5, S = 1 and V = 1 the sector is 3 and f = 0, so p = 0, q = 1 and the
            // result is (p, q, v) = (0, 1, 1), cyan.
            float p = v * (1f - this.S);
            float q = v * (1f - this.S * f);
            float t = v * (1f - this.S * (1f - f));
            switch(sector)
            {
                case 0: return new BraraTia.ToolDevelopmentKit.RgbaColor(v, t, p, this.A);
                case 1: return new BraraTia.ToolDevelopmentKit.RgbaColor(q, v, p, this.A);
                case 2: return new BraraTia.ToolDevelopmentKit.RgbaColor(p, v, t, this.A);
                case 3: return new BraraTia.ToolDevelopmentKit.RgbaColor(p, q, v, this.A);
                case 4: return new BraraTia.ToolDevelopmentKit.RgbaColor(t, p, v, this.A);
                // Sector 5, from magenta back toward red, lands here.
                default: return new BraraTia.ToolDevelopmentKit.RgbaColor(v, p, q, this.A);
            }
        }
    }
}
