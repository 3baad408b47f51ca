// --------------------------------------------------------------------------------
// MatrixCommon.cs
// --------------------------------------------------------------------------------

using System;
using System.Text;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// 行列に対する機能を提供します。
    /// </summary>
    /// <typeparam name="TMatrix">行列の型</typeparam>
    internal static class MatrixFunction<TMatrix> where TMatrix : class, IMatrix, new()
    {
        #region 公開メソッド

        /// <summary>
        /// 転置行列を求めます。
        /// </summary>
        /// <param name="mtx">行列</param>
        public static void Transpose(TMatrix mtx)
        {
            Ensure.Argument.NotNull(mtx);

            // Only the leading square block of size min(rows, columns) is transposed in place. For
            // a 2x3 matrix that size is 2, so the 2x2 block is transposed and the column loop
            // below zeroes column 2.
            var rowColMin = Math.Min(mtx.RowCount, mtx.ColumnCount);

            for (var i = 0; i < rowColMin; ++i)
            {
                // j stays below the diagonal, so each off-diagonal pair is swapped exactly once.
                // Looping over every column would swap each pair twice and leave the matrix
                // unchanged. Diagonal elements are never touched.
                for (var j = 0; j < i; ++j)
                {
                    var temp = mtx[i, j];
                    mtx[i, j] = mtx[j, i];
                    mtx[j, i] = temp;
                }
            }

            // Rows past the square block exist only when there are more rows than columns, and
            // they are zeroed across every column.
            for (var i = rowColMin; i < mtx.RowCount; ++i)
            {
                for (var j = 0; j < mtx.ColumnCount; ++j)
                {
                    mtx[i, j] = 0;
                }
            }

            // Columns past the square block are zeroed in every row. At most one of these two
            // trailing loops runs, and neither runs for a square matrix.
            for (var i = rowColMin; i < mtx.ColumnCount; ++i)
            {
                for (var j = 0; j < mtx.RowCount; ++j)
                {
                    mtx[j, i] = 0;
                }
            }
        }

        /// <summary>
        /// 指定した行列の加算を行います。
        /// </summary>
        /// <param name="lhs">被演算行列</param>
        /// <param name="rhs">演算行列</param>
        /// <returns>演算結果</returns>
        public static IMatrix Add(TMatrix lhs, TMatrix rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            // The result comes from the parameterless constructor, so its size is whatever TMatrix
            // defaults to. The result, lhs and rhs are all indexed over lhs's row and column
            // counts.
            var result = new TMatrix();

            var rowCount = lhs.RowCount;
            var columnCount = lhs.ColumnCount;

            for (var i = 0; i < rowCount; ++i)
            {
                for (var j = 0; j < columnCount; ++j)
                {
                    result[i, j] = lhs[i, j] + rhs[i, j];
                }
            }

            return result;
        }

        /// <summary>
        /// 指定した行列の減算を行います。
        /// </summary>
        /// <param name="lhs">被演算行列</param>
        /// <param name="rhs">演算行列</param>
        /// <returns>演算結果</returns>
        public static IMatrix Subtract(TMatrix lhs, TMatrix rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            // Works like Add, subtracting element by element over lhs's dimensions into a new
            // matrix, so 5 minus 2 gives 3 at that position. Neither input is modified.
            var result = new TMatrix();

            var rowCount = lhs.RowCount;
            var columnCount = lhs.ColumnCount;

            for (var i = 0; i < rowCount; ++i)
            {
                for (var j = 0; j < columnCount; ++j)
                {
                    result[i, j] = lhs[i, j] - rhs[i, j];
                }
            }

            return result;
        }

        /// <summary>
        /// 指定した行列に対してスカラを乗算します。
        /// </summary>
        /// <param name="mtx">被演算行列</param>
        /// <param name="scalar">スカラ</param>
        /// <returns>演算結果</returns>
        public static IMatrix Multiply(TMatrix mtx, float scalar)
        {
            Ensure.Argument.NotNull(mtx);

            // The products go into a new matrix and mtx is left untouched. Each element is scaled,
            // so an element of 1.5 times 2 becomes 3.
            var result = (IMatrix)new TMatrix();

            var rowCount = mtx.RowCount;
            var columnCount = mtx.ColumnCount;
            for (var i = 0; i < rowCount; ++i)
            {
                for (var j = 0; j < columnCount; ++j)
                {
                    result[i, j] = mtx[i, j] * scalar;
                }
            }

            return result;
        }

        /// <summary>
        /// 行列をスカラで除算します。
        /// </summary>
        /// <param name="mtx">被演算行列</param>
        /// <param name="scalar">スカラ</param>
        /// <returns>演算結果</returns>
        public static IMatrix Divide(TMatrix mtx, float scalar)
        {
            Ensure.Argument.NotNull(mtx);
            // The divisor check runs before the loop, so it happens before any element is divided.
            Ensure.Operation.DividerNotZero(scalar);

            var result = (IMatrix)new TMatrix();

            var rowCount = mtx.RowCount;
            var columnCount = mtx.ColumnCount;
            for (var i = 0; i < rowCount; ++i)
            {
                for (var j = 0; j < columnCount; ++j)
                {
                    // Each element is divided by the same scalar, so an element of 3 divided by 2
                    // becomes 1.5.
                    result[i, j] = mtx[i, j] / scalar;
                }
            }

            return result;
        }

        /// <summary>
        /// ゼロ行列にします。
        /// </summary>
        /// <param name="mtx">設定先行列</param>
        public static void SetZero(TMatrix mtx)
        {
            Ensure.Argument.NotNull(mtx);

            var rowCount = mtx.RowCount;
            var columnCount = mtx.ColumnCount;

            // Every element is overwritten, so whatever the matrix held before does not affect the
            // result.
            for (var i = 0; i < rowCount; ++i)
            {
                for (var j = 0; j < columnCount; ++j)
                {
                    mtx[i, j] = 0;
                }
            }
        }

        /// <summary>
        /// 単位行列にします。
        /// </summary>
        /// <param name="mtx">設定先行列</param>
        public static void SetIdentity(TMatrix mtx)
        {
            Ensure.Argument.NotNull(mtx);

            var rowCount = mtx.RowCount;
            var columnCount = mtx.ColumnCount;

            for (var i = 0; i < rowCount; ++i)
            {
                for (var j = 0; j < columnCount; ++j)
                {
                    // Ones go where the row index equals the column index, so a non-square 2x3
                    // matrix becomes [1 0 0][0 1 0].
                    mtx[i, j] = i == j ? 1 : 0;
                }
            }
        }

        /// <summary>
        /// 行列を設定します。
        /// </summary>
        /// <param name="source">設定元行列</param>
        /// <param name="destination">設定先行列</param>
        public static void Set(TMatrix source, TMatrix destination)
        {
            Ensure.Argument.NotNull(source);
            Ensure.Argument.NotNull(destination);

            // Bounds come from source alone, so destination is indexed up to source's size. Any
            // cells of a larger destination outside that range keep their old values.
            var rowCount = source.RowCount;
            var columnCount = source.ColumnCount;

            for (var i = 0; i < rowCount; ++i)
            {
                for (var j = 0; j < columnCount; ++j)
                {
                    destination[i, j] = source[i, j];
                }
            }
        }

        /// <summary>
        /// 任意の行列を設定します。
        /// </summary>
        /// <typeparam name="TSourceMatrix">設定元行列タイプ</typeparam>
        /// <param name="source">設定元行列</param>
        /// <param name="destination">設定先行列</param>
        public static void Set<TSourceMatrix>(TSourceMatrix source, TMatrix destination) where TSourceMatrix : IMatrix
        {
            Ensure.Argument.NotNull(source);
            Ensure.Argument.NotNull(destination);

            var srcRowCount = source.RowCount;
            var srcColumnCount = source.ColumnCount;
            var dstRowCount = destination.RowCount;
            var dstColumnCount = destination.ColumnCount;

            // Only the overlap of the two shapes is copied. Because i and j only increase, the
            // first index outside destination ends that loop for good.
            for (var i = 0; i < srcRowCount; ++i)
            {
                if (i >= dstRowCount)
                {
                    break;
                }

                for (var j = 0; j < srcColumnCount; ++j)
                {
                    if (j >= dstColumnCount)
                    {
                        break;
                    }

                    destination[i, j] = source[i, j];
                }
            }

            // Cells that lie beyond source in both row and column get identity values. A 3x3
            // source into a 4x4 destination sets [3,3] to 1, while row 3 columns 0 to 2 and column
            // 3 rows 0 to 2 keep whatever destination held.
            for (var i = srcRowCount; i < dstRowCount; ++i)
            {
                for (var j = srcColumnCount; j < dstColumnCount; ++j)
                {
                    if (i == j)
                    {
                        destination[i, j] = 1;
                    }
                    else
                    {
                        destination[i, j] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 比較を行います。
        /// </summary>
        /// <param name="lhs">左辺項</param>
        /// <param name="rhs">右辺項</param>
        /// <returns>比較結果</returns>
        public static bool Equals(TMatrix lhs, TMatrix rhs)
        {
            // Only lhs is required. A null rhs returns false below instead of failing the argument
            // check.
            Ensure.Argument.NotNull(lhs);

            // Passing the same instance twice returns true without scanning any elements.
            if (ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            if (rhs == null)
            {
                return false;
            }

            // Dimensions come from lhs only, and elements are compared exactly. The first mismatch
            // returns false.
            var rowCount = lhs.RowCount;
            var columnCount = lhs.ColumnCount;
            for (var i = 0; i < rowCount; ++i)
            {
                for (var j = 0; j < columnCount; ++j)
                {
                    if (lhs[i, j] != rhs[i, j])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 誤差を含めた比較を行います。
        /// </summary>
        /// <param name="lhs">左辺項</param>
        /// <param name="rhs">右辺項</param>
        /// <param name="tolerance">許容誤差</param>
        /// <returns>比較結果</returns>
        public static bool Equals(TMatrix lhs, TMatrix rhs, float tolerance)
        {
            Ensure.Argument.NotNull(lhs);

            if (ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            if (rhs == null)
            {
                return false;
            }

            // Walks the elements the same way as the exact overload, but a pair passes whenever
            // FloatUtility.NearlyEqual accepts it under tolerance.
            var rowCount = lhs.RowCount;
            var columnCount = lhs.ColumnCount;
            for (var i = 0; i < rowCount; ++i)
            {
                for (var j = 0; j < columnCount; ++j)
                {
                    if (!FloatUtility.NearlyEqual(lhs[i, j], rhs[i, j], tolerance))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// ハッシュ値を計算します。
        /// </summary>
        /// <param name="mtx">行列</param>
        /// <returns>ハッシュ値</returns>
        public static int GetHashCode(IMatrix mtx)
        {
            // XORs every element's hash, starting from 0. Order does not matter and equal pairs
            // cancel, so the 2x2 identity gives hash(1)^hash(0)^hash(0)^hash(1) = 0. Transposing a
            // square matrix keeps its hash.
            var hashCode = 0;

            var rowCount = mtx.RowCount;
            var columnCount = mtx.ColumnCount;
            for (var i = 0; i < rowCount; ++i)
            {
                for (var j = 0; j < columnCount; ++j)
                {
                    hashCode ^= mtx[i, j].GetHashCode();
                }
            }

            return hashCode;
        }

        /// <summary>
        /// 文字列化します。
        /// </summary>
        /// <param name="mtx">行列</param>
        /// <returns>文字列化結果</returns>
        public static String ToString(IMatrix mtx)
        {
            // Each row is written in brackets, all inside parentheses and separated by single
            // spaces, so the 2x2 identity becomes ([1 0] [0 1]). A matrix with no rows gives ().
            var sb = new StringBuilder();

            sb.Append("(");

            var rowCount = mtx.RowCount;
            var columnCount = mtx.ColumnCount;
            for (var i = 0; i < rowCount; ++i)
            {
                sb.Append("[");

                for (var j = 0; j < columnCount; ++j)
                {
                    // AppendFormat without a format provider uses the current culture, so decimal
                    // separators in the output can differ between machines.
                    sb.AppendFormat("{0}", mtx[i, j]);

                    // Separators go only between elements, so no row ends with a trailing space;
                    // the row check below does the same between rows.
                    if (j != columnCount - 1)
                    {
                        sb.Append(" ");
                    }
                }

                sb.Append("]");

                if (i != rowCount - 1)
                {
                    sb.Append(" ");
                }
            }

            sb.Append(")");

            return sb.ToString();
        }

        #endregion // 公開メソッド
    }
}
