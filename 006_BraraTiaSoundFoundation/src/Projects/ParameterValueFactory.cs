/*
 * Maps a CLR type to a delegate that builds the matching IParameterValue, optionally from a
 * starting value and a min/max range. The static constructor registers eight types.
 * HandlerDictionary exposes the live dictionary, so callers can add or replace handlers. Create
 * looks up the exact type, so an unregistered type is not found, including a derived or nullable
 * form. DynamicParameterProvider calls it with a null value and bounds from ValueRangeAttribute.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using System;
    using System.Collections.Generic;
    using BraraTia.ToolDevelopmentKit;
    using BraraTia.SoundFoundation.Core;
    using BraraTia.SoundFoundation.Core.Parameters;

    public static class ParameterValueFactory
    {
        /// <summary>
        /// Handlers receive boxed objects; several ignore min and max entirely.
        /// </summary>
        public delegate IParameterValue CreateParameterValueHandler(object value, object min, object max);

        static Dictionary<Type, CreateParameterValueHandler> handlers;
        /// <summary>
        /// Returns the dictionary itself, not a copy, so changes made through it affect every later
        /// Create call.
        /// </summary>
        public static IDictionary<Type, CreateParameterValueHandler> HandlerDictionary { get { return ParameterValueFactory.handlers; } }

        static ParameterValueFactory()
        {
            ParameterValueFactory.handlers = new Dictionary<Type, CreateParameterValueHandler>();
            ParameterValueFactory.handlers.Add(typeof(Int32), new CreateParameterValueHandler(ParameterValueFactory.CreateIntValue));
            ParameterValueFactory.handlers.Add(typeof(UInt32), new CreateParameterValueHandler(ParameterValueFactory.CreateUIntValue));
            ParameterValueFactory.handlers.Add(typeof(UInt64), new CreateParameterValueHandler(ParameterValueFactory.CreateULongValue));
            ParameterValueFactory.handlers.Add(typeof(Single), new CreateParameterValueHandler(ParameterValueFactory.CreateFloatValue));
            ParameterValueFactory.handlers.Add(typeof(Double), new CreateParameterValueHandler(ParameterValueFactory.CreateDoubleValue));
            ParameterValueFactory.handlers.Add(typeof(Boolean), new CreateParameterValueHandler(ParameterValueFactory.CreateBoolValue));
            ParameterValueFactory.handlers.Add(typeof(String), new CreateParameterValueHandler(ParameterValueFactory.CreateTextValue));
            ParameterValueFactory.handlers.Add(typeof(DecayCurve3D), new CreateParameterValueHandler(ParameterValueFactory.CreateDecayCurve3DValue));
        }

        /// <summary>
        /// The type comes from the value's runtime type, so a null value is rejected here; use the
        /// Type overload to get a default.
        /// </summary>
        public static IParameterValue Create(object value, object min, object max)
        {
            Ensure.Argument.NotNull(value);
            return ParameterValueFactory.Create(value.GetType(), value, min, max);
        }

        public static IParameterValue Create(Type valueType, object value, object min, object max)
        {
            Ensure.Argument.NotNull(valueType);
            // An unregistered type makes the dictionary indexer throw KeyNotFoundException.
            return ParameterValueFactory.handlers[valueType].Invoke(value, min, max);
        }

        /// <summary>
        /// A range is applied only when both min and max are non-null; a single bound is ignored.
        /// With no value but both bounds, 0 is passed as the start, for example (0, 10, 20). The
        /// casts are unboxing, so bounds must be boxed Int32; a boxed Int64 throws
        /// InvalidCastException.
        /// </summary>
        private static IParameterValue CreateIntValue(object value, object min, object max)
        {
            if (value == null)
            {
                if ((min == null) || (max == null))
                {
                    return new IntParameterValue();
                }
                return new IntParameterValue(0, (Int32)min, (Int32)max);
            }

            if ((min == null) || (max == null))
            {
                return new IntParameterValue((Int32)value);
            }
            return new IntParameterValue((Int32)value, (Int32)min, (Int32)max);
        }

        /// <summary>
        /// No range is ever applied; min and max are ignored even when both are given.
        /// </summary>
        private static IParameterValue CreateUIntValue(object value, object min, object max)
        {
            if (value == null)
            {
                return new UIntParameterValue();
            }
            return new UIntParameterValue((UInt32)value);
        }

        /// <summary>
        /// Same branching as CreateIntValue, but bounds and value must be boxed UInt64.
        /// </summary>
        private static IParameterValue CreateULongValue(object value, object min, object max)
        {
            if (value == null)
            {
                if ((min == null) || (max == null))
                {
                    return new ULongParameterValue();
                }
                return new ULongParameterValue(0, (UInt64)min, (UInt64)max);
            }

            if ((min == null) || (max == null))
            {
                return new ULongParameterValue((UInt64)value);
            }
            return new ULongParameterValue((UInt64)value, (UInt64)min, (UInt64)max);
        }

        /// <summary>
        /// The literal 0 converts implicitly to 0f for the no-value, ranged case; bounds must be
        /// boxed Single.
        /// </summary>
        private static IParameterValue CreateFloatValue(object value, object min, object max)
        {
            if (value == null)
            {
                if ((min == null) || (max == null))
                {
                    return new FloatParameterValue();
                }
                return new FloatParameterValue(0, (Single)min, (Single)max);
            }

            if ((min == null) || (max == null))
            {
                return new FloatParameterValue((Single)value);
            }
            return new FloatParameterValue((Single)value, (Single)min, (Single)max);
        }

        private static IParameterValue CreateDoubleValue(object value, object min, object max)
        {
            if (value == null)
            {
                if ((min == null) || (max == null))
                {
                    return new DoubleParameterValue();
                }
                return new DoubleParameterValue(0, (Double)min, (Double)max);
            }

            if ((min == null) || (max == null))
            {
                return new DoubleParameterValue((Double)value);
            }

            return new DoubleParameterValue((Double)value, (Double)min, (Double)max);
        }

        /// <summary>
        /// Bool, text and DecayCurve3D values take no range, so min and max are ignored.
        /// </summary>
        private static IParameterValue CreateBoolValue(object value, object min, object max)
        {
            if (value == null)
            {
                return new BoolParameterValue();
            }
            return new BoolParameterValue((Boolean)value);
        }

        private static IParameterValue CreateTextValue(object value, object min, object max)
        {
            if (value == null)
            {
                return new TextParameterValue();
            }
            return new TextParameterValue((String)value);
        }

        private static IParameterValue CreateDecayCurve3DValue(object value, object min, object max)
        {
            if (value == null)
            {
                return new DecayCurve3DParameterValue();
            }
            return new DecayCurve3DParameterValue((DecayCurve3D)value);
        }

    }

}
