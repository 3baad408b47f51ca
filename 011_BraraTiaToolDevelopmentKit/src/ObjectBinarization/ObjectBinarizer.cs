using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>オブジェクトのバイナリ化を行うクラスです。</summary>
    public class ObjectBinarizer : IObjectBinarizer
    {
        private readonly IDictionary<Type, IClassCodeCompiler> _customClassWriters = new Dictionary<Type, IClassCodeCompiler>();

        private readonly IDictionary<Type, IFieldCodeCompiler> _customFieldWriters = new Dictionary<Type, IFieldCodeCompiler>();

        /// <summary>
        /// Shared across Binarize calls: entries added through Resolvers run at the end of the next
        /// Binarize and are then removed.
        /// </summary>
        private IList<IResolvable> _resolvableList = new List<IResolvable>();

        /// <summary>
        /// Read by ParseClass for classes marked with BinaryInheritAttribute; it may be replaced or
        /// set to null through TypeInfoBuilder.
        /// </summary>
        private BinaryTypeInfoBuilder _typeInfoBuilder = new BinaryTypeInfoBuilder();

        /// <summary>既定のパラメータでオブジェクトのバイナリ化を行う <see cref="ObjectBinarizer" /> クラスのインスタンスを初期化します。</summary>
        public ObjectBinarizer()
        {
            // Runs on every construction, before any binarization can start.
            BinarizeUtil.RegistExtraPrimitives();
        } // ObjectBinarizer ()

        /// <summary>class に対するユーザー拡張を持つディクショナリを取得します。</summary>
        public IDictionary<Type, IClassCodeCompiler> CustomClassWriters
        {
            get { return _customClassWriters; }
        } // CustomClassWriters

        /// <summary>field に対するユーザー拡張を持つディクショナリを取得します。</summary>
        public IDictionary<Type, IFieldCodeCompiler> CustomFieldWriters
        {
            get { return _customFieldWriters; }
        } // CustomFieldWriters

        /// <summary>オブジェクト内の参照が解決されていない地点をチェックし、
        /// その解決する方法を保存するリストを取得します。</summary>
        public IList<IResolvable> Resolvers
        {
            get { return _resolvableList; }
        } // Resolvers

        /// <summary>クラス、構造体の型情報ビルダを取得または設定します。</summary>
        public BinaryTypeInfoBuilder TypeInfoBuilder
        {
            get { return _typeInfoBuilder; }
            // Null is accepted; ParseClass then writes 0 as the type info value instead of looking
            // up an item.
            set { _typeInfoBuilder = value; }
        } // TypeInfoBuilder

        /// <summary>
        /// 新たにユーザーが定義したクラスへの変換に対するバイナリ化を登録します。<para />
        /// 登録を拡張に対して、登録し、新たにバイナリ化を定義できます。
        /// </summary>
        /// <param name="target">バイナリ化の対象となる型</param>
        /// <param name="writer">バイナリ化の対象となる型をバイナリ化する <see cref="IClassCodeCompiler" /></param>
        /// <exception cref="ArgumentNullException">target か writer が null です。</exception>
        public void RegistCustomClassWriter(Type target, IClassCodeCompiler writer)
        {
            Ensure.Argument.NotNull(target);
            Ensure.Argument.NotNull(writer);
            // A second registration for the same type fails here rather than replacing the first
            // writer.
            Ensure.Operation.True(!_customClassWriters.Keys.Contains(target));
            _customClassWriters.Add(target, writer);
        } // RegistCustomClassWriter (Type, IClassCodeCompiler)

        /// <summary>
        /// 新たにユーザーが定義したフィールドへの変換に対するバイナリ化を登録します。<para />
        /// 登録を拡張に対して、登録し、新たにバイナリ化を定義できます。
        /// </summary>
        /// <param name="target">バイナリ化の対象となる型</param>
        /// <param name="writer">バイナリ化の対象となる型をバイナリ化する <see cref="IFieldCodeCompiler" /></param>
        /// <exception cref="ArgumentNullException">target か writer が null です。</exception>
        public void RegistCustomFieldWriter(Type target, IFieldCodeCompiler writer)
        {
            Ensure.Argument.NotNull(target);
            Ensure.Argument.NotNull(writer);
            // As with class writers, a type can be registered only once.
            Ensure.Operation.True(!_customFieldWriters.Keys.Contains(target));
            _customFieldWriters.Add(target, writer);
        } // RegistCustomFieldWriter (Type, IFieldCodeCompiler)

        /// <summary>
        /// オブジェクトをバイナリ化し、バイト配列として返します。
        /// </summary>
        /// <param name="target">バイナリ化する対象のオブジェクト</param>
        /// <returns>バイナリ化されたオブジェクトのバイト配列</returns>
        /// <exception cref="ArgumentNullException">target が null です。</exception>
        public byte[] ToBytes(object target)
        {
            // Each call uses a fresh stream, so addresses, pools and sizes from earlier calls do
            // not leak into the returned array.
            ReferencedStream stream = new ReferencedStream();
            this.Binarize(target, stream);
            return stream.ToArray();
        } // ToBytes (object)

        /// <summary>
        /// オブジェクトを ReferencedStream にバイナリ化します。
        /// </summary>
        /// <param name="target">バイナリ化するオブジェクトのデータ</param>
        /// <param name="stream">バイナリ化されたオブジェクトを含む <see cref="ReferencedStream" /></param>
        /// <exception cref="ArgumentNullException">
        /// target または stream が null です。
        /// </exception>
        public void Binarize(object target, ReferencedStream stream)
        {
            Ensure.Argument.NotNull(target);
            Ensure.Argument.NotNull(stream);

            // Gives the stream a back reference to this binarizer before any object is written.
            stream.Owner = this;

            ObjectBinarizeVisitor visitor = new ObjectBinarizeVisitor(this, stream);
            ObjectVisitAccepter acceptor = new ObjectVisitAccepter();
            // Every object reached goes through VisitObject, whose out list tells the acceptor
            // which objects to visit next.
            acceptor.AcceptObjectUnique(target, visitor);

            // Dump string, image
            stream.DumpStringPool();
            // Pools are written only after the whole graph is visited, so pooled strings and
            // images follow all object data.
            stream.DumpImagePool();
            stream.SetDataBlock(null);

            // 解決されていないオブジェクトがあれば、今解決!
            stream.ResolveReference();

            // Custom resolvers run after the stream's own reference resolution, once every object
            // and pool has a place in the stream.
            foreach (var resolvable in this.Resolvers)
                resolvable.Resolve(stream);

            // Cleared so a later Binarize does not run them again; if an earlier step throws, the
            // list is left as it was.
            this.Resolvers.Clear();
        } // Binarize (object, ReferencedStream)

        /// <summary>
        /// オブジェクトを走査するインターフェイスを実装するクラス
        /// </summary>
        private class ObjectBinarizeVisitor : IObjectVisitor
        {
            private ReferencedStream _stream;
            private ObjectBinarizer _owner;

            /// <summary>新しいインスタンスを初期化します。</summary>
            public ObjectBinarizeVisitor(ObjectBinarizer owner, ReferencedStream stream)
            {
                Ensure.Argument.NotNull(stream);
                _stream = stream;
                _owner = owner;
            }

            #region IObjectVisitor メンバ

            /// <summary>
            /// Writes one class object and returns true only when the default field-by-field path
            /// was used. It returns false when the object was already written or when a custom
            /// class writer handled it.
            /// </summary>
            public bool VisitObject(ClassObjectAccessor classObject, out IList<object> objectsToBeVisited)
            {
                // 参照アドレス設定
                if (_stream.GetTargetAddress(classObject.Value) != null)
                {
                    // An object already given an address is only referenced: nothing is written
                    // again and no children are queued.
                    objectsToBeVisited = new List<object>();
                    return false; // 参照
                }

                // Aligns to the type's alignment, then records the current position as the
                // object's address so later references can find it.
                _stream.MoveToAlign(classObject.TypeInfo.Align);
                _stream.PutTarget(classObject.Value);

                // BinaryDataBlockAttributeを持つ場合はバイナリ化する
                var binaryData = classObject.TypeInfo.GetAttribute<BinaryDataBlockAttribute>();
                if (binaryData != null)
                {
                    // Raw block data from the attribute is written before the class writer or the
                    // fields.
                    binaryData.Write(classObject.Value, _stream);
                }

                var referenceQueue = new ReferenceQueue();

                var writer = this.GetClassWriter(classObject.TypeInfo);
                var isFirst = true;

                if (writer != null)
                {
                    writer.Write(classObject, _stream, referenceQueue);
                    // A custom class writer replaces the whole field loop, including the type info
                    // word from ParseClass.
                    isFirst = false;
                }
                else
                {
                    // 子フィールド、子クラスを登録
                    this.ParseClass(classObject);
                    foreach (var fieldObject in BinarizeUtil.EnumerateFieldObjectsAll(classObject))
                    {
                        if (fieldObject.TypeInfo.HasAttribute<BinaryIgnoreMemberAttribute>())
                        {
                            // Ignored fields are neither queued for references nor written.
                            continue;
                        }
                        // Queues the field's out-of-line data and referenced objects before its
                        // inline part is written.
                        this.FirstClassFieldParser(fieldObject, referenceQueue);

                        // フィールドのライタを取得
                        var coder = this.GetFieldWriter(fieldObject.TypeInfo);
                        // Start offset taken before writing; together with the end position it
                        // maps the field's inline bytes in ObjectCache.
                        var objectOffset = (Address)(int)_stream.Position;

                        if (coder != null)
                        {
                            coder.Write(classObject, fieldObject, _owner, _stream);
                        }
                        else
                        {
                            this.WriteClass(fieldObject);
                        }

                        // コードと対応づける (Field は参照じゃないので参照取得可能)
                        _stream.ObjectCache.Add(fieldObject, objectOffset, (Address)(int)_stream.Position);
                    }
                }

                // テーブルを登録
                foreach (var value in referenceQueue.TableList)
                {
                    // Out-of-line data comes after all inline fields, in this order: tables,
                    // dictionaries, strings, then the object's size.
                    this.MakeReferenceTable(value);
                }

                // 参照辞書登録
                foreach (var dictionarizer in referenceQueue.DictionarizerList)
                {
                    // Builds a fresh key container for this field's elements; a duplicate key
                    // throws before anything is written.
                    var chartizer = this.GetDictionarizer(dictionarizer);
                    // Dictionaries start at a 4-byte boundary, and the field accessor itself is
                    // recorded as their target address.
                    _stream.MoveToAlign(4);
                    _stream.PutTarget((object)dictionarizer);
                    chartizer.WriteBinary(chartizer.DictionaryContainer, _stream);
                }

                // 文字列を登録 (オフセット挿入処理は WriteString で行われます)
                foreach (var value in referenceQueue.StringList)
                {
                    // Each queued string is written after the dictionaries.
                    _stream.WriteString(value);
                }

                // サイズを登録
                _stream.SetSize(classObject.Value);

                // Class-typed field values queued by FirstClassFieldParser are handed back so the
                // acceptor visits them next.
                objectsToBeVisited = referenceQueue.ObjectList;
                return isFirst;
            }

            /// <summary>
            /// Walks one field to queue what must be written outside the object. Weak references
            /// queue nothing. Non-empty dictionarizable fields and variable arrays are queued as
            /// dictionaries or tables. Class values are queued for visiting, and struct values are
            /// searched recursively.
            /// </summary>
            private void FirstClassFieldParser(FieldObjectAccessor fieldObject, ReferenceQueue queue)
            {
                Ensure.Argument.NotNull(fieldObject);
                Ensure.Argument.NotNull(queue);

                // 参照の設定
                if (fieldObject.TypeInfo.HasAttribute<BinaryWeakReferenceAttribute>())
                    return; // 参照

                // 要素があれば参照辞書、テーブルとして登録
                if (fieldObject.TypeInfo.IsDictionarizable)
                {
                    // Empty collections get no dictionary or table entry at all.
                    if (0 < fieldObject.EnumerateValues().Count())
                        queue.PushDictionarizer(fieldObject);
                }
                else if (fieldObject.TypeInfo.IsVariableArray)
                {
                    if (0 < fieldObject.EnumerateValues().Count())
                        queue.PushTable(fieldObject);
                }

                // 参照リストへ
                if (BinarizeUtil.IsPrimitive(fieldObject.TypeInfo))
                    return;

                #region 参照に対するリスト格納
                // 参照を格納
                foreach (var child in fieldObject.EnumerateValues())
                {
                    // Null elements and string-typed fields are never pushed as objects.
                    if (child == null || fieldObject.TypeInfo.IsString)
                    {
                        continue;
                    }

                    if (fieldObject.TypeInfo.IsClass)
                    {
                        queue.PushObject(child);
                    }
                    else if (fieldObject.TypeInfo.IsStruct)
                    {
                        // Structs are stored inline, so their own fields are searched for
                        // references with the same rules.
                        var childObject = new ClassObjectAccessor(child);
                        foreach (var fieldChild in childObject.EnumerateFieldObjects())
                        {
                            this.FirstClassFieldParser(fieldChild, queue);
                        }
                    }
                }
                #endregion 参照に対するリスト格納
            }

            /// <summary>
            /// Writes a field's inline part. A single value is aligned if it is primitive or a
            /// struct. A fixed array is written in full. Dictionarizable fields and variable arrays
            /// leave only a reference-list entry, whose data is written later by MakeReferenceTable
            /// or the dictionary step.
            /// </summary>
            private void WriteClass(FieldObjectAccessor fieldObject)
            {
                Ensure.Argument.NotNull(fieldObject);

                IElementWriter writer = ElementWriterFactory.GetFieldWriter(fieldObject.TypeInfo);

                if (!fieldObject.TypeInfo.IsEnumerable)
                {
                    // プリミティブ型と構造体はアラインしてから書き込みます
                    if (BinarizeUtil.IsPrimitive(fieldObject.TypeInfo) || fieldObject.TypeInfo.IsStruct)
                    {
                        _stream.MoveToAlign(fieldObject.TypeInfo.Align);
                    }

                    writer.WriteObject(fieldObject.BinarizedValue, _stream);
                    return;
                }

                if (fieldObject.TypeInfo.IsFixedArray)
                {
                    // Example: length 4 with 2 values writes the 2 values and then 2 null entries.
                    // Length 4 with 6 values stops after 4. Length 0 writes every value and adds
                    // no padding.
                    var length = fieldObject.TypeInfo.FixedArrayLength;
                    var i = 0;

                    foreach (var val in fieldObject.EnumerateBinarizedValues())
                    {
                        if (BinarizeUtil.IsPrimitive(fieldObject.TypeInfo) || fieldObject.TypeInfo.IsStruct)
                        {
                            _stream.MoveToAlign(fieldObject.TypeInfo.Align);
                        }

                        writer.WriteObject(val, _stream);
                        i++;

                        // With a length of 0 or less this never breaks, so all values are written.
                        if (0 < length && length <= i)
                        {
                            break;
                        }
                    }

                    // 要素数が足りない分は null で埋めます
                    while (i < length)
                    {
                        if (BinarizeUtil.IsPrimitive(fieldObject.TypeInfo) || fieldObject.TypeInfo.IsStruct)
                        {
                            _stream.MoveToAlign(fieldObject.TypeInfo.Align);
                        }

                        // Padding goes through the same writer with a null value, so each padding
                        // entry has the writer's output for null.
                        writer.WriteObject(null, _stream);
                        i++;
                    }

                    return;
                }
                else if (fieldObject.TypeInfo.IsDictionarizable)
                {
                    // ここでリストの結束点
                    _stream.WriteRefRelList(fieldObject, fieldObject.EnumerateValues().Count());
                    return;
                }
                else if (fieldObject.TypeInfo.IsVariableArray)
                {
                    // ここでリストの結束点
                    _stream.WriteRefRelList(fieldObject, fieldObject.EnumerateValues().Count());
                    return;
                }

                // Any other enumerable kind reaching this point fails the operation check.
                Ensure.Operation.True(false);
            }

            #endregion

            private void MakeReferenceTable(FieldObjectAccessor fieldObject)
            {
                // Only variable arrays get a table here; fixed arrays were written inline and
                // dictionarizable fields are handled by GetDictionarizer.
                if (!fieldObject.TypeInfo.IsEnumerable ||
                    fieldObject.TypeInfo.IsDictionarizable ||
                    fieldObject.TypeInfo.IsFixedArray)
                {
                    return;
                }

                if (fieldObject.TypeInfo.IsImageDataChunk)
                {
                    // Image data chunks go into the image pool, which is dumped after the whole
                    // graph has been visited.
                    _stream.AddToImagePool(fieldObject);
                    return;
                }

                _stream.MoveToAlign(fieldObject.TypeInfo.Align);
                // The table's address is recorded under the field accessor, matching the reference
                // list written by WriteRefRelList.
                _stream.PutTarget((object)fieldObject);

                var conv = ElementWriterFactory.GetFieldWriter(fieldObject.TypeInfo);

                foreach (var val in fieldObject.EnumerateBinarizedValues())
                {
                    conv.WriteObject(val, _stream);
                }
            }

            /// <summary>
            /// Takes the dictionarizer from the field's BinaryDictionarizableAttribute and fills a
            /// new container with each element keyed by its dictionary key string.
            /// </summary>
            private IDictionarizer GetDictionarizer(FieldObjectAccessor fieldObject)
            {
                Ensure.Argument.NotNull(fieldObject);
                Ensure.Argument.True(fieldObject.TypeInfo.IsEnumerable);

                var att = fieldObject.TypeInfo.GetAttribute(typeof(BinaryDictionarizableAttribute));
                Ensure.Argument.True(att != null);

                var dict = ((BinaryDictionarizableAttribute)att).Dictionarizer;
                Ensure.Argument.True(dict != null);
                var container = new DictionaryContainer();
                dict.DictionaryContainer = container;

                foreach (var klass in fieldObject.EnumerateValues())
                {
                    var accessor = new ClassObjectAccessor(klass);
                    var convId = accessor.GetDictionaryKeyString();

                    // Elements with a null or empty key are left out of the container but not
                    // rejected.
                    if (convId != null && convId != string.Empty)
                    {
                        if (container.ContainsKey(convId))
                            throw new BinaryInvalidDataException("More than 2 \"" + convId + "\" was found.");

                        container.Add(convId, klass);
                    }
                }
                return dict;
            }

            /// <summary>
            /// For a class with BinaryInheritAttribute, writes one UInt32 type info value taken
            /// from the builder's item for the object type. The value is 0 when there is no builder
            /// or no item for that type.
            /// </summary>
            private void ParseClass(ClassObjectAccessor classObject)
            {
                #region BinaryTypeInfo の書き込み
                // BinaryInheritAttribute で型情報を自動で追加
                var giveTypeInfo = ((IAttributeTargetAccessor)classObject.TypeInfo).GetAttribute<BinaryInheritAttribute>();

                if (giveTypeInfo != null)
                {
                    UInt32 typeInfo = 0;

                    if (_owner.TypeInfoBuilder != null)
                    {
                        BinaryTypeInfoBuilder.TypeInfoItem item = _owner.TypeInfoBuilder.GetItem(classObject.TypeInfo.ObjectType);
                        if (item != null)
                            typeInfo = item.TypeInfoValue;
                    }

                    _stream.Write(EndianBitConverter.GetBytes(typeInfo));
                }
                #endregion
            }

            private IClassCodeCompiler GetClassWriter(IClassAccessor typeInfo)
            {
                IClassCodeCompiler writer = null;
                // ユーザッヂ拡張が優先
                BinaryCodeCompilerAttribute binCodeCustom = ((IAttributeTargetAccessor)typeInfo).GetAttribute<BinaryCodeCompilerAttribute>();

                if (binCodeCustom != null)
                {
                    writer = binCodeCustom.CodeCompiler as IClassCodeCompiler;
                    Ensure.Operation.True(writer != null);
                    return writer;
                }
                else if (_owner.CustomClassWriters.TryGetValue(typeInfo.ElementType, out writer))
                {
                    return writer;
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// The attribute takes precedence, then CustomFieldWriters is consulted. A null return
            /// sends the field through the default writer.
            /// </summary>
            private IFieldCodeCompiler GetFieldWriter(IFieldAccessor typeInfo)
            {
                IFieldCodeCompiler writer = null;
                // ユーザッヂ拡張が優先
                var binCodeCustom = ((IAttributeTargetAccessor)typeInfo).GetAttribute<BinaryCodeCompilerAttribute>();
                if (binCodeCustom != null)
                {
                    writer = binCodeCustom.CodeCompiler as IFieldCodeCompiler;
                    Ensure.Operation.True(writer != null);
                    return writer;
                }
                else if (_owner.CustomFieldWriters.TryGetValue(typeInfo.ElementType, out writer))
                {
                    return writer;
                }

                return null;
            }
        }
    }
}
