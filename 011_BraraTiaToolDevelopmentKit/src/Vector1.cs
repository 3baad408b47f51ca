using System;
using System.Linq;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Represents a Vector1.
    /// </summary>
    public sealed class Vector1 : ObservableObject, ICloneable, ISettable, IEquatable<Vector1>, IVector
    {
        #region -Fields-

        /// <summary>
        /// The value.
        /// </summary>
        private float x;

        #endregion

        #region -Constructors-

        /// <summary>
        /// Initializes a new instance of the Vector1 class. 
        /// </summary>
        public Vector1()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Vector1 class. 
        /// </summary>
        /// <param name="source">The <see cref="Vector1"/> to copy.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        public Vector1(Vector1 source)
        {
            // Copies through Set, so a null source is rejected by the same check Set(Vector1)
            // uses.
            Set(source);
        }

        /// <summary>
        /// Initializes a new instance of the Vector1 class. 
        /// </summary>
        /// <param name="x">The x component.</param>
        public Vector1(float x)
        {
            // Goes through the X property, so a PropertyChanged for "X" is raised even during
            // construction.
            Set(x);
        }

        /// <summary>
        /// Initializes a new instance of the Vector1 class.
        /// </summary>
        /// <param name="source">An array of components.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        /// <exception cref="ArgumentException">source is not of length 1.</exception>
        public Vector1(float[] source)
        {
            // A null array or one whose length is not exactly 1 is rejected by Set(float[]).
            Set(source);
        }

        #endregion

        #region -Properties-

        /// <summary>
        /// Gets the dimension of the <see cref="Vector1"/>.
        /// </summary>
        public int Dimension
        {
            get { return 1; }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public float X
        {
            get
            {
                return this.x;
            }

            set
            {
                this.x = value;
                // Raised on every assignment, even when the new value equals the old one, so bound
                // views refresh on every write.
                OnPropertyChanged("X");
            }
        }

        /// <summary>
        /// Gets the scalar length.
        /// </summary>
        public float Length
        {
            // This returns the absolute value of X, so for X = -3 the length is 3 while
            // LengthSquared is 9.
            get { return Math.Abs(X); }
        }

        /// <summary>
        /// Gets the squared scalar length.
        /// </summary>
        public float LengthSquared
        {
            // For X = 1e-7 this gives about 1e-14, which NearlyZero still counts as zero.
            get { return X * X; }
        }

        /// <summary>
        /// Indexer to access the X component.
        /// </summary>
        /// <param name="i">The Index.</param>
        /// <returns>The i-th component of the <see cref="Vector1"/>. </returns>
        /// <exception cref="ArgumentOutOfRangeException"> i is not 0.</exception>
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

                    default:
                        {
                            // Any index other than 0 throws, including negative ones.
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
                            // Goes through the X property, so a change notification is raised.
                            X = value;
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
        /// Adds two <see cref="Vector1"/> objects.
        /// </summary>
        /// <param name="lhs">The left-hand vector to add.</param>
        /// <param name="rhs">The right-hand vector to add.</param>
        /// <returns> A new <see cref="Vector1"/> that is the sum of <paramref name="lhs"/> and <paramref name="rhs"/>.</returns>
        /// <exception cref="ArgumentNullException"> lhs or rhs is null.</exception>
        public static Vector1 operator +(Vector1 lhs, Vector1 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            // Returns a new instance; neither operand is changed.
            return new Vector1(lhs.X + rhs.X);
        }

        /// <summary>
        /// Subtracts one <see cref="Vector1"/> from another.
        /// </summary>
        /// <param name="lhs">The left-hand vector from which subtraction occurs.</param>
        /// <param name="rhs">The right-hand vector by which subtraction occurs.</param>
        /// <returns> A new <see cref="Vector1"/> that is the difference of <paramref name="lhs"/> and <paramref name="rhs"/>.</returns>
        /// <exception cref="ArgumentNullException"> lhs or rhs is null.</exception>
        public static Vector1 operator -(Vector1 lhs, Vector1 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            return new Vector1(lhs.X - rhs.X);
        }

        /// <summary>
        /// Multiplies a <see cref="Vector1"/> by a float that represents a scalar.
        /// </summary>
        /// <param name="vec">The <see cref="Vector1"/>.</param>
        /// <param name="scalar">The scalar.</param>
        /// <returns> A new <see cref="Vector1"/> that is the product of <paramref name="vec"/> and <paramref name="scalar"/>.</returns>
        /// <exception cref="ArgumentNullException"> vec is null.</exception>
        public static Vector1 operator *(Vector1 vec, float scalar)
        {
            Ensure.Argument.NotNull(vec);

            // A new vector is returned; vec keeps its value and raises no change notification.
            return new Vector1(vec.X * scalar);
        }

        /// <summary>
        /// Divides a <see cref="Vector1"/> by a float that represents a scalar.
        /// </summary>
        /// <param name="vec">The <see cref="Vector1"/>.</param>
        /// <param name="scalar">The scalar.</param>
        /// <returns> A new <see cref="Vector1"/> that is the quotient of <paramref name="vec"/> and <paramref name="scalar"/>.</returns>
        /// <exception cref="ArgumentNullException">vec is null.</exception>
        /// <exception cref="ArgumentException"> scalar is zero.</exception>
        public static Vector1 operator /(Vector1 vec, float scalar)
        {
            Ensure.Argument.NotNull(vec);
            // Only an exact zero divider is checked; a very small divider can still make the
            // result infinite.
            Ensure.Operation.DividerNotZero(scalar);

            // Divides directly; Vector2 and Vector4 multiply by the reciprocal instead.
            return new Vector1(vec.X / scalar);
        }

        #endregion

        #region -Methods-

        /// <summary>
        /// Gets the dot product of two <see cref="Vector1"/> objects.
        /// </summary>
        /// <param name="lhs">The left-hand vector.</param>
        /// <param name="rhs">The right-hand vector.</param>
        /// <returns>The dot product of <paramref name="lhs"/> and <paramref name="rhs"/>.</returns>
        /// <exception cref="ArgumentNullException">lhs or rhs is null.</exception>
        public static float Dot(Vector1 lhs, Vector1 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            return lhs.X * rhs.X;
        }

        /// <summary>
        /// Creates a float array representation of the <see cref="Vector1"/>.
        /// </summary>
        /// <returns> An array containing the x value of the vector.</returns>
        public float[] ToArray()
        {
            return new[] { X };
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector1"/> to the values of an object that is an <see cref="IVector"/>.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <exception cref="ArgumentException">source is not an <see cref="IVector"/> of dimension 1.</exception>
        public void Set(object source)
        {
            // A null source also fails here, because "null is IVector" is false, so it gives an
            // ArgumentException rather than an ArgumentNullException.
            Ensure.Argument.True(source is IVector);

            // The cast cannot give null here, since the check above already passed.
            Set(source as IVector);
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector1"/> to the values of an <see cref="IVector"/>.
        /// </summary>
        /// <param name="source">The <see cref="IVector"/>.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        /// <exception cref="ArgumentException">source.Dimension does not equal the Dimension of the <see cref="Vector1"/>.</exception>
        public void Set(IVector source)
        {
            Ensure.Argument.NotNull(source);
            // The dimensions must match exactly; reading source[0] is only safe because of this
            // check.
            Ensure.Argument.True(Dimension == source.Dimension);

            Set(source[0]);
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector1"/> to the values of another <see cref="Vector1"/>.
        /// </summary>
        /// <param name="source">The <see cref="Vector1"/>.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        public void Set(Vector1 source)
        {
            Ensure.Argument.NotNull(source);

            Set(source.X);
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector1"/>.
        /// </summary>
        /// <param name="x">The x value.</param>
        public void Set(float x)
        {
            X = x;
        }

        /// <summary>
        /// Sets the values of the <see cref="Vector1"/> to the values of a float array.
        /// </summary>
        /// <param name="source">The float array.</param>
        /// <exception cref="ArgumentNullException">source is null.</exception>
        /// <exception cref="ArgumentException">source is not of length 1.</exception>
        public void Set(float[] source)
        {
            Ensure.Argument.NotNull(source);
            // Only the length is checked: an array of length 0 or 2 is rejected rather than cut
            // short or padded.
            Ensure.Argument.True(Dimension == source.Length);

            Set(source[0]);
        }

        /// <summary>
        /// Sets all components to zero.
        /// </summary>
        public void SetZero()
        {
            X = 0;
        }

        /// <summary>
        /// Makes a copy of the <see cref="Vector1"/>.
        /// </summary>
        /// <returns> A copy of the <see cref="Vector1"/>.</returns>
        public object Clone()
        {
            return new Vector1(this);
        }

        /// <summary>
        /// Returns a value indicating whether the <see cref="Vector1"/> is zero.
        /// </summary>
        /// <returns>True, if the <see cref="Vector1"/> is zero.</returns>
        public bool IsZero()
        {
            // Tolerant test: any |X| up to about 1e-7 counts as zero, unlike Equals, which
            // compares exactly.
            return NearlyZero(LengthSquared);
        }

        /// <summary>
        /// Gets the dot product with another <see cref="Vector1"/>.
        /// </summary>
        /// <param name="vec">The right-hand <see cref="Vector1"/>.</param>
        /// <returns> The dot product of this and <paramref name="vec"/>.</returns>
        /// <exception cref="ArgumentNullException">vec is null.</exception>
        public float Dot(Vector1 vec)
        {
            return Dot(this, vec);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Vector1"/> is equal to the current <see cref="Vector1"/>.
        /// </summary>
        /// <param name="other">The <see cref="Vector1"/> to compare with the current <see cref="Vector1"/>.</param>
        /// <returns>
        /// true if the specified <see cref="Vector1"/> is equal to the current <see cref="Vector1"/>; otherwise, false.
        /// </returns>
        public override bool Equals(object other)
        {
            // A non-Vector1 object becomes null through the "as" cast, so the result is false.
            return Equals(other as Vector1);
        }

        /// <summary>
        /// Determines whether this instance and a specified <see cref="Vector1"/> have the same value.
        /// </summary>
        /// <param name="other">The <see cref="Vector1"/> to compare to this instance.</param>
        /// <returns>
        /// true if the value of the value parameter is the same as the value of this instance; otherwise, false. If value is null, the method returns false.
        /// </returns>
        public bool Equals(Vector1 other)
        {
            // With no == operator defined on Vector1, this is a reference comparison with null and
            // does not recurse.
            if (other == null)
            {
                return false;
            }
            else if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            // Exact float comparison: 0.1f + 0.2f and 0.3f can differ, and NaN never equals itself
            // except through the reference check above.
            return this.X == other.X;
        }

        /// <summary>
        /// Determines whether this <see cref="Vector1"/> and another <see cref="Vector1"/> are equal, with a specified tolerance.
        /// </summary>
        /// <param name="other">The <see cref="Vector1"/> to compare with the current <see cref="Vector1"/>.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>
        /// true if every component of this <see cref="Vector1"/> and the other <see cref="Vector1"/> are equal with the specified tolerance; otherwise, false.
        /// </returns>
        public bool Equals(Vector1 other, float tolerance)
        {
            if (other == null)
            {
                return false;
            }
            else if (object.ReferenceEquals(other, this))
            {
                return true;
            }

            // How the tolerance is applied, absolute or relative, is decided by
            // FloatUtility.NearlyEqual.
            return FloatUtility.NearlyEqual(X, other.X, tolerance);
        }

        /// <summary>
        /// Returns the hashcode of the <see cref="Vector1"/>.
        /// </summary>
        /// <returns>Hashcode.</returns>
        public override int GetHashCode()
        {
            // Matches the exact Equals, but it cannot match the tolerant overload: values within
            // the tolerance may hash differently.
            return X.GetHashCode();
        }

        /// <summary>
        /// Converts the value of the current <see cref="Vector1"/> object to its equivalent string representation.
        /// </summary>
        /// <returns>A string representation of the <see cref="Vector1"/>.</returns>
        public override string ToString()
        {
            // Uses the current culture, so the decimal separator depends on the locale, for
            // example "[1,5]" instead of "[1.5]".
            return string.Format("[{0}]", X);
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

            // The tolerance is on the squared length: 1e-14 matches a length of about 1e-7.
            return lengthSquared <= ZeroTolerance;
        }

        #endregion
    }
}
