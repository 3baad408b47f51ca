/*
 * Base for builders that register types on an IBinaryExporter. It holds a list of type couples and
 * forwards registrations to the exporter's Converter and Binarizer. RegistAllCouples adds the
 * default class converter only where neither side of a couple already has one. Custom class and
 * field writers can each be registered only once per type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraraTia.ToolDevelopmentKit.Conversion;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    public abstract class BinaryExportBuilder
    {
        private List<TypeCouple> couples;
        private IBinaryExporter exporter;

        #region Properties

        protected List<TypeCouple> TypeCouple { get { return couples; } }

        protected IBinaryExporter Exporter { get { return exporter; } }

        /// <summary>
        /// Read through the exporter on every access, not cached.
        /// </summary>
        protected IObjectBinarizer Binarizer { get { return exporter.Binarizer; } }

        protected Converter Converter { get { return exporter.Converter; } }

        #endregion

        protected BinaryExportBuilder(IBinaryExporter exporter)
        {
            couples = new List<TypeCouple>();
            this.exporter = exporter;
        }

        /// <summary>
        /// Example: a couple whose source type already has a converter is skipped. If neither type
        /// has one, DefaultConverters.ConvertClass is registered for the pair. If only the
        /// destination type has one, nothing is added.
        /// </summary>
        protected void RegistAllCouples()
        {
            foreach (var c in couples)
            {
                if (Converter.HasConverterFor(c.SrcType))
                {
                    continue;
                }

                if (!Converter.HasConverterFor(c.DstType))
                {
                    ConverterUtil.RegisterTypeConverter(
                        c,
                        DefaultConverters.ConvertClass,
                        Converter);
                }
            }
        }

        protected void RegistCustomConverter(Type srcType, Type dstType, ConvertHandler handler)
        {
            RegistCustomConverter(new TypeCouple(srcType, dstType), handler);
        }

        protected void RegistCustomConverter(TypeCouple couple, ConvertHandler handler)
        {
            ConverterUtil.RegisterTypeConverter(couple, handler, Converter);
        }

        protected void RegistCustomClassWriter(Type target, IClassCodeCompiler writer)
        {
            Ensure.Argument.NotNull(target);
            Ensure.Argument.NotNull(writer);
            // A second registration for the same type fails here instead of replacing the first
            // writer.
            Ensure.Operation.True(!Binarizer.CustomClassWriters.Keys.Contains(target));

            Binarizer.CustomClassWriters.Add(target, writer);
        }

        protected void RegistCustomFieldWriter(Type target, IFieldCodeCompiler writer)
        {
            Ensure.Argument.NotNull(target);
            Ensure.Argument.NotNull(writer);
            // Same once-per-type rule as class writers, applied to the separate field-writer
            // table.
            Ensure.Operation.True(!Binarizer.CustomFieldWriters.Keys.Contains(target));

            Binarizer.CustomFieldWriters.Add(target, writer);
        }
    }
}
