/*
 * Picks a writer for the requested byte order: a plain little-endian BinaryWriter or a
 * BigEndianWriter, and throws ConverterException2 for any other Toggle value.
 */
using System.IO;

public class EndianBinaryWriter : BinaryWriter
{
    public static BinaryWriter Create(Toggle endian, Stream stream)
    {
        switch (endian)
        {
            case Toggle.LittleEndian:
                return new BinaryWriter(stream);

            case Toggle.BigEndian:
                return new BigEndianWriter(stream);
        }
        throw new ConverterException2("unexpected endian.");
    }
}
