/*
 * Resets any matrix type with a [row, column] indexer to identity and then writes a 2D scale or
 * rotation into its top-left 2×2 block.
 */
namespace BraraTia.ToolDevelopmentKit
{
    internal static class Matrix2DScaleRotateFunction<TMatrix> where TMatrix : BraraTia.ToolDevelopmentKit.IMatrix, new()
    {
        public static void SetScale(TMatrix mtx, float x, float y)
        {
            Ensure.Argument.NotNull(mtx);
            mtx.SetIdentity();
            mtx[0, 0] = x;
            mtx[1, 1] = y;
        }
        public static void SetRotate(TMatrix mtx, float radian)
        {
            Ensure.Argument.NotNull(mtx);
            // Sine and cosine are computed in double and narrowed to float.
            float val = (float)System.Math.Sin((double)radian);
            float val2 = (float)System.Math.Cos((double)radian);
            // The identity reset clears every cell outside the 2×2 block, a translation column
            // included.
            mtx.SetIdentity();
            mtx[0, 0] = val2;
            mtx[0, 1] = -val;
            mtx[1, 0] = val;
            mtx[1, 1] = val2;
        }
    }
}
