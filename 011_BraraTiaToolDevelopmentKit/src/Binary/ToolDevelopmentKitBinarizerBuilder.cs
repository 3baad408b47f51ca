/*
 * Wires the toolkit's binary types into a given exporter. Setup runs three steps in order: it
 * registers converters for the metadata, animation and bounding-volume binary types, then lets the
 * base class add default converters for registered type couples, then maps three curve classes to
 * custom class writers. Calling Setup twice on the same exporter fails at the last step, because
 * RegistCustomClassWriter rejects a type that is already registered.
 */
using BraraTia.ToolDevelopmentKit.Conversion;
using BraraTia.ToolDevelopmentKit.ObjectBinarization;

namespace BraraTia.ToolDevelopmentKit.Binary
{
    public class ToolDevelopmentKitBinarizerBuilder : BinaryExportBuilder
    {
        #region Static Methodes

        public static void Setup(IBinaryExporter exporter)
        {
            var builder = new ToolDevelopmentKitBinarizerBuilder(exporter);

            // Converters are registered first so that RegistAllCouples sees them through
            // HasConverterFor and skips those types.
            builder.RegistConverter();
            builder.RegistAllCouples();
            builder.RegistClassWriters();
        }

        #endregion

        /// <summary>
        /// Protected, so apart from subclasses, instances come only from Setup.
        /// </summary>
        protected ToolDevelopmentKitBinarizerBuilder(IBinaryExporter exporter) :
            base(exporter)
        {
        }

        private void RegistConverter()
        {
            ConverterUtil.RegisterTypeConverter(Converter, typeof(MetaDataBinary));
            ConverterUtil.RegisterTypeConverter(Converter, typeof(FloatArrayMetaDataBinary));
            ConverterUtil.RegisterTypeConverter(Converter, typeof(ColorArrayMetaDataBinary));
            ConverterUtil.RegisterTypeConverter(Converter, typeof(IntegerArrayMetaDataBinary));
            ConverterUtil.RegisterTypeConverter(Converter, typeof(StringArrayMetaDataBinary));
            ConverterUtil.RegisterTypeConverter(Converter, typeof(Vector3ArrayMetaDataBinary));

            ConverterUtil.RegisterTypeConverter(Converter, typeof(AnimationDataBinary));
            ConverterUtil.RegisterTypeConverter(Converter, typeof(MemberAnimationDataBinary));
            ConverterUtil.RegisterTypeConverterRecursively(Converter, typeof(AnimationGroupMemberBinary));
            ConverterUtil.RegisterTypeConverter(Converter, typeof(AnimationGroupBinary));

            ConverterUtil.RegisterTypeConverter(Converter, typeof(BoundingVolumeBinary));
            ConverterUtil.RegisterTypeConverter(Converter, typeof(OrientedBoundingBoxBinary));
            ConverterUtil.RegisterTypeConverter(Converter, typeof(AxisAlignedBoundingBoxBinary));
        }

        private void RegistClassWriters()
        {
            // StepFloatSegment gets the segment writer. SegmentsFloatCurve and BoolCurve each get
            // their own AnimationCurveBinaryWriter instance.
            RegistCustomClassWriter(typeof(BraraTia.ToolDevelopmentKit.Animation.Curve.StepFloatSegment), new FloatSegmentBinaryWriter());
            RegistCustomClassWriter(typeof(BraraTia.ToolDevelopmentKit.Animation.Curve.SegmentsFloatCurve), new AnimationCurveBinaryWriter());
            RegistCustomClassWriter(typeof(BraraTia.ToolDevelopmentKit.Animation.Curve.BoolCurve), new AnimationCurveBinaryWriter());
        }
    }
}
