using System;
using System.Drawing;
using System.IO;
using System.Text;

/// <summary>
/// What a tagged texture TGA carries for the converter: the image size, the texel format name
/// (vallelio_tfm), the number of mip levels and the texel data for the GPU (vallelio_txd).
/// </summary>
public class TextureInfo
{
    public Size ImageSize;
    public string Format;
    public int MipLevels = 1;
    public byte[] Texels;
}

/// <summary>
/// Reads the tagged TGA written by the texture tools: the 18-byte TGA header, an ID field holding a
/// 16-byte version text and the absolute offset of the tag blocks, then blocks made of a 12-byte
/// key, a size counting the 16-byte block header plus the data, and the data, up to the vallelio_end
/// block (as 010's Bmp2Tga writes them).
/// </summary>
public class TextureReader
{
    private const int HeaderSize = 18;
    private const int IdFieldSize = 20;
    private const int KeySize = 12;
    private const int BlockHeaderSize = KeySize + 4;

    /// <summary>
    /// Returns null when the file carries no tag blocks; throws MalformedDataException when the
    /// blocks run past the end of the file.
    /// </summary>
    public static TextureInfo Read(Stream input)
    {
        byte[] data = new byte[input.Length - input.Position];
        input.Read(data, 0, data.Length);
        if (data.Length < HeaderSize + IdFieldSize || data[0] < IdFieldSize)
        {
            return null;
        }

        TextureInfo info = new TextureInfo();
        info.ImageSize = new Size(BitConverter.ToUInt16(data, 12), BitConverter.ToUInt16(data, 14));
        long pos = BitConverter.ToUInt32(data, HeaderSize + 16);
        if (pos >= data.Length)
        {
            return null;
        }

        while (true)
        {
            if (pos + BlockHeaderSize > data.Length)
            {
                throw new MalformedDataException();
            }
            string key = Encoding.ASCII.GetString(data, (int)pos, KeySize);
            long size = BitConverter.ToUInt32(data, (int)pos + KeySize);
            int start = (int)pos + BlockHeaderSize;
            if (key == "vallelio_end")
            {
                break;
            }
            if (size < BlockHeaderSize || pos + size > data.Length)
            {
                throw new MalformedDataException();
            }
            int length = (int)size - BlockHeaderSize;
            if (key == "vallelio_tfm")
            {
                info.Format = Encoding.ASCII.GetString(data, start, length).TrimEnd('\0');
            }
            else if (key == "vallelio_txd")
            {
                info.Texels = new byte[length];
                Array.Copy(data, start, info.Texels, 0, length);
            }
            pos = start + length;
        }
        return info.Format == null ? null : info;
    }
}
