/*
 * Turns an object into a byte array in stages: an optional callback prepares the source object,
 * the Converter maps it to a binary model, type info is collected, and the model is binarized into
 * a ReferencedStream. If conversion returns null, the original object is binarized instead. An
 * optional finalizer sees the stream before its bytes are returned. The exporter owns one
 * binarizer and one converter, and TypeInfoBuilder reads and writes the binarizer's builder, so
 * type registration and binarization share it.
 */
using System;
using System.Reflection;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization {
    public class BinaryExporter : IBinaryExporter
    {
        private readonly IObjectBinarizer binarizer  = new ObjectBinarizer();
        private readonly Converter _converter        = new Converter();

        public BinaryExporter()
        {

        }

        public IObjectBinarizer Binarizer
        {
            get
            {
                return binarizer;
            }
        }

        public Converter Converter
        {
            get
            {
                return _converter;
            }
        }

        /// <summary>
        /// Passes straight through to Binarizer, so setting this replaces the builder the binarizer
        /// holds.
        /// </summary>
        public BinaryTypeInfoBuilder TypeInfoBuilder
        {
            get
            {
                return Binarizer.TypeInfoBuilder;
            }
            set
            {
                Binarizer.TypeInfoBuilder = value;
            }
        }

        private ObjectInitializer _dataModelInitializer;

        public ObjectInitializer DataModelInitializer
        {
            get
            {
                return _dataModelInitializer;
            }
            set
            {
                _dataModelInitializer = value;
            }
        }

        private ObjectInitializer _binaryModelInitializer;

        public ObjectInitializer BinaryModelInitializer
        {
            get
            {
                return _binaryModelInitializer;
            }
            set
            {
                _binaryModelInitializer = value;
            }
        }

        private BinaryProcessor _binaryStreamFinalizer;

        public BinaryProcessor BinaryStreamFinalizer
        {
            get
            {
                return _binaryStreamFinalizer;
            }
            set
            {
                _binaryStreamFinalizer = value;
            }
        }

        public byte[] ToBytes(object target)
        {
            InitializeDataModel(target);
            // Clearing first keeps cached entries from an earlier ToBytes call out of this
            // conversion.
            Converter.ConvertedCache.Clear();
            Converter.UseConvertedCache = true;

            object binaryModel = Converter.Convert(target, null);

            // Type info is registered after conversion and before Binarize on every call.
            SetupBinaryTypeInfo();

            if (binaryModel != null)
            {
                InitializeBinaryModel(binaryModel);
            }

            // When Convert yields null, the source object itself is binarized and
            // BinaryModelInitializer was skipped.
            object binarizeTarget = (binaryModel != null ? binaryModel : target);
            var refStrm = new ReferencedStream();
            Binarizer.Binarize(binarizeTarget, refStrm);

            FinalizeBinaryStream(binarizeTarget, refStrm);

            return refStrm.ToArray();
        }

        public void SetupBinaryTypeInfo()
        {
            AddTypeFromTypeCouples();
            // The predicate accepts every category, so every type carrying BinaryInheritAttribute
            // is registered.
            AddTypeFromBinaryInherits((cat) => true);
            TypeInfoBuilder.MakeTypeInfoValue();
        }

        /// <summary>
        /// Only converter destination types that carry BinaryInheritAttribute are added; all other
        /// couples are skipped.
        /// </summary>
        public void AddTypeFromTypeCouples()
        {
            foreach (var couple in Converter.TypeConverters.Keys)
            {
                var attr = new ClassAccessor(couple.DstType).GetAttribute<BinaryInheritAttribute>();
                if (attr == null) continue;

                TypeInfoBuilder.Add(couple.DstType);
            }
        }

        /// <summary>
        /// Scans every type EnumrateTypes returns. GetCustomAttributes(false) ignores inherited
        /// attributes, and a type is added once for each matching BinaryInheritAttribute it
        /// declares.
        /// </summary>
        public void AddTypeFromBinaryInherits(Predicate<BinaryInheritAttribute.Category> target)
        {
            foreach (var t in TypeUtility.EnumrateTypes(type => true))
            {
                var attrs = t.GetCustomAttributes(false);
                for (int i = 0; i < attrs.Length; i++)
                {
                    var attr = attrs[i] as BinaryInheritAttribute;
                    if (attr == null) continue;

                    if (target(attr.BinaryCategory))
                    {
                        TypeInfoBuilder.Add(t);
                    }
                }
            }
        }

        /// <summary>
        /// Each hook runs only when a delegate has been assigned; otherwise its stage does nothing.
        /// </summary>
        private void InitializeDataModel(object target)
        {
            if (DataModelInitializer != null) DataModelInitializer(target);
        }

        private void InitializeBinaryModel(object target)
        {
            if (BinaryModelInitializer != null) BinaryModelInitializer(target);
        }

        private void FinalizeBinaryStream(object target, ReferencedStream refStrm)
        {
            if (BinaryStreamFinalizer != null) BinaryStreamFinalizer(target, refStrm);
        }
    }
}
