/*
 * Generic helpers for square matrices: a product that fills a new instance cell by cell, and a
 * transpose forwarded to MatrixFunction.
 */
namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Helpers for square matrices (Matrix22), beside MatrixFunction.
    /// </summary>
    internal static class MatrixSquareFunction<TMatrix> where TMatrix : class, IMatrix, new()
    {
        /// <summary>
        /// Plain matrix product lhs · rhs.
        /// </summary>
        public static IMatrix Multiply(TMatrix lhs, TMatrix rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            // Every cell is overwritten below, so the starting values of new TMatrix() do not
            // matter.
            TMatrix result = new TMatrix();
            for (int i = 0; i < result.RowCount; ++i)
            {
                for (int j = 0; j < result.ColumnCount; ++j)
                {
                    float sum = 0.0f;
                    // ColumnCount also serves as the inner length, which fits only when rows and
                    // columns match. For [[1,2],[3,4]] · [[5,6],[7,8]], cell [0,0] is 1·5 + 2·7 =
                    // 19.
                    for (int k = 0; k < result.ColumnCount; ++k)
                    {
                        sum += lhs[i, k] * rhs[k, j];
                    }
                    result[i, j] = sum;
                }
            }
            return result;
        }

        public static void Transpose(TMatrix mtx)
        {
            MatrixFunction<TMatrix>.Transpose(mtx);
        }
    }
}
