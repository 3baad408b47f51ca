/*
 * Reads a TGA file whole and returns only the texture data that Common.TgaChecker.getTgaTxd finds
 * in it, throwing when that check fails.
 */
using System;

namespace ThemeBinaryConverter
{
    class Tga2Tex
    {
        public static byte[] convert(string filepath, out uint texSize)
        {
            uint tgaSize = 0;
            byte[] tgaBuf = Util.getFileBuffer(filepath, out tgaSize);
            int offset = 0;
            bool isOk = Common.TgaChecker.getTgaTxd(tgaBuf, out texSize, out offset);
            if (isOk == false)
            {
                throw new System.Exception("Failed tga to tex in [" + filepath + "]");
            }

            // Copies texSize bytes starting at offset; texSize also reaches the caller through the
            // out parameter.
            byte[] retBuf = new byte[texSize];
            System.Array.Copy(tgaBuf, offset, retBuf, 0, texSize);
            return (retBuf);
        }
    }
}
