/*
 * Models a box with arbitrary orientation, stored as a center, a 3x3 rotation and edge lengths,
 * and derives it from a point set by principal component analysis. CalculateByPCA takes the mean
 * and covariance of the points, diagonalises the covariance with EigenvalueDecomposition and
 * rotate, and orders the eigenvectors by descending eigenvalue via sortMethod into the rows of the
 * rotation. It then projects the points onto those rows to find the extents and center.
 * VertexPositions turns this state into eight world-space corners, which MakeAABB and
 * MakeBoundingSphere build on.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// 有向バウンディングボックスを表します。
    /// </summary>
    public class OrientedBoundingBox : BoundingVolume
    {
        /// <summary>
        /// 頂点の個数を取得します。
        /// </summary>
        public static readonly int VertexCount = 8;

        /// <summary>
        /// 標準の Size を取得します。
        /// </summary>
        public const float DefaultSize = 1.0f;
        
        /// <summary>
        /// Default state: zero center, a new Matrix33 and unit size; CalculateByPCA with no points
        /// restores this same state.
        /// </summary>
        private Vector3 m_Center    = new Vector3();
        private Matrix33 m_Rotation = new Matrix33();
        private Vector3 m_Size      = new Vector3( DefaultSize, DefaultSize, DefaultSize );

        /// <summary>
        /// Oriented Bounding Box クラスのインスタンスを初期化します。
        /// </summary>
        public OrientedBoundingBox() : base()
        {
        }

        /// <summary>
        /// コピーコンストラクタです。
        /// </summary>
        /// <param name="source">コピー元</param>
        public OrientedBoundingBox( OrientedBoundingBox source ) : this()
        {
            Set( source );
        }

        /// <summary>
        /// 中心位置を取得します。
        /// </summary>
        public Vector3 CenterPosition
        {
            get { return m_Center; }
        }

        /// <summary>
        /// 回転行列を取得します。
        /// </summary>
        public Matrix33 OrientationMatrix
        {
            get { return m_Rotation; }
        }

        /// <summary>
        /// 大きさを取得します。
        /// </summary>
        public Vector3 Size
        {
            get { return m_Size; }
        }

        /// <summary>
        /// 頂点位置座標８個の配列を取得します。
        ///     0  1     5  4
        ///     | /       \ |
        ///     2  3 <--  7  6
        /// </summary>
        public Vector3[] VertexPositions
        {
            get
            {
                // Corner index bits choose the signs: bit 2 picks x, bit 1 picks y and bit 0 picks
                // z, negative when the bit is 0. With Size (2, 4, 6) the halves are 1, 2 and 3, so
                // local corner 5 is (1, -2, 3) before it is rotated and moved to the center.
                float halfX = Size.X * 0.5f;
                float halfY = Size.Y * 0.5f;
                float halfZ = Size.Z * 0.5f;
                Vector3[] poss =
                {
                    new Vector3( -halfX, -halfY, -halfZ ),
                    new Vector3( -halfX, -halfY,  halfZ ),
                    new Vector3( -halfX,  halfY, -halfZ ),
                    new Vector3( -halfX,  halfY,  halfZ ),
                    new Vector3(  halfX, -halfY, -halfZ ),
                    new Vector3(  halfX, -halfY,  halfZ ),
                    new Vector3(  halfX,  halfY, -halfZ ),
                    new Vector3(  halfX,  halfY,  halfZ ),
                };
                for ( int i = 0; i != VertexCount; ++i )
                {
                    poss[i] = OrientationMatrix * poss[i] + CenterPosition;
                }
                
                return poss;
            }
        }

        /// <summary>
        /// CenterPosition、OrientationMatrix、Size の値を PCA で計算します。
        /// </summary>
        /// <param name="poss">Vector3 型のリスト</param>
        public void CalculateByPCA( IList<Vector3> poss )
        {
            if ( poss.Count == 0 )
            {
                m_Center = new Vector3();
                m_Rotation = new Matrix33();
                m_Size = new Vector3( DefaultSize, DefaultSize, DefaultSize );
                return;
            }


            Vector3 mean = new Vector3();
            foreach ( Vector3 pos in poss )
            {
                mean += pos;
            }
            mean /= poss.Count;


            // Only the upper triangle of the covariance sum is accumulated; after dividing by the
            // point count the lower triangle is mirrored from it, giving a symmetric matrix.
            const int NUM = 3;
            float[ , ] sumMat = new float[ NUM, NUM ];

            foreach ( Vector3 pos in poss )
            {
                for ( int i = 0; i < NUM; ++i )
                {
                    for ( int j = i; j < NUM; ++j )
                    {
                        sumMat[i, j] += ( pos[i] - mean[i] ) * ( pos[j] - mean[j] );
                    }
                }
            }

            for ( int i = 0; i < NUM; ++i )
            {
                for ( int j = i; j < NUM; ++j )
                {
                    sumMat[i, j] /= poss.Count;
                    if ( i != j )
                    {
                        sumMat[j, i] = sumMat[i, j];
                    }
                }
            }

            
            float[ , ] mat;
            float[ ] eigenValues;
            // sumMat is overwritten by the decomposition. On false, the rotation becomes identity,
            // so the box is measured along the world axes.
            bool isSolution = EigenvalueDecomposition( sumMat, out mat, out eigenValues );
            if ( !isSolution )
            {
                m_Rotation.SetIdentity();
            }
            else
            {
                List<KeyValuePair<float, int>> pairs = new List<KeyValuePair<float, int>>();
                for ( int i = 0; i < eigenValues.Length; ++i )
                {
                    pairs.Add( new KeyValuePair<float, int>( eigenValues[i], i ) );
                }
                // Pairs of eigenvalue and column index are sorted in descending order, so row 0 of
                // m_Rotation becomes the eigenvector of largest variance; column pairs[i].Value of
                // the eigenvector matrix is copied into row i.
                pairs.Sort( sortMethod );
                
                for ( int i = 0; i < NUM; ++i )
                {
                    for ( int j = 0; j < NUM; ++j )
                    {
                        m_Rotation[i, j] = mat[j, pairs[i].Value];
                    }
                }
            }
            

            float[ ] vMin = new float[ NUM ];
            float[ ] vMax = new float[ NUM ];
            // Multiplying by m_Rotation projects each point onto the box axes; the first point
            // seeds both minimum and maximum, so no sentinel values are needed.
            Vector3 v = m_Rotation * poss[0];
            for ( int i = 0; i < NUM; ++i )
            {
                vMin[i] = vMax[i] = v[i];
            }
            
            for ( int index = 1; index < poss.Count; ++index )
            {
                v = m_Rotation * poss[index];
                for ( int i = 0; i < NUM; ++i )
                {
                    vMax[i] = Math.Max( v[i], vMax[i] );
                    vMin[i] = Math.Min( v[i], vMin[i] );
                }
            }

            // Size is the extent along each axis, and the center is the midpoint of each extent
            // mapped back through the transpose of m_Rotation (row i scaled by the midpoint on
            // axis i). Example: points (0,0,0) and (2,0,0) give a covariance whose only nonzero
            // entry is xx = 1 and a first axis of (1,0,0); the extent along it runs 0 to 2, so
            // that size is 2 and the center is (1,0,0).
            m_Center = new Vector3();
            for ( int i = 0; i < NUM; ++i )
            {
                m_Size[i] = vMax[i] - vMin[i];
                for ( int j = 0; j < NUM; ++j )
                {
                    m_Center[j] += ( vMax[i] + vMin[i] ) / 2.0f * m_Rotation[i, j];
                }
            }
            
            for ( int i = 0; i < NUM; ++i )
            {
                m_Center[i] = FloatUtility.RoundToZero( m_Center[i] );
                m_Size[i] = FloatUtility.RoundToZero( m_Size[i] );
                for ( int j = 0; j < NUM; ++j )
                {
                    m_Rotation[i, j] = FloatUtility.RoundToZero( m_Rotation[i, j] );
                }
            }
        }

        /// <summary>
        /// 直方体のバウンディングボックスを作ります。
        /// </summary>
        /// <returns>直方体のバウンディングボックス</returns>
        public AxisAlignedBoundingBox MakeAABB()
        {
            // min and max start at zero, but on the first vertex both are overwritten with that
            // vertex after the comparisons, so the result depends only on the eight corners.
            // Example: corners whose x values span -1 to 3 give center x 1 and size x 4.
            Vector3 max = new Vector3();
            Vector3 min = new Vector3();
            int count = 0;

            Vector3[ ] vertices = this.VertexPositions;
            for ( int i = 0; i < vertices.Length; ++i )
            {
                Vector3 pos = vertices[i];

                if ( pos.X > max.X ) { max.X = pos.X; }
                if ( pos.X < min.X ) { min.X = pos.X; }
                if ( pos.Y > max.Y ) { max.Y = pos.Y; }
                if ( pos.Y < min.Y ) { min.Y = pos.Y; }
                if ( pos.Z > max.Z ) { max.Z = pos.Z; }
                if ( pos.Z < min.Z ) { min.Z = pos.Z; }

                if ( count == 0 )
                {
                    min.Set( pos );
                    max.Set( pos );
                }

                ++count;
            }


            Vector3 cp = ( max + min ) / 2.0f;
            Vector3 size = max - min;
            AxisAlignedBoundingBox aabb = new AxisAlignedBoundingBox
            {
                CenterPosition = cp,
                Size = size,
            };
            return aabb;
        }

        /// <summary>
        /// 球体のバウンディングボックスを作ります。
        /// </summary>
        /// <returns>球体のバウンディングボックス</returns>
        public BoundingSphere MakeBoundingSphere()
        {
            // The sphere is fitted to the same eight world-space corners that VertexPositions
            // returns.
            BoundingSphere sphere = new BoundingSphere();
            sphere.Set( this.VertexPositions );
            return sphere;
        }
        
        /// <summary>
        /// インスタンスのコピーを生成します。
        /// </summary>
        /// <returns>コピーを行ったインスタンス</returns>
        public override object Clone()
        {
            return new OrientedBoundingBox( this );
        }

        /// <summary>
        /// クラスのメンバを設定します。
        /// </summary>
        /// <param name="source">コピー元</param>
        public override void Set( object source )
        {
            // A source of any other type becomes null through the as cast and reaches the null
            // check in the typed overload.
            this.Set( source as OrientedBoundingBox );
        }

        /// <summary>
        /// クラスのメンバを設定します。
        /// </summary>
        /// <param name="source">コピー元</param>
        protected void Set( OrientedBoundingBox source )
        {
            Ensure.Argument.NotNull( source );
            
            this.CenterPosition.Set( source.CenterPosition );
            this.OrientationMatrix.Set( source.OrientationMatrix );
            this.Size.Set( source.Size );
        }

        /// <summary>
        /// Diagonalises a symmetric 3x3 matrix by repeated plane rotations, each of which zeroes
        /// one element above the diagonal; only the upper triangle is read or written, and the
        /// input is overwritten. eigenVector starts as identity and gathers every rotation, so its
        /// columns end as eigenvectors. Returns true once the off-diagonal sum is exactly zero, or
        /// false after 50 sweeps.
        /// </summary>
        private static bool EigenvalueDecomposition(
            float[,] mat,
            out float[,] eigenVector, out float[] eigenValue
        )
        {
            const int NUM = 3;
            float[] a = new float[ NUM ];
            float[] z = new float[ NUM ];

            eigenVector = new float[ NUM, NUM ];
            eigenValue = new float[ NUM ];
            for ( int i = 0; i < NUM; ++i ) { eigenVector[ i, i ] = 1.0f; }
            for ( int i = 0; i < NUM; ++i ) { eigenValue[ i ] = a[i] = mat[ i, i ]; }
            for ( int i = 0; i < NUM; ++i ) { z[i] = 0.0f; }

            const int limit = 50;
            for ( int count = 0; count < limit; ++count )
            {
                float sum = 0.0f;
                for ( int i = 0; i < NUM - 1; ++i )
                {
                    for ( int j = i + 1; j < NUM; ++j )
                    {
                        sum += Math.Abs( mat[i, j] );
                    }
                }
                if ( sum == 0.0f )
                {
                    return true;
                }

                // During the first three sweeps only elements above a fifth of the mean
                // off-diagonal magnitude (0.2 * sum / 9) are rotated; later sweeps rotate any
                // nonzero element.
                float threshold = ( count < 3 ) ? 0.2f * sum / ( NUM * NUM ) : 0.0f;


                for ( int i = 0; i < NUM - 1; ++i )
                {
                    for ( int j = i + 1; j < NUM; ++j )
                    {
                        float g = 100.0f * Math.Abs( mat[i, j] );
                        // From the fifth sweep on, an element so small that adding 100 times its
                        // size leaves both diagonal magnitudes unchanged in float precision is set
                        // to zero without a rotation.
                        if ( count > 3 &&
                             Math.Abs( eigenValue[i] ) + g == Math.Abs( eigenValue[i] ) &&
                             Math.Abs( eigenValue[j] ) + g == Math.Abs( eigenValue[j] ) )
                        {
                            mat[i, j] = 0.0f;
                            continue;
                        }
                        if ( !( Math.Abs( mat[i, j] ) > threshold ) )
                        {
                            continue;
                        }

                        float h = eigenValue[j] - eigenValue[i];
                        float t;
                        // t is the tangent of the rotation angle, taken as the root of smaller
                        // magnitude so the angle stays within 45 degrees; when h dwarfs the
                        // element, t is taken as element / h, so theta squared is never formed.
                        if ( Math.Abs( h ) + g != Math.Abs( h ) )
                        {
                            float theta = 0.5f * h / mat[i, j];
                            t = 1.0f / ( Math.Abs( theta ) + (float)Math.Sqrt( (double)( 1.0f + theta * theta ) ) );
                            if ( theta < 0.0f ) { t = -t; }
                        }
                        else
                        {
                            t = mat[i, j] / h;
                        }

                        float cos = 1.0f / (float)Math.Sqrt( (double)( 1.0f + t * t ) );
                        float sin = t * cos;
                        float tmp = sin / ( 1.0f + cos );
                        h = t * mat[i, j];
                        // z collects this sweep's diagonal changes; they are added to the running
                        // totals in a once the sweep ends, and eigenValue is reset from a.
                        z[i] -= h;
                        z[j] += h;
                        eigenValue[i] -= h;
                        eigenValue[j] += h;
                        mat[i, j] = 0.0f;
                        // These loops cover the other elements of rows and columns i and j that
                        // lie above the diagonal.
                        for ( int k = 0; k < i; ++k ) { rotate( mat, sin, tmp, k, i, k, j ); }
                        for ( int k = i + 1; k < j; ++k ) { rotate( mat, sin, tmp, i, k, k, j ); }
                        for ( int k = j + 1; k < NUM; ++k ) { rotate( mat, sin, tmp, i, k, j, k ); }
                        for ( int k = 0; k < NUM; ++k ) { rotate( eigenVector, sin, tmp, k, i, k, j ); }
                    }
                }

                for ( int i = 0; i < NUM; ++i )
                {
                    a[ i ] += z[ i ];
                    eigenValue[ i ] = a[ i ];
                    z[ i ] = 0.0f;
                }
            }


            return false;
        }

        /// <summary>
        /// Rotates the elements at (i1, j1) and (i2, j2) by the angle whose sine is sin, with tmp =
        /// sin / (1 + cos); since 1 - sin * tmp equals cos, the updates equal g*cos - h*sin and
        /// h*cos + g*sin.
        /// </summary>
        private static void rotate(
            float[ , ] a,
            float sin, float tmp,
            int i1, int j1,
            int i2, int j2
        )
        {
            float g, h;
            g = a[ i1, j1 ];
            h = a[ i2, j2 ];
            a[ i1, j1 ] = g - sin * ( h + g * tmp );
            a[ i2, j2 ] = h + sin * ( g - h * tmp );
        }

        /// <summary>
        /// Orders pairs by descending Key, the eigenvalue; List.Sort is not stable, so equal
        /// eigenvalues keep no guaranteed order.
        /// </summary>
        private static int sortMethod(
            KeyValuePair<float, int> first,
            KeyValuePair<float, int> second
        )
        {
            return second.Key.CompareTo( first.Key );
        }
    }
}
