/*
 * Picks the converter that turns a field's values into bytes, through one shared instance.
 * GetConverter checks for a BinaryPrimitiveAttribute on the field first, then on the element's
 * class, and only after that looks up the element type in a table. The table starts with twelve
 * built-in primitive converters. RegistPrimitive adds more entries, and ClearRegistedPrimitives
 * puts the table back to just the built-ins.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public class PrimitiveConverterFactory : IPrimitiveConverterFactory
    {
        /// <summary>
        /// This instance is created along with the class, so the table is already filled before any
        /// caller can reach Instance.
        /// </summary>
        private static IPrimitiveConverterFactory instance = new PrimitiveConverterFactory();

        private Dictionary<Type, IPrimitiveConverter> converterMap =
            new Dictionary<Type, IPrimitiveConverter>();
    
        private PrimitiveConverterFactory()
        {
            this.Init();
        }

        public static IPrimitiveConverterFactory Instance
        {
            get
            {
                return instance;
            }
        }

        public IPrimitiveConverter GetConverter(IFieldAccessor field)
        {
            Ensure.Argument.NotNull(field);

            var attribute = field.GetAttribute<BinaryPrimitiveAttribute>();

            // The field's own attribute takes priority; the attribute on the element class is only
            // a fallback.
            if (attribute == null)
            {
                attribute = field.ElementClassAccessor.GetAttribute<BinaryPrimitiveAttribute>();
            }

            if (attribute != null)
            {
                return attribute.PrimitiveConverter;
            }

            Type elementType = field.ElementType;

            // An enum uses the converter for its underlying type, so an enum based on Byte gets
            // PrimitiveByte.
            if (elementType.IsEnum)
            {
                elementType = Enum.GetUnderlyingType(elementType);
            }

            IPrimitiveConverter converter;
            if (converterMap.TryGetValue(elementType, out converter))
            {
                return converter;
            }

            // The result is null when no attribute and no table entry match, for example Decimal
            // or a class type, so callers must check for it.
            return null;
        }

        public void RegistPrimitive(Type type, IPrimitiveConverter converter)
        {
            // A type can be registered only once. Replacing a converter means calling
            // ClearRegistedPrimitives first, which also removes every other added type.
            Ensure.Argument.True(!converterMap.ContainsKey(type));

            converterMap.Add(type, converter);
        }

        public void ClearRegistedPrimitives()
        {
            Init();
        }

        private void Init()
        {
            // Clearing first lets Init run again without Add throwing on keys that are already
            // present.
            converterMap.Clear();
            converterMap.Add(typeof(Boolean), new PrimitiveBoolean());
            converterMap.Add(typeof(Byte), new PrimitiveByte());
            converterMap.Add(typeof(SByte), new PrimitiveSByte());
            converterMap.Add(typeof(Char), new PrimitiveChar());
            converterMap.Add(typeof(Int16), new PrimitiveInt16());
            converterMap.Add(typeof(UInt16), new PrimitiveUInt16());
            converterMap.Add(typeof(Int32), new PrimitiveInt32());
            converterMap.Add(typeof(UInt32), new PrimitiveUInt32());
            converterMap.Add(typeof(Int64), new PrimitiveInt64());
            converterMap.Add(typeof(UInt64), new PrimitiveUInt64());
            converterMap.Add(typeof(Single), new PrimitiveSingle());
            converterMap.Add(typeof(Double), new PrimitiveDouble());
        }
    }
}
