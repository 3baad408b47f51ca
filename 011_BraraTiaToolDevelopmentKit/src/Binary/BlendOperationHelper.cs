/*
 * Turns a blend operation type name into its integer code. The lookup uses a static dictionary
 * that the static constructor fills once from a private enum, so every name maps to its enum
 * value. Lookup uses the default string comparer, so names must match exactly, including case.
 * Unknown names give -1 rather than an exception.
 */
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    public class BlendOperationHelper
    {
        /// <summary>
        /// The names are keyed exactly as the enum members are spelled, so the text form and the
        /// numeric code stay paired.
        /// </summary>
        static IDictionary<string, int> _BlendOpTypeText;

        /// <summary>
        /// The codes run from 0 through 11 with no gaps. -1 is left free to mean "not found".
        /// </summary>
        enum BlendOperationType
        {
            Bool                                        = 0x00000000,
            Int                                         = 0x00000001,
            Float                                       = 0x00000002,
            RgbaColor                                   = 0x00000003,
            Transform                                   = 0x00000004,
            Vector2                                     = 0x00000005,
            Vector3                                     = 0x00000006,
            Texture                                     = 0x00000007,
            CalculatedTransform                         = 0x00000008,
            CalculatedTransformQuaternion               = 0x00000009,
            CalculatedTransformAccurateScale            = 0x0000000A,
            CalculatedTransformAccurateScaleQuaternion  = 0x0000000B,
        }

        /// <summary>
        /// Runs once before the first GetOperationType call, so the table is always filled before
        /// any lookup.
        /// </summary>
        static BlendOperationHelper()
        {
            _BlendOpTypeText = new Dictionary<string, int>()
            {
                { "Bool",                                       (int)BlendOperationType.Bool },
                { "Int",                                        (int)BlendOperationType.Int },
                { "Float",                                      (int)BlendOperationType.Float },
                { "RgbaColor",                                  (int)BlendOperationType.RgbaColor },
                { "Transform",                                  (int)BlendOperationType.Transform },
                { "Vector2",                                    (int)BlendOperationType.Vector2 },
                { "Vector3",                                    (int)BlendOperationType.Vector3 },
                { "Texture",                                    (int)BlendOperationType.Texture },
                { "CalculatedTransform",                        (int)BlendOperationType.CalculatedTransform },
                { "CalculatedTransformQuaternion",              (int)BlendOperationType.CalculatedTransformQuaternion },
                { "CalculatedTransformAccurateScale",           (int)BlendOperationType.CalculatedTransformAccurateScale },
                { "CalculatedTransformAccurateScaleQuaternion", (int)BlendOperationType.CalculatedTransformAccurateScaleQuaternion },
            };
        }

        /// <summary>
        /// For example, "Vector3" returns 6, while "vector3" or "Blend" returns -1. A null name
        /// throws from ContainsKey.
        /// </summary>
        public static int GetOperationType(string name)
        {
            if(_BlendOpTypeText.ContainsKey(name))
            {
                return _BlendOpTypeText[name];
            }
            else
            {
                return -1;
            }
        }
    }
}
