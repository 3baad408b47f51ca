/*
 * Extension methods that return a transparent copy of a bitmap: each copies the source with the
 * Bitmap copy constructor and applies MakeTransparent to the copy, so the caller's bitmap is left
 * unchanged.
 */
using System.Drawing;

namespace BraraTia.SoundFoundation.Core.Drawing
{
    public static class BitmapEx
    {
        public static Bitmap MakeNewTransparent(this Bitmap bitmap)
        {
            Bitmap tmpNewBitmap = new Bitmap(bitmap);
            tmpNewBitmap.MakeTransparent();

            return tmpNewBitmap;
        }

        public static Bitmap MakeNewTransparent(this Bitmap bitmap, Color transparentColor)
        {
            Bitmap tmpNewBitmap = new Bitmap(bitmap);
            tmpNewBitmap.MakeTransparent(transparentColor);

            return tmpNewBitmap;
        }
    }
}
