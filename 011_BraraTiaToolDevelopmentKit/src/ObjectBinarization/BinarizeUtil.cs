using System;
using System.Collections.Generic;
using System.Linq;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// Helpers of the binarizer: the extra primitives (vectors, colour, transform), binary names
    /// and the fields of an object including those of its binary base classes.
    /// </summary>
    public static class BinarizeUtil
    {
        private static readonly Dictionary<Type, IPrimitiveConverter> s_ExtraPrimitives = new Dictionary<Type, IPrimitiveConverter>
        {
            { typeof(Vector2), new PrimitiveVector<Vector2>() },
            { typeof(Vector3), new PrimitiveVector3() },
            { typeof(Vector4), new PrimitiveVector<Vector4>() },
            { typeof(RgbaColor), new PrimitiveColorFloat() },
            { typeof(Transform), new PrimitiveTransform() },
        };

        private static bool s_Registered;

        /// <summary>
        /// Registers the extra primitives with PrimitiveConverterFactory once per process.
        /// </summary>
        public static void RegistExtraPrimitives()
        {
            if (s_Registered)
            {
                return;
            }

            foreach (var pair in s_ExtraPrimitives)
            {
                PrimitiveConverterFactory.Instance.RegistPrimitive(pair.Key, pair.Value);
            }
            s_Registered = true;
        }

        public static bool IsPrimitive(IFieldAccessor field)
        {
            Ensure.Argument.NotNull(field);
            return field.IsPrimitive || s_ExtraPrimitives.ContainsKey(field.ElementType);
        }

        public static string BinarizeName(Type type)
        {
            return ClassAccessor.GetAccessor(type).ClassName;
        }

        /// <summary>
        /// The fields of the root binary base class first, then those of each derived class.
        /// </summary>
        public static IEnumerable<FieldObjectAccessor> EnumerateFieldObjectsAll(ClassObjectAccessor classObject)
        {
            Ensure.Argument.NotNull(classObject);

            var chain = new List<IClassAccessor>();
            for (var accessor = classObject.TypeInfo; accessor != null; accessor = accessor.InheritFrom)
            {
                chain.Insert(0, accessor);
            }

            return chain.SelectMany(accessor => accessor.EnumerateFields())
                .Select(field => new FieldObjectAccessor(classObject.Value, field))
                .ToList();
        }
    }

    /// <summary>
    /// Picks how one element of a field is written: primitives as bytes, strings as a relative
    /// offset into the string pool, structs inline field by field, and objects as a relative
    /// offset to the object, which is written later.
    /// </summary>
    internal static class ElementWriterFactory
    {
        public static IElementWriter GetFieldWriter(IFieldAccessor field)
        {
            Ensure.Argument.NotNull(field);

            if (BinarizeUtil.IsPrimitive(field))
            {
                return new PrimitiveWriter(PrimitiveConverterFactory.Instance.GetConverter(field));
            }
            if (field.IsString)
            {
                var encode = field.GetAttribute<BinaryEncodeAttribute>();
                return new StringWriter(encode != null ? encode.Encode : null);
            }
            if (field.IsStruct)
            {
                return new StructWriter(field.ElementType);
            }
            return new ReferenceWriter();
        }

        private class PrimitiveWriter : IElementWriter
        {
            private readonly IPrimitiveConverter converter;

            public PrimitiveWriter(IPrimitiveConverter converter)
            {
                Ensure.Argument.NotNull(converter);
                this.converter = converter;
            }

            public void WriteObject(object obj, ReferencedStream stream)
            {
                stream.Write(this.converter.ToBytes(obj));
            }
        }

        private class StringWriter : IElementWriter
        {
            private readonly System.Text.Encoding encoding;

            public StringWriter(System.Text.Encoding encoding)
            {
                this.encoding = encoding;
            }

            public void WriteObject(object obj, ReferencedStream stream)
            {
                if (obj == null)
                {
                    stream.WriteRefRel(null);
                }
                else if (this.encoding == null)
                {
                    stream.WriteNameString((string)obj);
                }
                else
                {
                    stream.WriteNameString((string)obj, this.encoding);
                }
            }
        }

        private class ReferenceWriter : IElementWriter
        {
            public void WriteObject(object obj, ReferencedStream stream)
            {
                stream.WriteRefRel(obj);
            }
        }

        /// <summary>
        /// Writes the non-array fields and fixed arrays of a struct in place; a null struct is
        /// written as a default instance.
        /// </summary>
        private class StructWriter : IElementWriter
        {
            private readonly Type type;

            public StructWriter(Type type)
            {
                this.type = type;
            }

            public void WriteObject(object obj, ReferencedStream stream)
            {
                var value = obj ?? TypeUtility.CreateInstance(this.type);
                foreach (var field in BinarizeUtil.EnumerateFieldObjectsAll(new ClassObjectAccessor(value)))
                {
                    var info = field.TypeInfo;
                    if (info.HasAttribute<BinaryIgnoreMemberAttribute>())
                    {
                        continue;
                    }

                    var writer = GetFieldWriter(info);
                    var values = info.IsFixedArray ? field.EnumerateBinarizedValues().ToList() : new List<object> { field.BinarizedValue };
                    var count = info.IsFixedArray ? (int)info.FixedArrayLength : 1;
                    for (int i = 0; i < count; ++i)
                    {
                        if (BinarizeUtil.IsPrimitive(info) || info.IsStruct)
                        {
                            stream.MoveToAlign(info.Align);
                        }
                        writer.WriteObject(i < values.Count ? values[i] : null, stream);
                    }
                }
            }
        }
    }
}
