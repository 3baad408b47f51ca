/*
 * Converts a bool for the binarizer as one byte with alignment one, not as a struct, and reports
 * fixed type strings.
 */
using System;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// Writes a bool as one byte, 1 or 0; null is written as 0.
    /// </summary>
    public class PrimitiveBoolean : IPrimitiveConverter
    {
        public uint PrimitiveSize
        {
            get { return 1; }
        }

        public uint PrimitiveAlign
        {
            get { return 1; }
        }

        public bool IsStruct
        {
            get { return false; }
        }

        public byte[] ToBytes(object obj)
        {
            // Convert.ToBoolean accepts any convertible value, so a nonzero int or the string
            // "true" writes 1, and "false" or 0 writes 0.
            return EndianBitConverter.GetBytes((byte)(obj != null && Convert.ToBoolean(obj) ? 1 : 0));
        }

        public string GetTypeString()
        {
            return "bool";
        }

        public string GetResString()
        {
            return "nw::ut::ResBool";
        }
    }
}
