using System;
using System.Reflection;

namespace VALLELIO.LayoutBinaryConverter.Schema.Clyt
{
    /// <summary>
    /// One material as it is written to the binary layout, gathered from a pane's classic or
    /// detailed material by MaterialInfoBuilder. The arrays are fields because the builder resizes
    /// them by ref.
    /// </summary>
    public class MaterialInfo
    {
        public string name;
        public Color4 color;
        public Color4[] konstColors;
        public TexMap[] texMap;
        public TexMatrix[] texMatrix;
        public TexCoordGen[] texCoordGen;
        public Material_CTRTevStage[] tevStage;
        public Material_CTRAlphaCompare alphaCompare;
        public Material_CTRBlendMode blendMode;

        /// <summary>The first pane that uses this material.</summary>
        public readonly Pane Pane;

        /// <summary>The position in the material list, which panes write as their material index.</summary>
        public int BinaryIndex;

        /// <summary>Set on window frames that follow the default frame's material.</summary>
        public bool UseTextureOnly;

        public MaterialInfo(Pane pane, Material src, Material_CTR srcCTR, bool isDetailed, bool isCTR)
        {
            this.Pane = pane;
        }

        /// <summary>
        /// True when everything written for the material is the same; the pane and index are not
        /// compared.
        /// </summary>
        public bool EqualsContent(MaterialInfo other)
        {
            return SameValue(name, other.name) && SameValue(color, other.color) && SameValue(konstColors, other.konstColors)
                && SameValue(texMap, other.texMap) && SameValue(texMatrix, other.texMatrix) && SameValue(texCoordGen, other.texCoordGen)
                && SameValue(tevStage, other.tevStage) && SameValue(alphaCompare, other.alphaCompare) && SameValue(blendMode, other.blendMode);
        }

        private static bool SameValue(object lhs, object rhs)
        {
            if (lhs == null || rhs == null)
            {
                return lhs == rhs;
            }
            Type type = lhs.GetType();
            if (type != rhs.GetType())
            {
                return false;
            }
            if (type.IsPrimitive || type.IsEnum || lhs is string)
            {
                return lhs.Equals(rhs);
            }
            Array lhsArray = lhs as Array;
            if (lhsArray != null)
            {
                Array rhsArray = (Array)rhs;
                if (lhsArray.Length != rhsArray.Length)
                {
                    return false;
                }
                for (int i = 0; i < lhsArray.Length; i++)
                {
                    if (!SameValue(lhsArray.GetValue(i), rhsArray.GetValue(i)))
                    {
                        return false;
                    }
                }
                return true;
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!SameValue(field.GetValue(lhs), field.GetValue(rhs)))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
