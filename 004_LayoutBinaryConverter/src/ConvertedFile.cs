/// <summary>
/// A decoded image: the source path, the colour layer, the alpha layer (null when the image has
/// none) and the palette (null unless colour-mapped).
/// </summary>
public class ConvertedFile
{
    public string SourcePath;
    public ImageLayer ColorLayer;
    public ImageLayer AlphaLayer;
    public ColorPalette Palette;
}

public enum LayerFormat
{
    Rgb,
    Indexed,
    Alpha,
}

/// <summary>
/// Three channels per pixel, row by row from the top. An Indexed layer keeps the palette index in
/// the first channel, an Alpha layer keeps the alpha there.
/// </summary>
public class ImageLayer
{
    public readonly LayerFormat Format;
    public readonly int Width;
    public readonly int Height;
    public readonly ushort[] Pixels;

    public ImageLayer(LayerFormat format, int width, int height)
    {
        Format = format;
        Width = width;
        Height = height;
        Pixels = new ushort[width * height * 3];
    }

    public void SetPixel(int x, int y, ushort first, byte second, byte third)
    {
        int i = (y * Width + x) * 3;
        Pixels[i] = first;
        Pixels[i + 1] = second;
        Pixels[i + 2] = third;
    }
}

/// <summary>Palette entries as r, g, b, a bytes.</summary>
public class ColorPalette
{
    public readonly byte[] Entries;

    public ColorPalette(int count)
    {
        Entries = new byte[count * 4];
    }

    public void SetEntry(int index, byte red, byte green, byte blue, byte alpha)
    {
        Entries[index * 4] = red;
        Entries[index * 4 + 1] = green;
        Entries[index * 4 + 2] = blue;
        Entries[index * 4 + 3] = alpha;
    }
}
