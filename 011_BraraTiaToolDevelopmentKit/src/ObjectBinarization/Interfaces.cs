/*
 * Contracts for turning an object graph into bytes through reflection. Class and field accessors
 * describe a type's layout: kind flags, alignment, field order, arrays, base class and dictionary
 * key. Object accessors pair that layout with live values. A binarizer uses custom class and field
 * writers registered by Type, and primitive converters that supply size, alignment and bytes. An
 * exporter bundles the binarizer with a Converter, a type info builder, two model initializer
 * hooks and a stream post-processing hook.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BraraTia.ToolDevelopmentKit.Conversion;
using BraraTia.ToolDevelopmentKit.Logs;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// Each query comes in a Type form and a generic form; GetAttribute returns a single match,
    /// while GetAttributes returns every match.
    /// </summary>
    public interface IAttributeTargetAccessor
    {
        bool HasAttribute(Type attrType);
        bool HasAttribute<TAttribute>() where TAttribute : Attribute;

        Attribute GetAttribute(Type attrType);
        TAttribute GetAttribute<TAttribute>() where TAttribute : Attribute;

        IEnumerable<Attribute> GetAttributes(Type attrType);
        IEnumerable<TAttribute> GetAttributes<TAttribute>() where TAttribute : Attribute;
    }

    public interface IClassAccessor : IAttributeTargetAccessor
    {
        bool IsPrimitive { get; }
        bool IsString { get; }
        bool IsStruct { get; }
        bool IsClass { get; }
        bool IsEnum { get; }
        bool IsEnumerable { get; }

        Type ObjectType { get; }
        Type ElementType { get; }

        uint Align { get; }

        /// <summary>
        /// InheritFrom gives the accessor of the base class, IsInheritanceRoot marks a class with
        /// no base of interest, and IsInheritFrom tests ancestry against another accessor.
        /// </summary>
        IClassAccessor InheritFrom { get; }
        bool IsInheritanceRoot { get; }

        int FieldCount { get; }
        string ClassName { get; }

        bool IsInheritFrom(IClassAccessor accessor);

        /// <summary>
        /// Fields are available as a sequence and by index, with FieldCount giving the number.
        /// </summary>
        IEnumerable<FieldAccessor> EnumerateFields();
        FieldAccessor GetField(int index);
        /// <summary>
        /// Returns the field used as the dictionary key;
        /// IClassObjectAccessor.GetDictionaryKeyString is its per-instance counterpart.
        /// </summary>
        FieldAccessor GetDictionaryKey();
    }

    /// <summary>
    /// Live counterpart of IClassAccessor: TypeInfo describes the type and Value is the instance.
    /// </summary>
    public interface IClassObjectAccessor
    {
        IClassAccessor TypeInfo { get; }
        object Value { get; }

        IEnumerable<FieldObjectAccessor> EnumerateFieldObjects();
        FieldObjectAccessor GetFieldObject(int index);

        string GetDictionaryKeyString();
    }

    /// <summary>
    /// Describes one field's kind, array shape (fixed length or variable), element type and
    /// accessor, and its Order and Align within the class.
    /// </summary>
    public interface IFieldAccessor : IAttributeTargetAccessor
    {
        bool IsPrimitive { get; }
        bool IsString { get; }
        bool IsStruct { get; }
        bool IsClass { get; }
        bool IsEnum { get; }
        bool IsEnumerable { get; }
        bool IsFixedArray { get; }
        uint FixedArrayLength { get; }
        bool IsVariableArray { get; }
        bool IsDictionarizable { get; }
        bool IsImageDataChunk { get; }

        Type ElementType { get; }
        Type FieldType { get; }
        IClassAccessor ElementClassAccessor { get; }

        MemberInfo FieldInfo { get; }

        string Name { get; }
        uint Order { get; }
        uint Align { get; }
    }

    /// <summary>
    /// Write returns an int and takes the object and stream; the two string methods match the ones
    /// on IPrimitiveConverter.
    /// </summary>
    public interface IDataHeader
    {
        int Write(object obj, ReferencedStream stream);
        string GetTypeString();
        string GetResString();
    }

    /// <summary>
    /// Value is the field's value and ParentObjct is the object that holds it; EnumerateValues
    /// yields its values as a sequence.
    /// </summary>
    public interface IFieldObjectAccessor
    {
        IFieldAccessor TypeInfo { get; }
        object Value { get; }
        object ParentObjct { get; }

        IEnumerable<object> EnumerateValues();
    }

    /// <summary>
    /// Custom writers are looked up by Type in two dictionaries, one for whole classes and one for
    /// single fields. ToBytes returns an array, while Binarize writes into a stream the caller
    /// supplies.
    /// </summary>
    public interface IObjectBinarizer
    {
        IDictionary<Type, IClassCodeCompiler> CustomClassWriters { get;}
        IDictionary<Type, IFieldCodeCompiler> CustomFieldWriters { get;}
        BinaryTypeInfoBuilder TypeInfoBuilder { get; set; }

        byte[] ToBytes(object target);
        void Binarize(object target, ReferencedStream stream);
    }

    public delegate void ObjectInitializer(object target);
    public delegate void BinaryProcessor(object target, ReferencedStream stream);

    /// <summary>
    /// Groups everything one export needs. The two ObjectInitializer hooks and the BinaryProcessor
    /// are settable, so callers can plug in their own steps.
    /// </summary>
    public interface IBinaryExporter
    {
        IObjectBinarizer Binarizer { get; }
        Converter Converter { get; }
        BinaryTypeInfoBuilder TypeInfoBuilder { get; }
        ObjectInitializer DataModelInitializer { get; set; }
        ObjectInitializer BinaryModelInitializer { get; set; }
        BinaryProcessor BinaryStreamFinalizer { get; set; }
        byte[] ToBytes(object target);
    }

    /// <summary>
    /// The overload that takes an ILogger gives validation somewhere to report problems.
    /// </summary>
    public interface IObjectValidator
    {
        bool Validate(object target);
        bool Validate(object target, ILogger logger);
    }

    internal interface IObjectVisitor
    {
        // return true if children of the passed object is visited
        bool VisitObject(ClassObjectAccessor classObject, out IList<object> objectsToBeVisited);
    }

    internal interface IElementWriter
    {
        void WriteObject(object obj, ReferencedStream stream);
    }

    /// <summary>
    /// Supplies PrimitiveSize and PrimitiveAlign as unsigned counts, the bytes for one value, and
    /// type and resource strings.
    /// </summary>
    public interface IPrimitiveConverter
    {
        uint PrimitiveSize { get; }
        uint PrimitiveAlign { get; }
        bool IsStruct { get; }

        byte[] ToBytes(object obj);

        string GetTypeString();
        string GetResString();
    }

    public interface IPrimitiveConverterFactory
    {
         // must not return null
        IPrimitiveConverter GetConverter(IFieldAccessor field);
        /// <summary>
        /// RegistPrimitive maps a Type to a converter and ClearRegistedPrimitives removes those
        /// entries; GetConverter itself is keyed by field, not by type.
        /// </summary>
        void RegistPrimitive(Type type, IPrimitiveConverter converter);
        void ClearRegistedPrimitives();
    }
}
