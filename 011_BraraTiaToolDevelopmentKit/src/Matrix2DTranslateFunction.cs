/*
 * Resets a matrix to identity and writes x and y into column 2, which makes it a pure 2D
 * translation.
 */
namespace BraraTia.ToolDevelopmentKit
{
    internal static class Matrix2DTranslateFunction<TMatrix> where TMatrix : BraraTia.ToolDevelopmentKit.IMatrix, new()
    {
        public static void SetTranslate(TMatrix mtx, float x, float y)
        {
            Ensure.Argument.NotNull(mtx);
            mtx.SetIdentity();
            mtx[0, 2] = x;
            mtx[1, 2] = y;
        }
    }
}
