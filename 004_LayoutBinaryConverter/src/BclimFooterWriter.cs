using System;
using System.IO;
using System.Text;
using VALLELIO.LayoutBinaryConverter.Schema.Clyt;

/// <summary>
/// Writes the footer of a .bclim texture, which follows the texel data: the CLIM file header, then
/// the imag block (size, format code, data size).
/// </summary>
public class BclimFooterWriter
{
    private const ushort HeaderSize = 0x14;
    private const uint Version = 0x01020000; // 1.2, the layout file version the converter reads
    private const uint ImageBlockSize = 20;

    private readonly Stream stream;
    private BinaryWriter writer;

    public BclimFooterWriter(Stream stream)
    {
        this.stream = stream;
    }

    /// <summary>
    /// CLIM header (20 bytes): magic, byte-order mark 0xFEFF, header size, version, file size,
    /// block count, padding. It also picks the byte order of the blocks written after it.
    /// </summary>
    public void WriteFileHeader(uint fileSize, ushort blockCount, bool bigEndian)
    {
        this.writer = EndianBinaryWriter.Create(bigEndian ? Toggle.BigEndian : Toggle.LittleEndian, this.stream);
        this.writer.Write(Encoding.ASCII.GetBytes("CLIM"));
        this.writer.Write((ushort)0xFEFF);
        this.writer.Write(HeaderSize);
        this.writer.Write(Version);
        this.writer.Write(fileSize);
        this.writer.Write(blockCount);
        this.writer.Write((ushort)0);
        this.writer.Flush();
    }

    /// <summary>
    /// imag block head: magic, block size (20, with the data size that follows), width, height and
    /// the format code, which is the position of the format name in TexelFormat.
    /// </summary>
    public void WriteImageBlockHead(string format, int width, int height)
    {
        TexelFormat code;
        try
        {
            code = (TexelFormat)Enum.Parse(typeof(TexelFormat), format, true);
        }
        catch (ArgumentException e)
        {
            throw new LayoutException(string.Format("unknown texture format. - {0}", format), e);
        }
        this.writer.Write(Encoding.ASCII.GetBytes("imag"));
        this.writer.Write(ImageBlockSize);
        this.writer.Write((ushort)width);
        this.writer.Write((ushort)height);
        this.writer.Write((uint)code);
        this.writer.Flush();
    }

    /// <summary>The size of the texel data at the start of the file.</summary>
    public void WriteDataSize(uint dataSize)
    {
        this.writer.Write(dataSize);
        this.writer.Flush();
    }
}
