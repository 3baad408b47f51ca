/*
 * Keyed metadata objects that raise property-change notifications and copy themselves through a
 * virtual Set. Clone creates an instance of the runtime type and calls Set with the original. Each
 * override of Set therefore decides what gets copied: the key in the base, a new list of element
 * copies in the array classes, and also the encoding or the value in the string and generic
 * classes.
 */
using System;
using System.Collections.Generic;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Runtime counterparts of the Xml *MetaDataXml classes (CoupledType): a key with its values.
    /// </summary>
    public abstract class MetaData : ObservableObject, IMetaData
    {
        private string key;

        public string Key
        {
            get { return this.key; }
            // Raises the notification on every assignment, even when the value is unchanged.
            set { this.key = value; OnPropertyChanged("Key"); }
        }

        /// <summary>
        /// A fresh instance of the same type with Set(this) applied.
        /// </summary>
        public object Clone()
        {
            // The runtime type needs a public parameterless constructor. Set then dispatches to
            // its most derived override.
            var clone = (MetaData)Activator.CreateInstance(GetType());
            clone.Set(this);
            return clone;
        }

        public virtual void Set(object source)
        {
            var metaData = source as IMetaData;
            // A source that is not IMetaData arrives here as null and is rejected.
            Ensure.Argument.NotNull(metaData);
            Key = metaData.Key;
        }
    }

    public abstract class ArrayMetaData<TValue> : MetaData
    {
        private List<TValue> values = new List<TValue>();

        public List<TValue> Values
        {
            get { return this.values; }
            set { this.values = value; OnPropertyChanged("Values"); }
        }

        /// <summary>
        /// Copies the key and the values (cloned when they are ICloneable).
        /// </summary>
        public override void Set(object source)
        {
            var metaData = source as ArrayMetaData<TValue>;
            Ensure.Argument.NotNull(metaData);
            base.Set(metaData);
            // A new list, so the copy and the source never share one. Adding to it afterwards
            // raises no further Values notification.
            Values = new List<TValue>();
            foreach (var value in metaData.Values)
            {
                // Each element goes through TryClone and is cast back to TValue, so the new list
                // keeps the element type.
                Values.Add((TValue)CloneableUtility.TryClone(value));
            }
        }
    }

    public class FloatArrayMetaData : ArrayMetaData<float>
    {
    }

    public class IntegerArrayMetaData : ArrayMetaData<int>
    {
    }

    public class ColorArrayMetaData : ArrayMetaData<RgbaColor>
    {
    }

    public class Vector3ArrayMetaData : ArrayMetaData<Vector3>
    {
    }

    public class StringArrayMetaData : ArrayMetaData<string>
    {
        public StringMetaDataEncoding BinarizeEncoding { get; set; }

        public override void Set(object source)
        {
            base.Set(source);
            // Needs a StringArrayMetaData source. Any other ArrayMetaData<string> passes base.Set
            // but makes this cast throw InvalidCastException.
            BinarizeEncoding = ((StringArrayMetaData)source).BinarizeEncoding;
        }
    }

    /// <summary>
    /// One value object under a key, for example an AnimationDccToolExportOption.
    /// </summary>
    public class GenericMetaData : MetaData
    {
        private GenericMetaDataValue value;

        public GenericMetaDataValue Value
        {
            get { return this.value; }
            set { this.value = value; OnPropertyChanged("Value"); }
        }

        public override void Set(object source)
        {
            base.Set(source);
            // Assigned directly, unlike array elements, which go through TryClone.
            Value = ((GenericMetaData)source).Value;
        }
    }
}
