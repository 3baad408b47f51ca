namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Reads and writes colour channels as 8-bit values: 0..1 maps to 0..255, out-of-range
    /// channels are clamped, and reads round to the nearest step.
    /// </summary>
    public static class ColorUtilityRgba8
    {
        public static byte GetR(IColor color) { return ToByte(color.R); }
        public static byte GetG(IColor color) { return ToByte(color.G); }
        public static byte GetB(IColor color) { return ToByte(color.B); }
        public static byte GetA(IColor color) { return ToByte(color.A); }

        public static void SetR(IRgbaColor color, byte value) { color.R = value / 255.0f; }
        public static void SetG(IRgbaColor color, byte value) { color.G = value / 255.0f; }
        public static void SetB(IRgbaColor color, byte value) { color.B = value / 255.0f; }
        public static void SetA(IRgbaColor color, byte value) { color.A = value / 255.0f; }

        private static byte ToByte(float value)
        {
            return (byte)(FloatUtility.Clamp(value, 0.0f, 1.0f) * 255.0f + 0.5f);
        }
    }
}
