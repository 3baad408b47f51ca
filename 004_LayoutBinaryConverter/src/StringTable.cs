/// <summary>
/// Holds BuildStringTable output: absolute offsets, padded string bytes and total size.
/// </summary>
public class StringTable
{
    public uint[] Offsets;
    public byte[] Data;
    public int Size;
}
