using System;
using System.Linq;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Represents a Vector4.
    /// </summary>
    public sealed class Vector4 : ObservableObject, ICloneable, ISettable, IEquatable<Vector4>, IVector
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

        /// <summary>
        /// The z component.
        /// </summary>
        private float z;

        /// <summary>
        /// The w component.
        /// </summary>
        private float w;

        #endregion

        #region -Constructors-

        /// <summary>
        /// Initializes a new instance of the Vector4 class.
        /// </summary>
        public Vector4()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Vector4 class.
        /// </summary>
        /// <param name="source">The <see cref="Vector4"/> to copy.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        public Vector4(Vector4 source)
        {
            // A null source is rejected by Set(Vector4).
            Set(source);
        }

        /// <summary>
        /// Initializes a new instance of the Vector4 class.
        /// </summary>
        /// <param name="x">An x component.</param>
        /// <param name="y">A y component.</param>
        /// <param name="z">A z component.</param>
        /// <param name="w">A w component.</param>
        public Vector4(float x, float y, float z, float w)
        {
            // Assigns X, Y, Z and then W, raising four notifications in that order.
            Set(x, y, z, w);
        }

        /// <summary>
        /// Initializes a new instance of the Vector4 class.
        /// </summary>
        /// <param name="source">An array of components.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        /// <exception cref="ArgumentException">source is not of length 4.</exception>
        public Vector4(float[] source)
        {
            // The array must have exactly 4 elements.
            Set(source);
        }

        #endregion

        #region -Properties-

        /// <summary>
        /// Gets the dimension of the <see cref="Vector4"/>.
        /// </summary>
        public int Dimension
        {
            get { return 4; }
        }

        /// <summary>
        /// Gets or sets the x component.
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
                // Raised even when the value does not change.
                OnPropertyChanged("X");
            }
        }

        /// <summary>
        /// Gets or sets the y component.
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
        /// Gets or sets the z component.
        /// </summary>
        [System.ComponentModel.NotifyParentProperty(true)]
        public float Z
        {
            get
            {
                return this.z;
            }

            set
            {
                this.z = value;
                OnPropertyChanged("Z");
            }
        }

        /// <summary>
        /// Gets or sets the w component.
        /// </summary>
        [System.ComponentModel.NotifyParentProperty(true)]
        public float W
        {
            get
            {
                return this.w;
            }

            set
            {
                this.w = value;
                OnPropertyChanged("W");
            }
        }

        /// <summary>
        /// Gets the scalar length.
        /// </summary>
        public float Length
        {
            // Math.Sqrt works in double; the result is cast back to float.
            get { return (float)Math.Sqrt(LengthSquared); }
        }

        /// <summary>
        /// Gets the squared scalar length.
        /// </summary>
        public float LengthSquared
        {
            get
            {
                // Can overflow to infinity when a component is above about 1.8e19 in magnitude.
                return (X * X) + (Y * Y) + (Z * Z) + (W * W);
            }
        }

        /// <summary>
        /// Indexer to access the X, Y, Z and W components.
        /// </summary>
        /// <param name="i">The Index.</param>
        /// <returns>The i-th component of the <see cref="Vector4"/>. </returns>
        /// <exception cref="ArgumentOutOfRangeException"> i is out of the range[0, 3].</exception>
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

                    case 2:
                        {
                            return Z;
                        }

                    case 3:
                        {
                            return W;
                        }

                    default:
                        {
                            // Only indices 0 to 3 are valid.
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

                    case 2:
                        {
                            Z = value;
                            return;
                        }

                    case 3:
                        {
                            W = value;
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
        /// Adds two <see cref="Vector4"/> objects.
        /// </summary>
        /// <param name="lhs">The left-hand vector to add.</param>
        /// <param name="rhs">The right-hand vector to add.</param>
        /// <returns> A new <see cref="Vector4"/> that is the sum of <paramref name="lhs"/> and <paramref name="rhs"/>.</returns>
        /// <exception cref="ArgumentNullException">lhs or rhs is null.</exception>
        public static Vector4 operator +(Vector4 lhs, Vector4 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            return new Vector4(lhs.X + rhs.X, lhs.Y + rhs.Y, lhs.Z + rhs.Z, lhs.W + rhs.W);
        }

        /// <summary>
        /// Subtracts one <see cref="Vector4"/> from another.
        /// </summary>
        /// <param name="lhs">The left-hand vector from which subtraction occurs.</param>
        /// <param name="rhs">The right-hand vector by which subtraction occurs.</param>
        /// <returns> A new <see cref="Vector4"/> that is the difference of <paramref name="lhs"/> and <paramref name="rhs"/>.</returns>
        /// <exception cref="ArgumentNullException">lhs or rhs is null.</exception>
        public static Vector4 operator -(Vector4 lhs, Vector4 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            return new Vector4(lhs.X - rhs.X, lhs.Y - rhs.Y, lhs.Z - rhs.Z, lhs.W - rhs.W);
        }

        /// <summary>
        /// Multiplies a <see cref="Vector4"/> by a float that represents a scalar.
        /// </summary>
        /// <param name="vec">The <see cref="Vector4"/>.</param>
        /// <param name="scalar">The scalar.</param>
        /// <returns> A new <see cref="Vector4"/> that is the product of <paramref name="vec"/> and <paramref name="scalar"/>.</returns>
        /// <exception cref="ArgumentNullException">vec is null.</exception>
        public static Vector4 operator *(Vector4 vec, float scalar)
        {
            Ensure.Argument.NotNull(vec);

            return new Vector4(vec.X * scalar, vec.Y * scalar, vec.Z * scalar, vec.W * scalar);
        }

        /// <summary>
        /// Divides a <see cref="Vector4"/> by a float that represents a scalar.
        /// </summary>
        /// <param name="vec">The <see cref="Vector4"/>.</param>
        /// <param name="scalar">The scalar.</param>
        /// <returns> A new <see cref="Vector4"/> that is the quotient of <paramref name="vec"/> and <paramref name="scalar"/>.</returns>
        /// <exception cref="ArgumentNullException">vec is null.</exception>
        /// <exception cref="ArgumentException">scalar is zero.</exception>
        public static Vector4 operator /(Vector4 vec, float scalar)
        {
            Ensure.Argument.NotNull(vec);
            Ensure.Operation.DividerNotZero(scalar);

            // Multiplies by the reciprocal instead of dividing four times; the result may differ
            // from true division in the last bit.
            float rcp = 1 / scalar;
            return new Vector4(vec.X * rcp, vec.Y * rcp, vec.Z * rcp, vec.W * rcp);
        }

        #endregion

        #region -Methods-

        /// <summary>
        /// Gets the dot product of two <see cref="Vector4"/> objects.
        /// </summary>
        /// <param name="lhs">The left-hand vector.</param>
        /// <param name="rhs">The right-hand vector.</param>
        /// <returns>The dot product of <paramref name="lhs"/> and <paramref name="rhs"/>.</returns>
        /// <exception cref="ArgumentNullException">lhs or rhs is null.</exception>
        public static float Dot(Vector4 lhs, Vector4 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            return lhs.X * rhs.X + lhs.Y * rhs.Y + lhs.Z * rhs.Z + lhs.W * rhs.W;
        }

        /// <summary>
        /// Creates a normalized copy of a <see cref="Vector4"/>.
        /// </summary>
        /// <param name="vec">The normalized <see cref="Vector4"/>.</param>
        /// <returns>A normalized copy of the <see cref="Vector4"/> passed in.</returns>
        public static Vector4 Normalize(Vector4 vec)
        {
            // Throws ArgumentNullException for a null vec, and DivideByZeroException if vec is
            // nearly zero.
            Vector4 result = new Vector4(vec);
            result.Normalize();
            return result;
        }

        /// <summary>
        /// Normalizes a <see cref="Vector4"/>.  Unlike <see cref="Normalize(Vector4)"/>, this method
        /// will not throw a <see cref="DivideByZeroException"/> if the <see cref="Vector4"/> has a zero length.
        /// </summary>
        /// <param name="vec">A<see cref="Vector4"/> to test and normalize.</param>
        /// <param name="substitute">The <see cref="Vector4"/> value to be substituted if normalization causes a <see cref="DivideByZeroException"/>.</param>
        /// <returns>true if the <see cref="Vector4"/> was normalized, otherwise false.</returns>
        /// <exception cref="ArgumentNullException">vec or substitute is null.</exception>
        public static bool SafeNormalize(Vector4 vec, Vector4 substitute)
        {
            Ensure.Argument.NotNull(vec);
            Ensure.Argument.NotNull(substitute);

            float lengthSquared = vec.LengthSquared;

            if (vec.NearlyZero(lengthSquared))
            {
                // On a nearly zero input the substitute's values are copied into vec.
                vec.Set(substitute);
                return false;
            }
            else
            {
                // vec is changed in place and raises change notifications.
                vec.Normalize(lengthSquared);
                return true;
            }
        }

        /// <summary>
        /// Creates a float array representation of the <see cref="Vector4"/>.
        /// </summary>
        /// <returns> An array containing the x, y, z and w values of the vector.</returns>
        public float[] ToArray()
        {
            return new[] { X, Y, Z, W };
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector4"/> to the values of an object that is an <see cref="IVector"/>.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <exception cref="ArgumentException">source is not an <see cref="IVector"/> of dimension 4.</exception>
        public void Set(object source)
        {
            // A null source fails here as an ArgumentException.
            Ensure.Argument.True(source is IVector);

            Set(source as IVector);
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector4"/> to the values of an <see cref="IVector"/>.
        /// </summary>
        /// <param name="source">The <see cref="IVector"/>.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        /// <exception cref="ArgumentException">source.Dimension does not equal the Dimension of the <see cref="Vector4"/>.</exception>
        public void Set(IVector source)
        {
            Ensure.Argument.NotNull(source);
            // The dimension check is what keeps the four index reads below within range.
            Ensure.Argument.True(Dimension == source.Dimension);

            Set(source[0], source[1], source[2], source[3]);
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector4"/> to the values of another <see cref="Vector4"/>.
        /// </summary>
        /// <param name="source">The <see cref="Vector4"/>.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        public void Set(Vector4 source)
        {
            Ensure.Argument.NotNull(source);

            Set(source.X, source.Y, source.Z, source.W);
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector4"/>.
        /// </summary>
        /// <param name="x">The x value.</param>
        /// <param name="y">The y value.</param>
        /// <param name="z">The z value.</param>
        /// <param name="w">The w value.</param>
        public void Set(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector4"/> to the values of a float array.
        /// </summary>
        /// <param name="source">A float array.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        /// <exception cref="ArgumentException">source is not of length 4.</exception>
        public void Set(float[] source)
        {
            Ensure.Argument.NotNull(source);
            // Only an array of length exactly 4 is accepted.
            Ensure.Argument.True(Dimension == source.Length);

            Set(source[0], source[1], source[2], source[3]);
        }

        /// <summary>
        /// Sets all components to zero.
        /// </summary>
        public void SetZero()
        {
            X = 0.0f;
            Y = 0.0f;
            Z = 0.0f;
            W = 0.0f;
        }

        /// <summary>
        /// Makes a copy of the <see cref="Vector4"/>.
        /// </summary>
        /// <returns> A copy of the <see cref="Vector4"/>.</returns>
        public object Clone()
        {
            return new Vector4(this);
        }

        /// <summary>
        /// Returns a value indicating whether the <see cref="Vector4"/> is zero.
        /// </summary>
        /// <returns> True, if the <see cref="Vector4"/> is zero.</returns>
        public bool IsZero()
        {
            return NearlyZero(LengthSquared);
        }

        /// <summary>
        /// Gets the dot product with another <see cref="Vector4"/>.
        /// </summary>
        /// <param name="vec">The right-hand <see cref="Vector4"/>.</param>
        /// <returns> The dot product of this and <paramref name="vec"/>.</returns>
        /// <exception cref="ArgumentNullException">vec is null.</exception>
        public float Dot(Vector4 vec)
        {
            return Dot(this, vec);
        }

        /// <summary>
        /// Normalizes the <see cref="Vector4"/> by dividing it by its length.
        /// </summary>
        /// <exception cref="DivideByZeroException"> length is zero.</exception>
        public void Normalize()
        {
            float lengthSquared = LengthSquared;

            // Lengths up to about 1e-7 throw, since their squared length is at or below 1e-14.
            if (NearlyZero(lengthSquared))
            {
                // Thrown on purpose; float division would give infinity or NaN instead of an
                // exception.
                throw new DivideByZeroException();
            }

            Normalize(lengthSquared);
        }

        /// <summary>
        /// Normalizes the <see cref="Vector4"/>.  Unlike <see cref="Normalize()"/>, this method
        /// will not throw a <see cref="DivideByZeroException"/> if the Vector has a zero length.
        /// </summary>
        /// <param name="substitute">The value to be substituted if the <see cref="Vector4"/> has a 
        /// magnitude of zero..</param>
        /// <returns>true if the <see cref="Vector4"/> was normalized, otherwise false</returns>
        /// <exception cref="ArgumentNullException">substitute is null.</exception>
        public bool SafeNormalize(Vector4 substitute)
        {
            return SafeNormalize(this, substitute);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Vector4"/> is equal to the current <see cref="Vector4"/>.
        /// </summary>
        /// <param name="other">The <see cref="Vector4"/> to compare with the current <see cref="Vector4"/>.</param>
        /// <returns>
        /// true if the specified <see cref="Vector4"/> is equal to the current <see cref="Vector4"/>; otherwise, false.
        /// </returns>
        public override bool Equals(object other)
        {
            return Equals(other as Vector4);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Vector4"/> is equal to the current <see cref="Vector4"/>.
        /// </summary>
        /// <param name="other">The <see cref="Vector4"/> to compare with the current <see cref="Vector4"/>.</param>
        /// <returns>
        /// true if the specified <see cref="Vector4"/> is equal to the current <see cref="Vector4"/>; otherwise, false.
        /// </returns>
        public bool Equals(Vector4 other)
        {
            if (other == null)
            {
                return false;
            }
            else if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            // Exact comparison that stops at the first component that differs.
            if (this.X != other.X)
            {
                return false;
            }

            if (this.Y != other.Y)
            {
                return false;
            }

            if (this.Z != other.Z)
            {
                return false;
            }

            return this.W == other.W;
        }

        /// <summary>
        /// Determines whether this <see cref="Vector4"/> and a specified <see cref="Vector4"/> have the same value, with a specified tolerance.
        /// </summary>
        /// <param name="other">The <see cref="Vector4"/> to compare to this <see cref="Vector4"/>.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>
        /// true if the value of the value parameter is the same as the value of this instance, using the specified tolerance; otherwise, false.
        /// If value is null, the method returns false.
        /// </returns>
        public bool Equals(Vector4 other, float tolerance)
        {
            if (other == null)
            {
                return false;
            }
            else if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            // Every component must be within the tolerance on its own; the test stops at the first
            // one that fails.
            if (FloatUtility.NearlyEqual(X, other.X, tolerance) == false)
            {
                return false;
            }

            if (FloatUtility.NearlyEqual(Y, other.Y, tolerance) == false)
            {
                return false;
            }

            if (FloatUtility.NearlyEqual(Z, other.Z, tolerance) == false)
            {
                return false;
            }

            return FloatUtility.NearlyEqual(W, other.W, tolerance);
        }

        /// <summary>
        /// Returns the hashcode of the <see cref="Vector4"/>.
        /// </summary>
        /// <returns>The hashcode of the <see cref="Vector4"/>.</returns>
        public override int GetHashCode()
        {
            // Symmetric XOR: vectors with swapped components hash the same, and pairs of equal
            // components cancel out.
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode() ^ W.GetHashCode();
        }

        /// <summary>
        /// Converts the value of the current <see cref="Vector4"/> object to its equivalent string representation.
        /// </summary>
        /// <returns>A string representation of the <see cref="Vector4"/>.</returns>
        public override string ToString()
        {
            // Formatting follows the current culture.
            return string.Format("[{0} {1} {2} {3}]", new object[] { X, Y, Z, W });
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

            return lengthSquared <= ZeroTolerance;
        }

        /// <summary>
        /// Normalizes the <see cref="Vector4"/> by dividing it by its length.
        /// </summary>
        /// <param name="lengthSquared">Squared length.</param>
        private void Normalize(float lengthSquared)
        {
            // Exact test: only a squared length of exactly 1 skips scaling; a value of 0.9999999
            // is still rescaled.
            if (lengthSquared == 1)
            {
                return;
            }

            // For 2,0,0,0 the squared length is 4, so norm is 0.5 and the result is 1,0,0,0.
            float norm = 1 / (float)Math.Sqrt(lengthSquared);

            // Writes back through Set, raising four change notifications.
            Set(this * norm);
        }

        #endregion
    }
}
