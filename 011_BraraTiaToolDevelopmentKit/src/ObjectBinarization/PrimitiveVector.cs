namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// Writes a vector as its float components in order (X, Y, ...), 4 bytes each; a null vector
    /// is written as zeros.
    /// </summary>
    public class PrimitiveVector<TVector> : IPrimitiveConverter where TVector : class, IVector, new()
    {
        private static readonly int Dimension = new TVector().Dimension;

        /// <summary>
        /// Byte offset of component index within the written vector.
        /// </summary>
        public static int GetOffset(int index)
        {
            Ensure.Argument.True(IntUtility.Contains(index, 0, Dimension - 1));
            return index * sizeof(float);
        }

        public uint PrimitiveSize
        {
            get { return (uint)(Dimension * sizeof(float)); }
        }

        public uint PrimitiveAlign
        {
            get { return 4; }
        }

        public bool IsStruct
        {
            get { return true; }
        }

        public byte[] ToBytes(object obj)
        {
            var vector = obj as TVector ?? new TVector();
            var data = new byte[PrimitiveSize];
            for (int i = 0; i < Dimension; ++i)
            {
                EndianBitConverter.GetBytes(vector[i]).CopyTo(data, GetOffset(i));
            }
            return data;
        }

        public string GetTypeString()
        {
            return "nw::math::VEC" + Dimension;
        }

        public string GetResString()
        {
            return "nw::math::ResVec" + Dimension;
        }
    }

    public class PrimitiveVector3 : PrimitiveVector<Vector3>
    {
    }
}
