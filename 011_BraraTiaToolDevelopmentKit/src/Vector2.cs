using System;
using System.Linq;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Represents a Vector2.
    /// </summary>
    public sealed class Vector2 : ObservableObject, ICloneable, ISettable, IEquatable<Vector2>, IVector
    {
        #region -Fields-

        /// <summary>
        /// The x component.
        /// </summary>
        private float x;

        /// <summary>
        /// The y component.
        /// </summary>
        private float y;

        #endregion

        #region -Constructors-

        /// <summary>
        /// Initializes a new instance of the Vector2 class.
        /// </summary>
        public Vector2()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Vector2 class.
        /// </summary>
        /// <param name="source">The <see cref="Vector2"/> to copy.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        public Vector2(Vector2 source)
        {
            Set(source);
        }

        /// <summary>
        /// Initializes a new instance of the Vector2 class.
        /// </summary>
        /// <param name="x">The x component.</param>
        /// <param name="y">The y component.</param>
        public Vector2(float x, float y)
        {
            // Sets X and then Y, so two notifications are raised, in that order.
            Set(x, y);
        }

        /// <summary>
        /// Initializes a new instance of the Vector2 class.
        /// </summary>
        /// <param name="source"> An array of components.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        /// <exception cref="ArgumentException">source is not of length 2.</exception>
        public Vector2(float[] source)
        {
            // The array must have exactly 2 elements.
            Set(source);
        }

        #endregion

        #region -Properties-

        /// <summary>
        /// Gets a <see cref="Vector2"/> with all components set to zero.
        /// </summary>
        public static Vector2 Zero
        {
            get
            {
                // A new instance is made on every read, so callers may change the result without
                // touching a shared value.
                Vector2 vec = new Vector2();
                vec.SetZero();
                return vec;
            }
        }

        /// <summary>
        /// Gets the dimension of the <see cref="Vector2"/>.
        /// </summary>
        public int Dimension
        {
            get { return 2; }
        }

        /// <summary>
        /// Gets or sets the X component.
        /// </summary>
        [System.ComponentModel.NotifyParentProperty(true)]
        public float X
        {
            get
            {
                return this.x;
            }

            set
            {
                this.x = value;
                // NotifyParentProperty lets a property grid that shows this vector as a nested
                // property refresh its parent when X changes.
                OnPropertyChanged("X");
            }
        }

        /// <summary>
        /// Gets or sets the Y component.
        /// </summary>
        [System.ComponentModel.NotifyParentProperty(true)]
        public float Y
        {
            get
            {
                return this.y;
            }

            set
            {
                this.y = value;
                OnPropertyChanged("Y");
            }
        }

        /// <summary>
        /// Gets the scalar length.
        /// </summary>
        public float Length
        {
            // Math.Sqrt works in double and the result is cast back to float; a 3,4 vector gives
            // 5.
            get { return (float)Math.Sqrt(LengthSquared); }
        }

        /// <summary>
        /// Gets the squared scalar length.
        /// </summary>
        public float LengthSquared
        {
            get
            {
                // Can overflow to infinity for components above about 1.8e19, even when the true
                // length would fit in a float.
                return (X * X) + (Y * Y);
            }
        }

        /// <summary>
        /// Indexer to access the X and Y components.
        /// </summary>
        /// <param name="i">The Index.</param>
        /// <returns>The i-th component of the <see cref="Vector2"/>. </returns>
        /// <exception cref="ArgumentOutOfRangeException"> i is out of the range[0, 1].</exception>
        public float this[int i]
        {
            get
            {
                switch (i)
                {
                    case 0:
                        {
                            return X;
                        }

                    case 1:
                        {
                            return Y;
                        }

                    default:
                        {
                            // Only indices 0 and 1 are valid.
                            throw new ArgumentOutOfRangeException();
                        }
                }
            }

            set
            {
                switch (i)
                {
                    case 0:
                        {
                            X = value;
                            return;
                        }

                    case 1:
                        {
                            Y = value;
                            return;
                        }

                    default:
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                }
            }
        }

        #endregion

        #region -Operators-

        /// <summary>
        /// Adds two <see cref="Vector2"/> objects.
        /// </summary>
        /// <param name="lhs">The left-hand vector to add.</param>
        /// <param name="rhs">The right-hand vector to add.</param>
        /// <returns> A new <see cref="Vector2"/> that is the sum of two <see cref="Vector2"/>.</returns>
        /// <exception cref="ArgumentNullException">lhs or rhs is null.</exception>
        public static Vector2 operator +(Vector2 lhs, Vector2 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            return new Vector2(lhs.X + rhs.X, lhs.Y + rhs.Y);
        }

        /// <summary>
        /// Subtracts one <see cref="Vector2"/> from another.
        /// </summary>
        /// <param name="lhs">The left-hand vector from which subtraction occurs.</param>
        /// <param name="rhs">The right-hand vector by which subtraction occurs.</param>
        /// <returns> A new <see cref="Vector2"/> that is the difference of two <see cref="Vector2"/>.</returns>
        /// <exception cref="ArgumentNullException">lhs or rhs is null.</exception>
        public static Vector2 operator -(Vector2 lhs, Vector2 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            // Returns a new instance; neither operand is changed.
            return new Vector2(lhs.X - rhs.X, lhs.Y - rhs.Y);
        }

        /// <summary>
        /// Multiplies a <see cref="Vector2"/> by a float that represents a scalar.
        /// </summary>
        /// <param name="vec">The <see cref="Vector2"/>.</param>
        /// <param name="scalar">The scalar.</param>
        /// <returns> A new <see cref="Vector2"/> that is the product of a <see cref="Vector2"/> and a float that represents a scalar.</returns>
        /// <exception cref="ArgumentNullException">vec is null.</exception>
        public static Vector2 operator *(Vector2 vec, float scalar)
        {
            Ensure.Argument.NotNull(vec);

            return new Vector2(vec.X * scalar, vec.Y * scalar);
        }

        /// <summary>
        /// Divides a <see cref="Vector2"/> by a float that represents a scalar.
        /// </summary>
        /// <param name="vec">The <see cref="Vector2"/>.</param>
        /// <param name="scalar">The scalar.</param>
        /// <returns> A new <see cref="Vector2"/> that is the quotient of a <see cref="Vector2"/> and a float that represents a scalar.</returns>
        /// <exception cref="ArgumentNullException">vec is null.</exception>
        /// <exception cref="ArgumentException">scalar is zero.</exception>
        public static Vector2 operator /(Vector2 vec, float scalar)
        {
            Ensure.Argument.NotNull(vec);
            // Only an exact zero is rejected; a very small scalar can still give infinite
            // components.
            Ensure.Operation.DividerNotZero(scalar);

            // One reciprocal and two multiplies instead of two divides; the result can differ from
            // true division in the last bit.
            float rcp = 1 / scalar;
            return new Vector2(vec.X * rcp, vec.Y * rcp);
        }

        #endregion

        #region -Methods-

        /// <summary>
        /// Gets the dot product of two <see cref="Vector2"/> objects.
        /// </summary>
        /// <param name="lhs">The left-hand vector.</param>
        /// <param name="rhs">The right-hand vector.</param>
        /// <returns>The dot product of <paramref name="lhs"/> and <paramref name="rhs"/>.</returns>
        /// <exception cref="ArgumentNullException">lhs or rhs is null.</exception>
        public static float Dot(Vector2 lhs, Vector2 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            return lhs.X * rhs.X + lhs.Y * rhs.Y;
        }

        /// <summary>
        /// Creates a normalized copy of a <see cref="Vector2"/>.
        /// </summary>
        /// <param name="vec">The normalized <see cref="Vector2"/>.</param>
        /// <returns>A normalized copy of the <see cref="Vector2"/> passed in.</returns>
        public static Vector2 Normalize(Vector2 vec)
        {
            // The copy constructor throws ArgumentNullException for a null vec, and Normalize
            // throws DivideByZeroException for a nearly zero one.
            Vector2 result = new Vector2(vec);
            result.Normalize();
            return result;
        }

        /// <summary>
        /// Normalizes a <see cref="Vector2"/>.  Unlike <see cref="Normalize(Vector2)"/>, this method
        /// will not throw a <see cref="DivideByZeroException"/> if the <see cref="Vector2"/> has a zero length.
        /// </summary>
        /// <param name="vec">A<see cref="Vector2"/> to test and normalize.</param>
        /// <param name="substitute">The <see cref="Vector2"/> value to be substituted if normalization causes a <see cref="DivideByZeroException"/>.</param>
        /// <returns>true if the <see cref="Vector2"/> was normalized, otherwise false.</returns>
        /// <exception cref="ArgumentNullException">vec or substitute is null.</exception>
        public static bool SafeNormalize(Vector2 vec, Vector2 substitute)
        {
            Ensure.Argument.NotNull(vec);
            Ensure.Argument.NotNull(substitute);

            // The squared length is computed once and used for both the zero test and the scaling.
            float lengthSquared = vec.LengthSquared;

            if (vec.NearlyZero(lengthSquared))
            {
                // The substitute is copied into vec component by component; vec does not keep a
                // reference to it.
                vec.Set(substitute);
                return false;
            }
            else
            {
                // vec is changed in place and raises change notifications; no copy is made.
                vec.Normalize(lengthSquared);
                return true;
            }
        }

        /// <summary>
        /// Creates a float array representation of the <see cref="Vector2"/>.
        /// </summary>
        /// <returns> An array containing the x and y values of the vector.</returns>
        public float[] ToArray()
        {
            return new[] { X, Y };
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector2"/> to the values of an object that is an <see cref="IVector"/>.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <exception cref="ArgumentException">source is not an <see cref="IVector"/> of dimension 2.</exception>
        public void Set(object source)
        {
            // A null source fails this check and gives an ArgumentException, not an
            // ArgumentNullException.
            Ensure.Argument.True(source is IVector);

            Set(source as IVector);
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector2"/> to the values of an <see cref="IVector"/>.
        /// </summary>
        /// <param name="source">The <see cref="IVector"/>.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        /// <exception cref="ArgumentException">source.Dimension does not equal the Dimension of the <see cref="Vector2"/>.</exception>
        public void Set(IVector source)
        {
            Ensure.Argument.NotNull(source);
            // The dimensions must match exactly before source[0] and source[1] are read.
            Ensure.Argument.True(Dimension == source.Dimension);

            // Components are read through the IVector indexer, so any vector of dimension 2 can be
            // copied.
            Set(source[0], source[1]);
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector2"/> to the values of another <see cref="Vector2"/>.
        /// </summary>
        /// <param name="source">The <see cref="Vector2"/>.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        public void Set(Vector2 source)
        {
            Ensure.Argument.NotNull(source);

            Set(source.X, source.Y);
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector2"/>.
        /// </summary>
        /// <param name="x">The x value.</param>
        /// <param name="y">The y value.</param>
        public void Set(float x, float y)
        {
            // Two separate notifications; a listener on X sees the old Y.
            X = x;
            Y = y;
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector2"/> to the values of a float array.
        /// </summary>
        /// <param name="source">The float array.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        /// <exception cref="ArgumentException">source is not of length 2.</exception>
        public void Set(float[] source)
        {
            Ensure.Argument.NotNull(source);
            // Only an array of length exactly 2 is accepted.
            Ensure.Argument.True(Dimension == source.Length);

            Set(source[0], source[1]);
        }

        /// <summary>
        /// Sets all components to zero.
        /// </summary>
        public void SetZero()
        {
            X = 0.0f;
            Y = 0.0f;
        }

        /// <summary>
        /// Makes a copy of the <see cref="Vector2"/>.
        /// </summary>
        /// <returns> A copy of the <see cref="Vector2"/>.</returns>
        public object Clone()
        {
            return new Vector2(this);
        }

        /// <summary>
        /// Returns a value indicating whether the <see cref="Vector2"/> is zero.
        /// </summary>
        /// <returns>True, if the <see cref="Vector2"/> is zero.</returns>
        public bool IsZero()
        {
            // Counts lengths up to about 1e-7 as zero.
            return NearlyZero(LengthSquared);
        }

        /// <summary>
        /// Gets the dot product with another <see cref="Vector2"/>.
        /// </summary>
        /// <param name="vec">The right-hand <see cref="Vector2"/> by which dot product occurs.</param>
        /// <returns> The dot product of this and <see cref="Vector2"/>.</returns>
        /// <exception cref="ArgumentNullException">vec is null.</exception>
        public float Dot(Vector2 vec)
        {
            return Dot(this, vec);
        }

        /// <summary>
        /// Normalizes the <see cref="Vector2"/> by dividing it by its length.
        /// </summary>
        /// <exception cref="DivideByZeroException"> length is zero.</exception>
        public void Normalize()
        {
            float lengthSquared = LengthSquared;

            // A squared length at or below 1e-14 is treated as zero, so lengths up to about 1e-7
            // throw instead of being scaled up.
            if (NearlyZero(lengthSquared))
            {
                // Thrown by this code on purpose; float division by zero would give infinity, not
                // an exception.
                throw new DivideByZeroException();
            }

            Normalize(lengthSquared);
        }

        /// <summary>
        /// Normalizes the <see cref="Vector2"/>.  Unlike <see cref="Normalize()"/>, this method
        /// will not throw a <see cref="DivideByZeroException"/> if the Vector has a zero length.
        /// </summary>
        /// <param name="substitute">The value to be substituted if the <see cref="Vector2"/> has a 
        /// magnitude of zero..</param>
        /// <returns>true if the <see cref="Vector2"/> was normalized, otherwise false</returns>
        /// <exception cref="ArgumentNullException">substitute is null.</exception>
        public bool SafeNormalize(Vector2 substitute)
        {
            // Changes this instance in place.
            return SafeNormalize(this, substitute);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Vector2"/> is equal to the current <see cref="Vector2"/>.
        /// </summary>
        /// <param name="other">The <see cref="Vector2"/> to compare with the current <see cref="Vector2"/>.</param>
        /// <returns>
        /// true if the specified <see cref="Vector2"/> is equal to the current <see cref="Vector2"/>; otherwise, false.
        /// </returns>
        public override bool Equals(object other)
        {
            return Equals(other as Vector2);
        }

        /// <summary>
        /// Determines whether this instance and a specified <see cref="Vector2"/> have the same value.
        /// </summary>
        /// <param name="other">The <see cref="Vector2"/> to compare to this instance.</param>
        /// <returns>
        /// true if the value of the value parameter is the same as the value of this instance; otherwise, false. If value is null, the method returns false.
        /// </returns>
        public bool Equals(Vector2 other)
        {
            if (other == null)
            {
                return false;
            }
            else if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            // Exits early at the first component that differs; the comparison is exact, so NaN
            // components are never equal.
            if (this.X != other.X)
            {
                return false;
            }

            return this.Y == other.Y;
        }

        /// <summary>
        /// Determines whether this instance and a specified <see cref="Vector2"/> have the same value, with a specified tolerance.
        /// </summary>
        /// <param name="other">The <see cref="Vector2"/> to compare to this instance.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>
        /// true if the value of the value parameter is the same as the value of this instance with the specified tolerance; otherwise, false. If value is null, the method returns false.
        /// </returns>
        public bool Equals(Vector2 other, float tolerance)
        {
            if (other == null)
            {
                return false;
            }
            else if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            // Stops at the first component outside the tolerance; every component must pass on its
            // own.
            if (FloatUtility.NearlyEqual(X, other.X, tolerance) == false)
            {
                return false;
            }

            return FloatUtility.NearlyEqual(Y, other.Y, tolerance);
        }

        /// <summary>
        /// Returns the hashcode of the <see cref="Vector2"/>.
        /// </summary>
        /// <returns>Hashcode.</returns>
        public override int GetHashCode()
        {
            // XOR is symmetric, so (1,2) and (2,1) hash the same, and (a,a) always hashes to 0.
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        /// <summary>
        /// Converts the value of the current <see cref="Vector2"/> object to its equivalent string representation.
        /// </summary>
        /// <returns>A string representation of the <see cref="Vector2"/>.</returns>
        public override string ToString()
        {
            // Formatting follows the current culture.
            return string.Format("[{0} {1}]", X, Y);
        }

        // Internal Methods

        /// <summary>
        /// Returns a value indicating whether a float value is (nearly) zero.
        /// </summary>
        /// <param name="lengthSquared">Squared length.</param>
        /// <returns>True, if the squared length is nearly zero.</returns>
        private bool NearlyZero(float lengthSquared)
        {
            const float ZeroTolerance = 1e-14f;

            // 1e-14 is the squared-length threshold, the same one Vector1 and Vector4 use.
            return lengthSquared <= ZeroTolerance;
        }

        /// <summary>
        /// Normalizes the <see cref="Vector2"/> by dividing it by its length.
        /// </summary>
        /// <param name="lengthSquared">Squared length.</param>
        private void Normalize(float lengthSquared)
        {
            // Exact test: a vector whose squared length is already 1 is not rescaled, so no
            // rounding and no notifications happen.
            if (lengthSquared != 1)
            {
                // For 3,4 the squared length is 25, so norm is 0.2 and the result is 0.6,0.8.
                float norm = 1 / (float)Math.Sqrt(lengthSquared);

                // The scaled copy is written back through Set, which raises X and Y notifications.
                Set(this * norm);
            }
        }

        #endregion
    }
}
