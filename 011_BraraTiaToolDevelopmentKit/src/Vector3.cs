/*
 * Mutable three-component float vector that raises PropertyChanged on component writes. Its
 * operators return new instances, while Normalize and SafeNormalize change the vector in place.
 * Constructors, every Set overload, the indexer and normalization all end in the X, Y and Z
 * setters, so notification fires whichever path writes a value. Its Dimension of 3 and its indexer
 * let PrimitiveVector3 write it as X, Y, Z floats, 12 bytes in all.
 */
using System;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Represents a Vector3; follows Vector4 with one component fewer and adds the cross product.
    /// </summary>
    public sealed class Vector3 : ObservableObject, ICloneable, ISettable, IEquatable<Vector3>, IVector
    {
        /// <summary>
        /// Backing fields; only the property setters write them, and those setters are where
        /// notification is raised.
        /// </summary>
        private float x;
        private float y;
        private float z;

        /// <summary>
        /// Starts at (0, 0, 0), the float defaults.
        /// </summary>
        public Vector3()
        {
        }

        /// <summary>
        /// Copies the components, so later changes to source don't reach this vector; a null source
        /// fails the Ensure in Set(Vector3).
        /// </summary>
        public Vector3(Vector3 source)
        {
            Set(source);
        }

        public Vector3(float x, float y, float z)
        {
            Set(x, y, z);
        }

        /// <summary>
        /// The array must hold exactly three values, in X, Y, Z order.
        /// </summary>
        public Vector3(float[] source)
        {
            Set(source);
        }

        /// <summary>
        /// A new instance on every read, so callers may change it.
        /// </summary>
        public static Vector3 Zero
        {
            get { return new Vector3(); }
        }

        /// <summary>
        /// Like Zero, built fresh on every read.
        /// </summary>
        public static Vector3 One
        {
            get { return new Vector3(1.0f, 1.0f, 1.0f); }
        }

        /// <summary>
        /// Constant 3; Set(IVector) checks it, and PrimitiveVector reads it to size the written
        /// bytes.
        /// </summary>
        public int Dimension
        {
            get { return 3; }
        }

        /// <summary>
        /// NotifyParentProperty asks designers such as a property grid to refresh the owning
        /// property; the setter raises PropertyChanged even when the value is unchanged.
        /// </summary>
        [System.ComponentModel.NotifyParentProperty(true)]
        public float X
        {
            get { return this.x; }
            set { this.x = value; OnPropertyChanged("X"); }
        }

        [System.ComponentModel.NotifyParentProperty(true)]
        public float Y
        {
            get { return this.y; }
            set { this.y = value; OnPropertyChanged("Y"); }
        }

        [System.ComponentModel.NotifyParentProperty(true)]
        public float Z
        {
            get { return this.z; }
            set { this.z = value; OnPropertyChanged("Z"); }
        }

        /// <summary>
        /// For (3, 4, 0), LengthSquared is 25 and Length is 5.
        /// </summary>
        public float Length
        {
            get { return (float)Math.Sqrt(LengthSquared); }
        }

        public float LengthSquared
        {
            get { return (X * X) + (Y * Y) + (Z * Z); }
        }

        /// <exception cref="ArgumentOutOfRangeException"> i is out of the range[0, 2].</exception>
        public float this[int i]
        {
            get
            {
                // Index 0, 1, 2 maps to X, Y, Z; PrimitiveVector writes components in this order.
                switch (i)
                {
                    case 0: return X;
                    case 1: return Y;
                    case 2: return Z;
                    default: throw new ArgumentOutOfRangeException();
                }
            }

            set
            {
                // Writes through the properties, so each indexed write raises one notification.
                switch (i)
                {
                    case 0: X = value; return;
                    case 1: Y = value; return;
                    case 2: Z = value; return;
                    default: throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Operators leave their operands untouched and return a new vector; a null operand fails
        /// the Ensure.
        /// </summary>
        public static Vector3 operator +(Vector3 lhs, Vector3 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            return new Vector3(lhs.X + rhs.X, lhs.Y + rhs.Y, lhs.Z + rhs.Z);
        }

        public static Vector3 operator -(Vector3 lhs, Vector3 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            return new Vector3(lhs.X - rhs.X, lhs.Y - rhs.Y, lhs.Z - rhs.Z);
        }

        public static Vector3 operator *(Vector3 vec, float scalar)
        {
            Ensure.Argument.NotNull(vec);

            return new Vector3(vec.X * scalar, vec.Y * scalar, vec.Z * scalar);
        }

        /// <summary>
        /// Multiplies by the reciprocal: (2, 4, 6) / 2 uses rcp 0.5 and gives (1, 2, 3). A zero
        /// scalar fails the Ensure before the division.
        /// </summary>
        public static Vector3 operator /(Vector3 vec, float scalar)
        {
            Ensure.Argument.NotNull(vec);
            Ensure.Operation.DividerNotZero(scalar);

            float rcp = 1 / scalar;
            return new Vector3(vec.X * rcp, vec.Y * rcp, vec.Z * rcp);
        }

        public static float Dot(Vector3 lhs, Vector3 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            // (1, 2, 3) dot (4, 5, 6) gives 4 + 10 + 18 = 32.
            return lhs.X * rhs.X + lhs.Y * rhs.Y + lhs.Z * rhs.Z;
        }

        /// <summary>
        /// Right-handed cross product: Cross(X axis, Y axis) is the Z axis.
        /// </summary>
        public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
        {
            Ensure.Argument.NotNull(lhs);
            Ensure.Argument.NotNull(rhs);

            // Operand order matters: Cross((0, 1, 0), (1, 0, 0)) gives (0, 0, -1).
            return new Vector3(
                lhs.Y * rhs.Z - lhs.Z * rhs.Y,
                lhs.Z * rhs.X - lhs.X * rhs.Z,
                lhs.X * rhs.Y - lhs.Y * rhs.X);
        }

        /// <summary>
        /// Throws DivideByZeroException if vec is nearly zero.
        /// </summary>
        public static Vector3 Normalize(Vector3 vec)
        {
            // Works on a copy, so vec is unchanged; the instance Normalize throws for a near-zero
            // length.
            Vector3 result = new Vector3(vec);
            result.Normalize();
            return result;
        }

        /// <summary>
        /// Unlike the static Normalize, this changes vec in place: a near-zero vec receives a copy
        /// of substitute and the result is false, otherwise vec is normalized and the result is
        /// true.
        /// </summary>
        public static bool SafeNormalize(Vector3 vec, Vector3 substitute)
        {
            Ensure.Argument.NotNull(vec);
            Ensure.Argument.NotNull(substitute);

            // Computed once and handed to both the zero test and Normalize(float).
            float lengthSquared = vec.LengthSquared;

            if (vec.NearlyZero(lengthSquared))
            {
                vec.Set(substitute);
                return false;
            }

            vec.Normalize(lengthSquared);
            return true;
        }

        public float[] ToArray()
        {
            return new[] { X, Y, Z };
        }

        public void Set(object source)
        {
            // A null or non-IVector source fails here; an IVector of another dimension fails in
            // the next overload.
            Ensure.Argument.True(source is IVector);

            Set(source as IVector);
        }

        public void Set(IVector source)
        {
            Ensure.Argument.NotNull(source);
            Ensure.Argument.True(Dimension == source.Dimension);

            // Reads through the indexer, so any three-dimensional IVector works, not only Vector3.
            Set(source[0], source[1], source[2]);
        }

        public void Set(Vector3 source)
        {
            Ensure.Argument.NotNull(source);

            Set(source.X, source.Y, source.Z);
        }

        /// <summary>
        /// Assigns X, then Y, then Z with three separate notifications, so an observer of the X
        /// change still sees the old Y and Z.
        /// </summary>
        public void Set(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public void Set(float[] source)
        {
            Ensure.Argument.NotNull(source);
            Ensure.Argument.True(Dimension == source.Length);

            Set(source[0], source[1], source[2]);
        }

        public void SetZero()
        {
            Set(0.0f, 0.0f, 0.0f);
        }

        /// <summary>
        /// An independent copy made through the copy constructor.
        /// </summary>
        public object Clone()
        {
            return new Vector3(this);
        }

        /// <summary>
        /// Near-zero test, not an exact one: true once LengthSquared is at most 1e-14.
        /// </summary>
        public bool IsZero()
        {
            return NearlyZero(LengthSquared);
        }

        public float Dot(Vector3 vec)
        {
            return Dot(this, vec);
        }

        public Vector3 Cross(Vector3 vec)
        {
            return Cross(this, vec);
        }

        /// <exception cref="DivideByZeroException"> length is zero.</exception>
        public void Normalize()
        {
            float lengthSquared = LengthSquared;

            if (NearlyZero(lengthSquared))
            {
                throw new DivideByZeroException();
            }

            Normalize(lengthSquared);
        }

        public bool SafeNormalize(Vector3 substitute)
        {
            return SafeNormalize(this, substitute);
        }

        public override bool Equals(object other)
        {
            // A non-Vector3 argument becomes null through as, which the typed Equals maps to
            // false.
            return Equals(other as Vector3);
        }

        public bool Equals(Vector3 other)
        {
            if (other == null)
            {
                return false;
            }

            // Exact float comparison; the tolerance overload is the one for computed values.
            return X == other.X && Y == other.Y && Z == other.Z;
        }

        public bool Equals(Vector3 other, float tolerance)
        {
            if (other == null)
            {
                return false;
            }

            // All three components must pass FloatUtility.NearlyEqual with the same tolerance.
            return FloatUtility.NearlyEqual(X, other.X, tolerance) &&
                FloatUtility.NearlyEqual(Y, other.Y, tolerance) &&
                FloatUtility.NearlyEqual(Z, other.Z, tolerance);
        }

        public override int GetHashCode()
        {
            // XOR ignores component order, so (1, 2, 3) and (2, 1, 3) hash alike.
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }

        public override string ToString()
        {
            // Gives text such as [1 2 3]; with no format provider, the floats follow the current
            // culture.
            return string.Format("[{0} {1} {2}]", new object[] { X, Y, Z });
        }

        private bool NearlyZero(float lengthSquared)
        {
            const float ZeroTolerance = 1e-14f;

            // The threshold is on the squared length, so lengths up to about 1e-7 count as zero:
            // (1e-8, 0, 0) gives 1e-16.
            return lengthSquared <= ZeroTolerance;
        }

        private void Normalize(float lengthSquared)
        {
            // An exact unit length skips the division and leaves the components untouched.
            if (lengthSquared == 1)
            {
                return;
            }

            // lengthSquared 25 gives norm 0.2, turning (3, 4, 0) into (0.6, 0.8, 0).
            float norm = 1 / (float)Math.Sqrt(lengthSquared);

            // this * norm builds a temporary vector whose values Set copies back, so this instance
            // keeps its identity and raises its own notifications.
            Set(this * norm);
        }
    }
}
