/*
 * Holds the text Encoding chosen for a field or property. The encoding is given either as an
 * Encoding instance or as an Encoding subclass, which is created through Activator.CreateInstance
 * and so needs a public parameterless constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// フィールドのエンコードタイプを指定する属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class BinaryEncodeAttribute : Attribute
    {
        private readonly Encoding _encode;

        public BinaryEncodeAttribute(Encoding encode)
        {
            _encode = encode;
        }

        public BinaryEncodeAttribute(Type encodeType)
        {
            Ensure.Argument.NotNull(encodeType);

            // Only types that derive from Encoding pass this check. Encoding itself fails, because
            // IsSubclassOf is false for the type itself.
            if (!encodeType.IsSubclassOf(typeof(Encoding)))
            {
                throw new ArgumentOutOfRangeException();
            }
            _encode = (Encoding)Activator.CreateInstance(encodeType);
        }

        public Encoding Encode
        {
            get { return _encode; }
        }
    }
}
