/*
 * Computes the determinant and inverse of the top-left 2×2 block of any matrix type that has a
 * settable [row, column] indexer and a parameterless constructor.
 */
namespace BraraTia.ToolDevelopmentKit
{
    internal static class Matrix22Function<TMatrix> where TMatrix : BraraTia.ToolDevelopmentKit.IMatrix, new()
    {
        public static TMatrix Invert(TMatrix mtx)
        {
            float determinant = BraraTia.ToolDevelopmentKit.Matrix22Function<TMatrix>.GetDeterminant(mtx);
            // Only an exact 0 is rejected, and then default(TMatrix) is returned, which is null
            // for class matrix types.
            if(determinant == 0f)
            {
                return default(TMatrix);
            }
            // Builds the adjugate scaled by 1/det. For example, [[2,1],[4,3]] has det 2 and
            // becomes [[1.5,-0.5],[-2,1]].
            determinant = 1f / determinant;
            TMatrix tMatrix2 = new TMatrix();
			tMatrix2[0, 0] = mtx[1, 1] * determinant;
			tMatrix2[0, 1] = -mtx[0, 1] * determinant;
			tMatrix2[1, 0] = -mtx[1, 0] * determinant;
			tMatrix2[1, 1] = mtx[0, 0] * determinant;
			return tMatrix2;
        }
        public static float GetDeterminant(TMatrix mtx)
        {
            return mtx[0, 0] * mtx[1, 1] - mtx[0, 1] * mtx[1, 0];
        }
    }
}
