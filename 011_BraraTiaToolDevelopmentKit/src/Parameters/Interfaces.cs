/*
 * Contracts for parameters addressed by path. An IParameterInfo describes one value by path and
 * type and reads or writes it on an owner object, and an IParameter exposes that info with a
 * current value. Group descriptions and infos hold their entries in string-keyed lists.
 * Constraints connect a source parameter to a destination through a function, and owners expose
 * UpdateConstraints. Value filters, optionally with a range, transform values.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.ToolDevelopmentKit.Parameters
{
    public interface IParameter
    {
        IParameterInfo Information { get; }
        string Path { get; }
        object Value { get; set; }
    }

    /// <summary>
    /// Each end of the constraint is stored both as an IParameter and as a path string.
    /// </summary>
    public interface IParameterConstraint : ICloneable, ISettable, INotifyPropertyChanged
    {
        IParameter Source { get; set; }
        string SourcePath { get; set; }
        IParameter Destination { get; set; }
        string DestinationPath { get; set; }
        IParameterConstraintFunction Function { get; set; }
        bool IsEnable { get; set; }

        void Update();
    }

    /// <summary>
    /// Call IsSupported for a source and destination pair before calling Evaluate on it.
    /// </summary>
    public interface IParameterConstraintFunction
    {
        bool IsSupported(IParameter source, IParameter destination);
        void Evaluate(IParameter source, IParameter destination);
    }

    public interface IParameterConstraintOwner
    {
        IList<IParameterConstraint> Constraints { get; }
        void UpdateConstraints();
    }

    /// <summary>
    /// Input to IParameterFactory. ValueOwnerTypeName is read-only, while the path, default value
    /// and filter can be set.
    /// </summary>
    public interface IParameterDescription
    {
        string Path { get; set; }
        Object DefaultValue { get; set; }
        IParameterValueFilter ValueFilter { get; set; }
        string ValueOwnerTypeName { get; }
    }

    public interface IParameterFactory
    {
        IParameterGroup CreateParameterGroup(object target, IParameterGroupDescription parameterGroupDescription);
        /// <summary>
        /// Returns an array, so a single description can yield several parameters or none.
        /// </summary>
        IParameter[] CreateParameters(object target, IParameterDescription parameterDescription);
    }

    public interface IParameterGroup
    {
        IParameterGroupInfo Information { get; }

        IKeyedList<string, IParameter> Parameters { get; }
    }

    public interface IParameterGroupDescription : INamedObject
    {
        IKeyedList<string, IParameterDescription> ParameterDescriptions { get; }
    }

    public interface IParameterGroupInfo : INamedObject
    {
        IKeyedList<string, IParameterInfo> ParameterInfos { get; }
    }

    public interface IParameterInfo
    {
        string Path { get; }
        Type ValueType { get; }
        object DefaultValue { get; set; }
        IParameterValueFilter ValueFilter { get; set; }

        object GetValue(object valueOwner);
        void SetValue(object valueOwner, object value);
    }

    public interface IParameterValueFilter
    {
        Type ValueType { get; }
        Object Filter(object objectValue);
    }

    /// <summary>
    /// The bounds are typed object, matching the untyped Filter they serve.
    /// </summary>
    public interface IParameterValueRangeFilter : IParameterValueFilter
    {
        Object MaximumValue { get; set; }
        Object MinimumValue { get; set; }
    }
}
