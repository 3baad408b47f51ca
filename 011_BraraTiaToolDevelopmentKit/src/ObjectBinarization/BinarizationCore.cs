using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// An offset in the binarized stream. A class, so "no address" is null.
    /// </summary>
    public sealed class Address : IEquatable<Address>
    {
        private readonly int value;

        public Address(int value)
        {
            this.value = value;
        }

        public static implicit operator Address(int value)
        {
            return new Address(value);
        }

        public static explicit operator int(Address address)
        {
            Ensure.Argument.NotNull(address);
            return address.value;
        }

        public static Address operator +(Address lhs, Address rhs)
        {
            return new Address((int)lhs + (int)rhs);
        }

        public static Address operator -(Address lhs, Address rhs)
        {
            return new Address((int)lhs - (int)rhs);
        }

        public bool Equals(Address other)
        {
            return other != null && other.value == this.value;
        }

        public override bool Equals(object other)
        {
            return Equals(other as Address);
        }

        public override int GetHashCode()
        {
            return this.value;
        }

        public override string ToString()
        {
            return string.Format("0x{0:X8}", this.value);
        }
    }

    /// <summary>
    /// One field of one object. Two accessors are equal when they name the same member of the same
    /// parent instance, so a field can be looked up again through a new accessor.
    /// </summary>
    public class FieldObjectAccessor : IFieldObjectAccessor
    {
        private readonly object parent;
        private readonly FieldAccessor field;

        public FieldObjectAccessor(object parent, FieldAccessor field)
        {
            Ensure.Argument.NotNull(parent);
            Ensure.Argument.NotNull(field);

            this.parent = parent;
            this.field = field;
        }

        public IFieldAccessor TypeInfo
        {
            get { return this.field; }
        }

        public object Value
        {
            get { return this.field.GetValue(this.parent); }
        }

        public object ParentObjct
        {
            get { return this.parent; }
        }

        /// <summary>
        /// The value handed to the element writer; the writer applies the field's attributes.
        /// </summary>
        public object BinarizedValue
        {
            get { return Value; }
        }

        /// <summary>
        /// The elements of an enumerable field, or the value itself once; null gives nothing.
        /// </summary>
        public IEnumerable<object> EnumerateValues()
        {
            return this.field.GetEnumerateValues(this.parent);
        }

        public IEnumerable<object> EnumerateBinarizedValues()
        {
            return EnumerateValues();
        }

        public override bool Equals(object other)
        {
            var accessor = other as FieldObjectAccessor;
            return accessor != null &&
                ReferenceEquals(accessor.parent, this.parent) &&
                accessor.field.FieldInfo.Equals(this.field.FieldInfo);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this.parent) ^
                this.field.FieldInfo.GetHashCode();
        }
    }

    /// <summary>
    /// What an object's fields refer to, written after the object: tables, dictionaries, strings
    /// and child objects (visited afterwards).
    /// </summary>
    public class ReferenceQueue
    {
        private readonly List<object> objectList = new List<object>();
        private readonly List<FieldObjectAccessor> tableList = new List<FieldObjectAccessor>();
        private readonly List<FieldObjectAccessor> dictionarizerList = new List<FieldObjectAccessor>();
        private readonly List<StringObject> stringList = new List<StringObject>();

        public IList<object> ObjectList { get { return this.objectList; } }
        public IList<FieldObjectAccessor> TableList { get { return this.tableList; } }
        public IList<FieldObjectAccessor> DictionarizerList { get { return this.dictionarizerList; } }
        public IList<StringObject> StringList { get { return this.stringList; } }

        public void PushObject(object obj) { this.objectList.Add(obj); }
        public void PushTable(FieldObjectAccessor table) { this.tableList.Add(table); }
        public void PushDictionarizer(FieldObjectAccessor dictionary) { this.dictionarizerList.Add(dictionary); }
    }

    /// <summary>
    /// A string in the string pool, written NUL-terminated in its encoding.
    /// </summary>
    public class StringObject
    {
        public StringObject(string text, Encoding encoding)
        {
            Ensure.Argument.NotNull(text);
            Ensure.Argument.NotNull(encoding);
            Text = text;
            Encoding = encoding;
        }

        public string Text { get; private set; }
        public Encoding Encoding { get; private set; }

        public byte[] GetBytes()
        {
            return Encoding.GetBytes(Text + "\0");
        }
    }

    /// <summary>
    /// Strings written once at the end of the stream; the same text in the same encoding is
    /// shared (UTF-8 by default).
    /// </summary>
    public class StringPool : IEnumerable<StringObject>
    {
        private readonly List<StringObject> strings = new List<StringObject>();

        public StringObject Add(string text)
        {
            return Add(text, Encoding.UTF8);
        }

        /// <summary>
        /// A null text gives null, which is written as a null reference.
        /// </summary>
        public StringObject Add(string text, Encoding encoding)
        {
            if (text == null)
            {
                return null;
            }

            var found = this.strings.Find(s => s.Text == text && s.Encoding.Equals(encoding));
            if (found != null)
            {
                return found;
            }

            var str = new StringObject(text, encoding);
            this.strings.Add(str);
            return str;
        }

        public IEnumerator<StringObject> GetEnumerator()
        {
            return this.strings.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Where each written field starts and ends, for resolvers that run after writing.
    /// </summary>
    public class BinarizedObjectCache
    {
        public class Entry
        {
            public Entry(Address startAddr, Address endAddr)
            {
                StartAddr = startAddr;
                EndAddr = endAddr;
            }

            public Address StartAddr { get; private set; }
            public Address EndAddr { get; private set; }
        }

        private readonly Dictionary<FieldObjectAccessor, Entry> entries = new Dictionary<FieldObjectAccessor, Entry>();

        public void Add(FieldObjectAccessor fieldObject, Address startAddr, Address endAddr)
        {
            this.entries[fieldObject] = new Entry(startAddr, endAddr);
        }

        public bool Contains(FieldObjectAccessor fieldObject)
        {
            return this.entries.ContainsKey(fieldObject);
        }

        public Entry this[FieldObjectAccessor fieldObject]
        {
            get { return this.entries[fieldObject]; }
        }
    }

    /// <summary>
    /// Block header: a 4-character signature and the block size, which is patched in when the
    /// stream opens the next block (or closes with SetDataBlock(null)).
    /// </summary>
    public class NWDataBlockHeader
    {
        private readonly string signature;
        private ReferencedStream.WriteContext sizeContext;
        private uint blockSize;

        public NWDataBlockHeader(string signature)
        {
            Ensure.Argument.True(signature != null && signature.Length == 4);
            this.signature = signature;
        }

        public long BlockStartPosition { get; private set; }

        public uint BlockSize
        {
            get { return this.blockSize; }
            set
            {
                this.blockSize = value;
                if (this.sizeContext != null)
                {
                    this.sizeContext.Write(EndianBitConverter.GetBytes(value));
                }
            }
        }

        public void WriteTo(ReferencedStream stream)
        {
            Ensure.Argument.NotNull(stream);

            stream.SetDataBlock(this);
            BlockStartPosition = stream.Position;
            stream.Write(Encoding.ASCII.GetBytes(this.signature));
            this.sizeContext = stream.WriteAhead(sizeof(uint));
        }
    }

    /// <summary>
    /// Common base of the class and field code compilers.
    /// </summary>
    public interface ICodeCompiler
    {
    }

    /// <summary>
    /// Key-to-object entries a dictionarizer writes as a dictionary.
    /// </summary>
    public interface IDictionaryContainer : IDictionary<string, object>
    {
    }

    public class DictionaryContainer : Dictionary<string, object>, IDictionaryContainer
    {
    }

    /// <summary>
    /// StructualCodeGenerator whose three parts are created from the type arguments and exposed
    /// with their own types.
    /// </summary>
    public class StructualCodeGenerator<TProlog, TBody, TEpilog> : StructualCodeGenerator
        where TProlog : ICodeGenerator, new()
        where TBody : ICodeGenerator, new()
        where TEpilog : ICodeGenerator, new()
    {
        public StructualCodeGenerator()
            : base(new TProlog(), new TBody(), new TEpilog())
        {
        }

        public new TProlog PrologGenerator
        {
            get { return (TProlog)base.PrologGenerator; }
        }

        public new TBody BodyGenerator
        {
            get { return (TBody)base.BodyGenerator; }
        }

        public new TEpilog EpilogGenerator
        {
            get { return (TEpilog)base.EpilogGenerator; }
        }
    }

    /// <summary>
    /// Writes the header of a data-block class before its fields (IDataHeader given by type).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class BinaryDataBlockAttribute : Attribute
    {
        public BinaryDataBlockAttribute(Type dataHeaderType)
        {
            Ensure.Argument.NotNull(dataHeaderType);
            DataHeader = Activator.CreateInstance(dataHeaderType) as IDataHeader;
            Ensure.Argument.True(DataHeader != null);
        }

        public IDataHeader DataHeader { get; private set; }

        public int Write(object obj, ReferencedStream stream)
        {
            return DataHeader.Write(obj, stream);
        }
    }

    /// <summary>
    /// Names the class or field code compiler (by type) that writes the member instead of the
    /// default field-by-field path.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public class BinaryCodeCompilerAttribute : Attribute
    {
        public BinaryCodeCompilerAttribute(Type codeCompilerType)
        {
            Ensure.Argument.NotNull(codeCompilerType);
            CodeCompiler = Activator.CreateInstance(codeCompilerType) as ICodeCompiler;
            Ensure.Argument.True(CodeCompiler != null);
        }

        public ICodeCompiler CodeCompiler { get; private set; }
    }
}
