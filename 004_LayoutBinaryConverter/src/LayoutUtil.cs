/*
 * Shared conversion helpers: a file version check, pass-through endian normalisation,
 * four-character tag text, packing strings into an aligned, NUL-terminated table, caret escape
 * decoding and array trimming. Every NormalizeEndian overload returns its input unchanged, so
 * offsets built here and in LayoutFileUtil keep the host's byte order.
 */
using VALLELIO.LayoutBinaryConverter.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

public class LayoutUtil
{
    private const int MajorVersion = 1;
    private const int MinorVersion = 2;

    /// <summary>
    /// Accepts exactly three dot-separated parts with major 1 and minor at most 2; the third part
    /// is not parsed. "1.2.9" passes, while "1.3.0" and "1.2" fail.
    /// </summary>
    public static void ValidateVersion(string versionString)
    {
        int major = 0;
        int minor = 0;
        try
        {
            string[] strArray = versionString.Split(new char[] { '.' });
            if (strArray.Length == 3)
            {
                major = int.Parse(strArray[0]);
                minor = int.Parse(strArray[1]);
                if ((major == MajorVersion) && (minor <= MinorVersion))
                {
                    return;
                }
            }
        }
        catch (FormatException)
        {
        }
        catch (OverflowException)
        {
        }
        // Parse failures are caught above and end here too, and the message shows the accepted
        // pattern "1.2.*".
        throw new ConversionException(string.Format(Resources.ErrorFileVersion, string.Format("{0}.{1}.*", MajorVersion, MinorVersion), versionString));
    }

    public static short NormalizeEndian(short value)
    {
        return value;
    }

    public static ushort NormalizeEndian(ushort value)
    {
        return value;
    }

    public static int NormalizeEndian(int value)
    {
        return value;
    }

    public static uint NormalizeEndian(uint value)
    {
        return (uint) NormalizeEndian((int) value);
    }

    public static string ToAsciiTag(uint dword)
    {
        // HostToNetworkOrder puts the most significant byte first on little-endian hosts, so
        // 0x41424344 reads as "ABCD".
        byte[] buffer = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int) dword));
        return Encoding.ASCII.GetString(buffer);
    }

    /// <summary>
    /// offsetPos is multiplied by the string count, so it acts as the byte size of one offset
    /// entry, and offsets are absolute from dataPos. Example: "ab" and "c" with offsetPos 4 and
    /// dataPos 16 take 5 bytes, padded to 8. Data starts at 24, the offsets are 24 and 27, and Size
    /// is 16.
    /// </summary>
    public static StringTable BuildStringTable(IEnumerable<string> strings, Encoding encoding, uint offsetPos, uint dataPos)
    {
        List<byte[]> list = new List<byte[]>();
        int dataLength = 0;
        foreach (string str in strings)
        {
            byte[] bytes = encoding.GetBytes(str + "\0");
            list.Add(bytes);
            dataLength += bytes.Length;
        }
        StringTable pack = new StringTable();
        pack.Offsets = new uint[list.Count];
        // Rounds up to a multiple of 4; the padding stays zero.
        dataLength = (dataLength + 3) & ~3;
        pack.Data = new byte[dataLength];
        pack.Size = (int) offsetPos * pack.Offsets.Length + pack.Data.Length;
        uint dataStart = dataPos + ((uint) (offsetPos * pack.Offsets.Length));
        int srcOffset = 0;
        for (int i = 0; i < pack.Offsets.Length; i++)
        {
            pack.Offsets[i] = NormalizeEndian(dataStart + (uint) srcOffset);
            Array.Copy(list[i], 0, pack.Data, srcOffset, list[i].Length);
            srcOffset += list[i].Length;
        }
        return pack;
    }

    /// <summary>
    /// "^^" becomes "^", and "^" followed by two hex digits starting with 0 or 1 becomes the
    /// control character 0x00–0x1F, so "a^0Ab" gives "a\nb". Any other caret is logged and dropped,
    /// so "x^zz" gives "xzz".
    /// </summary>
    public static string UnescapeCaretHex(string str)
    {
        StringBuilder builder = new StringBuilder(str.Length);
        Regex regex = new Regex("[01][0-9a-fA-F]");
        int startIndex = 0;
        int i;
        while (-1 != (i = str.IndexOf('^', startIndex)))
        {
            Match match = null;
            int length = i - startIndex;
            if (length > 0)
            {
                builder.Append(str.Substring(startIndex, length));
            }
            if ((i + 2 <= str.Length) && (str[i + 1] == '^'))
            {
                // "^^" -> "^"
                builder.Append('^');
                startIndex = i + 2;
            }
            else if ((i + 3 <= str.Length) && (match = regex.Match(str.Substring(i + 1, 2))).Success)
            {
                // replace control charactor
                int code = int.Parse(match.Value, NumberStyles.HexNumber);
                char c = (char) code;
                builder.Append(c);
                startIndex = i + 3;
            }
            else
            {
                ConsoleLog.Error.WriteLine(string.Format("invalid ^ character. - {0}", str));
                startIndex = i + 1;
            }
        }
        if (startIndex < str.Length)
        {
            builder.Append(str.Substring(startIndex));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Only caps the length: a null array becomes empty rather than length long, longer arrays are
    /// truncated, and shorter ones are kept.
    /// </summary>
    public static void EnsureLength<T>(ref T[] array, int length)
    {
        if (array == null)
        {
            array = new T[0];
        }
        else if (array.Length > length)
        {
            Array.Resize<T>(ref array, length);
        }
    }
}
