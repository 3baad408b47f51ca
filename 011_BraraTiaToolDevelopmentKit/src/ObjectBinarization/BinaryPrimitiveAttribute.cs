/*
 * Names a converter type so that a class, struct, field or property is handled as a primitive.
 * FieldAccessor.IsPrimitive is true for a member carrying this attribute, and one converter
 * instance is built from the type.
 */
using System;
using System.Reflection;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// フィールドをプリミティブ扱いにする属性
    /// </summary>
    [AttributeUsage(
       AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field,
       Inherited = true)]
    public class BinaryPrimitiveAttribute : Attribute
    {
        private readonly IPrimitiveConverter _primitiveConverter;

        public BinaryPrimitiveAttribute(Type type)
        {
            Ensure.Argument.NotNull(type);

            // Calling InvokeMember with CreateInstance and no name or arguments runs the type's
            // parameterless constructor.
            var obj = type.InvokeMember(null, BindingFlags.CreateInstance, null, null, null);
            _primitiveConverter = obj as IPrimitiveConverter;

            // A type that does not implement IPrimitiveConverter yields null from the as-cast and
            // fails this check.
            Ensure.Argument.True(_primitiveConverter != null);
        }

        public IPrimitiveConverter PrimitiveConverter
        {
            get { return _primitiveConverter; }
        }
    }
}
