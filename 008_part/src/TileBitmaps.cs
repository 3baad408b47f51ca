using System.Drawing;

/// <summary>
/// Result of an EtcDecoder.DecodeXxx call: one bitmap per mip level, largest first.
/// </summary>
public class TileBitmaps {
    /// <summary>Colour bitmaps, one per mip level.</summary>
    public Bitmap[] ColorBitmaps;

    /// <summary>Alpha bitmaps, one per mip level.</summary>
    public Bitmap[] AlphaBitmaps;
}
