/*
 * Acts as a constraint function that copies a Matrix34 from one parameter into another. It can
 * keep only the scale-rotation part, only the translation, or both, and then applies an optional
 * offset matrix. IsSupported gates Evaluate, which builds the result in a new Matrix34 and assigns
 * it to the destination's Value. Changes to the flag and the offset raise PropertyChanged.
 */
namespace BraraTia.ToolDevelopmentKit.Parameters
{
    using System;
    using Collections;
    using ComponentModel;

    public class ParameterMatrix34ValueSubstitution : ObservableObject, IParameterConstraintFunction
    {
        [Flags]
        public enum MatrixFlags
        {
            /// <summary>
            /// SR selects the upper-left 3x3 block (M00 to M22) and T the translation column M03,
            /// M13, M23. The default field value combines both.
            /// </summary>
            SR = 0x1,
            T = 0x2
        }

        #region Properties
        public ParameterMatrix34ValueSubstitution.MatrixFlags MatrixFlag
        {
            get { return matrixFlags; }
            set
            {
                if (matrixFlags == value)
                {
                    return;
                }
                matrixFlags = value;
                OnPropertyChanged("MatrixFlag");
            }
        }

        public Matrix34 OffsetMatrix
        {
            get { return offsetMatrix; }
            set
            {
                // Compares references, so assigning a different Matrix34 instance with equal
                // elements still raises a change.
                if (ReferenceEquals(offsetMatrix, value))
                {
                    return;
                }
                offsetMatrix = value;
                OnPropertyChanged("OffsetMatrix");
            }
        }

        #endregion Properties

        #region Methods
        public bool IsSupported(IParameter source, IParameter destination)
        {
            if (source == null)
            {
                return false;
            }

            if (destination == null)
            {
                return false;
            }

            // Only the runtime type of the source value is checked. The destination is accepted
            // whenever its declared ValueType equals the source's.
            if (!(source.Value is Matrix34))
            {
                return false;
            }

            if (source.Information == null)
            {
                return false;
            }

            if (destination.Information == null)
            {
                return false;
            }

            return (source.Information.ValueType == destination.Information.ValueType);
        }

        public void Evaluate(IParameter source, IParameter destination)
        {
            if (!IsSupported(source, destination))
            {
                return;
            }

            Matrix34 sourceMtx = source.Value as Matrix34;
            Matrix34 destinationMtx = new Matrix34();

            // With both flags set, the whole source matrix is copied. Otherwise the result starts
            // as identity and receives only the selected parts. For example, T alone gives
            // identity rotation with the source's translation, and a flag value of zero leaves the
            // plain identity.
            if (MatrixFlag != (ParameterMatrix34ValueSubstitution.MatrixFlags.SR | ParameterMatrix34ValueSubstitution.MatrixFlags.T))
            {
                destinationMtx.SetIdentity();

                if ((MatrixFlag & ParameterMatrix34ValueSubstitution.MatrixFlags.SR) ==
                    ParameterMatrix34ValueSubstitution.MatrixFlags.SR)
                {
                    destinationMtx.M00 = sourceMtx.M00;
                    destinationMtx.M10 = sourceMtx.M10;
                    destinationMtx.M20 = sourceMtx.M20;
                    destinationMtx.M01 = sourceMtx.M01;
                    destinationMtx.M11 = sourceMtx.M11;
                    destinationMtx.M21 = sourceMtx.M21;
                    destinationMtx.M02 = sourceMtx.M02;
                    destinationMtx.M12 = sourceMtx.M12;
                    destinationMtx.M22 = sourceMtx.M22;
                }

                if ((MatrixFlag & ParameterMatrix34ValueSubstitution.MatrixFlags.T) ==
                    ParameterMatrix34ValueSubstitution.MatrixFlags.T)
                {
                    destinationMtx.SetTranslate(sourceMtx.M03,
                        sourceMtx.M13,
                        sourceMtx.M23);
                }
            }
            else
            {
                destinationMtx.Set(sourceMtx);
            }

            // A null offset leaves the result as it is. Otherwise the built matrix is the left
            // operand and the offset the right one of Matrix34's multiplication operator.
            if (this.OffsetMatrix != null)
            {
                destinationMtx *= this.OffsetMatrix;
            }

            destination.Value = destinationMtx;
        }

        #endregion Methods

        #region Fields

        private Matrix34 offsetMatrix;
        private ParameterMatrix34ValueSubstitution.MatrixFlags matrixFlags =
            (ParameterMatrix34ValueSubstitution.MatrixFlags.SR | ParameterMatrix34ValueSubstitution.MatrixFlags.T);

        #endregion Fields
    }
}
