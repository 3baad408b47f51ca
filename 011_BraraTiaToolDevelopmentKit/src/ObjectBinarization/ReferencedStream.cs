/*
 * Builds a binary image in an in-memory buffer and records where references and sizes must be
 * filled in later. Callers write 4-byte zero placeholders with WriteRef, WriteRefRel or WriteSize,
 * and each call remembers the placeholder's offset. PutTarget marks where objects actually land,
 * and SetSize records measured sizes. ResolveReference then seeks back to every recorded
 * placeholder and overwrites it with an absolute, relative or base-relative offset, or with a
 * size, looked up by object identity. Strings and images are collected in pools while writing and
 * emitted by DumpStringPool and DumpImagePool, which also register them as targets, so those dumps
 * must run before ResolveReference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.ToolDevelopmentKit.ObjectBinarization
{
    /// <summary>
    /// 参照を管理するストリームを実装したクラスです。
    /// </summary>
    public class ReferencedStream : Stream
    {
        /// <summary>
        /// Every write, read and seek is delegated to this buffer. The resolve methods and
        /// WriteContext also move its position directly when they patch earlier bytes.
        /// </summary>
        private MemoryStream                      _Stream;            // ストリーム
        /// <summary>
        /// Null when the parameterless constructor is used. It is only stored and exposed through
        /// Owner; nothing in this class calls it.
        /// </summary>
        private IObjectBinarizer                  _Owner;             // バイナリデータの格納オブジェクト

        /// <summary>
        /// WriteRef, WriteRefRel, WriteSize and SetDataBlock pad to this size, so reference slots
        /// and block starts fall on multiples of 4.
        /// </summary>
        private const           int               _AlignSize = 4;     // 参照アドレスのアライメントサイズ

        #region 参照アドレス解決用の情報

        #region AddressType 列挙型

        /// <summary>
        /// アドレス格納方式です。
        /// </summary>
        private enum AddressType : int
        {
            /// <summary>
            /// Default and Absolute take the same branch in _GetResolveAddress and both store the
            /// target's offset from the start of the stream.
            /// </summary>
            Default = 0,        // 既定 (絶対アドレス)
            Absolute = 1,       // 絶対アドレス
            Relative = 2,       // 書き込み位置からの相対アドレス
            /// <summary>
            /// Only the RefSrc constructor that takes a parent object selects this type, and
            /// resolving it requires that parent to be registered as a target as well.
            /// </summary>
            StructRelative = 3, // 基準オブジェクトからの相対アドレス
        }

        #endregion

        #region RefObj クラス

        /// <summary>
        /// オブジェクトとストリーム上のオブジェクトのオフセットの情報を格納するためのクラスです。
        /// 継承クラスでは、機能を拡張します。
        /// </summary>
        private class RefObj
        {
            /// <summary>
            /// The identity used as the lookup key during resolution: the referenced object for
            /// RefSrc, and the object whose size is wanted for RefSize.
            /// </summary>
            private readonly object _Object;    // オブジェクト
            /// <summary>
            /// Its meaning depends on where the entry lives. In the target and size dictionaries it
            /// is the object's own offset or its size; in RefSrc, RefSize and RefNameString it is
            /// the offset of the 4-byte placeholder to overwrite.
            /// </summary>
            private readonly Address _Address;  // オブジェクトのオフセット


            /// <summary>
            /// <see cref="RefObj"/> クラスの  新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="obj"></param>
            /// <param name="address"></param>
            internal RefObj(object obj, Address address)
            {
                Ensure.Argument.NotNull(obj);

                _Object = obj;
                _Address = address;
            }

            /// <summary>
            /// オブジェクトを取得します。
            /// </summary>
            internal object Object
            {
                get { return _Object; }
            }

            /// <summary>
            /// オブジェクトのバイナリデータ上のオフセットを取得します
            /// </summary>
            internal Address Address
            {
                get { return _Address; }
            }
        }

        #endregion

        #region RefSrc クラス

        /// <summary>
        /// 参照値格納するためのクラスです。
        /// </summary>
        private class RefSrc : RefObj
        {
            /// <summary>
            /// Set at construction to Default by the two-argument constructor, to StructRelative
            /// when a parent object is given, or to an explicitly passed value; the setter allows
            /// changing it later.
            /// </summary>
            private AddressType _AddressType;   // アドレス格納方式
            /// <summary>
            /// Only the parent-object constructor sets this; for StructRelative its registered
            /// offset is subtracted from the target's offset.
            /// </summary>
            private object _BaseObj;            // アドレス解決時の基準オブジェクト


            /// <summary>
            /// <see cref="RefSrc"/> クラスの新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="targetObj"></param>
            /// <param name="sourceOffset"></param>
            internal RefSrc(object targetObj, Address sourceOffset)
                : base(targetObj, sourceOffset)
            {
                Ensure.Argument.NotNull(targetObj);

                _AddressType = AddressType.Default;
                _BaseObj = null;
            }

            /// <summary>
            /// <see cref="RefSrc"/> クラスの新しいインスタンスを初期化します。
            /// 住所解決時の基準オブジェクトは指定したオブジェクトになります。
            /// 住所格納方式の <see cref="ReferencedStream.AddressType"/> は <see cref="ReferencedStream.AddressType.StructRelative"/> をセットします。
            /// </summary>
            /// <param name="targetObj"></param>
            /// <param name="sourceOffset"></param>
            /// <param name="parentObj"></param>
            internal RefSrc(object targetObj, Address sourceOffset, object parentObj)
                : base(targetObj, sourceOffset)
            {
                Ensure.Argument.NotNull(targetObj);
                Ensure.Argument.NotNull(parentObj);

                _AddressType = AddressType.StructRelative;
                _BaseObj = parentObj;
            }

            /// <summary>
            /// <see cref="RefSrc"/> クラスの新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="targetObj"></param>
            /// <param name="sourceOffset"></param>
            internal RefSrc(object targetObj, Address sourceOffset, AddressType addressType)
                : base(targetObj, sourceOffset)
            {
                Ensure.Argument.NotNull(targetObj);

                _AddressType = addressType;
                _BaseObj = null;
            }

            /// <summary>
            /// 住所解決時の基準オブジェクトを取得します。
            /// </summary>
            internal object BaseObject
            {
                get { return _BaseObj; }
            }

            /// <summary>
            /// アドレス格納方式を取得・設定します。
            /// </summary>
            internal AddressType AddressType
            {
                get { return _AddressType; }
                set { _AddressType = value; }
            }

            /// <summary>
            /// 参照先のオフセットを解決し、解決したオフセットをストリームに書き込みます。
            /// </summary>
            /// <param name="targetList"></param>
            /// <param name="stream"></param>
            public void Resolve(IDictionary<object, RefObj> targetList, MemoryStream stream)
            {
                // 引数チェック
                Ensure.Argument.NotNull(stream);
                Ensure.Argument.NotNull(targetList);

                RefObj referenceTargetFieldObj = null;
                RefObj referenceBaseObj = null;

                // The referenced object must have been registered with PutTarget, otherwise the
                // Ensure.Operation check below rejects it; every referenced object therefore has
                // to be placed before ResolveReference runs.
                if (Object != null)
                {
                    // 参照先オブジェクトのオフセットを取得する
                    Ensure.Operation.True(targetList.TryGetValue(Object, out referenceTargetFieldObj));
                }
                else
                {
                    // 参照先オブジェクトが参照なしの場合
                    // nullの場合、0x0を書き込む
                    stream.Seek((int)this.Address, SeekOrigin.Begin);
                    // A null target turns the slot into 0, the same value the write methods store
                    // directly for null references.
                    byte[] nullData = EndianBitConverter.GetBytes((int)0);
                    stream.Write(nullData, 0, nullData.Length);
                    return;
                }

                if (AddressType == AddressType.StructRelative)
                {
                    // 住所格納方式が StructRelative のとき、基準オブジェクトのオフセットを取得する
                    Ensure.Operation.ObjectNotNull(BaseObject);
                    // The base object must be registered with PutTarget too, or resolution stops
                    // here even when the target itself is known.
                    Ensure.Operation.True(targetList.TryGetValue(BaseObject, out referenceBaseObj));
                }

                // アドレスを解決する
                Address resolveAddress = _GetResolveAddress(referenceTargetFieldObj, referenceBaseObj);
                // The resolved address is narrowed to a 32-bit int, matching the 4-byte
                // placeholder the write methods reserved.
                byte[] addressData = EndianBitConverter.GetBytes((int)resolveAddress);

                // 参照バイナリを上書きする
                stream.Seek((int)this.Address, SeekOrigin.Begin);
                // After this write the stream position sits just past the patched slot;
                // ResolveReference does not restore the earlier position.
                stream.Write(addressData, 0, addressData.Length);
            }

            /// <summary>
            /// アドレス格納方式から参照パスを解決します。
            /// </summary>
            /// <param name="referenceTargetAddress">参照先オブジェクトのアドレス</param>
            /// <param name="referenceBaseAddress">住所解決時の基準オブジェクトのアドレス</param>
            /// <returns></returns>
            private Address _GetResolveAddress(RefObj referenceTargetAddress, RefObj referenceBaseAddress)
            {
                // Example with the slot at 0x10, the target at 0x40 and the base object at 0x20:
                // Absolute gives 0x40, Relative gives 0x40 - 0x10 = 0x30, and StructRelative gives
                // 0x40 - 0x20 = 0x20.
                switch (this.AddressType)
                {
                    case AddressType.Default:
                    case AddressType.Absolute:
                        return referenceTargetAddress.Address;

                    case AddressType.Relative:
                        // Measured from the start of the 4-byte slot itself, so a reader adds the
                        // stored value to the slot's own offset to reach the target. The result is
                        // negative when the target lies earlier in the stream.
                        return referenceTargetAddress.Address - this.Address;

                    case AddressType.StructRelative:
                        Ensure.Argument.NotNull(referenceBaseAddress);
                        // Measured from the parent object's registered offset rather than from the
                        // slot.
                        return referenceTargetAddress.Address - referenceBaseAddress.Address;
                }

                // Reached only for an enum value outside the listed cases, which is then treated
                // as absolute.
                return referenceTargetAddress.Address;
            }
        }

        #endregion
        #region RefSize クラス

        /// <summary>
        /// サイズ参照値格納するためのクラスです。
        /// </summary>
        private class RefSize : RefObj
        {
            /// <summary>
            /// <see cref="RefSize"/> クラスの新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="targetObj"></param>
            /// <param name="size"></param>
            internal RefSize(object targetObj, Address size)
                : base(targetObj, size)
            {
            }

            /// <summary>
            /// 参照先オブジェクトのオフセットを解決し、解決したオフセットをストリームに書き込みます。
            /// </summary>
            /// <param name="sizeList"></param>
            /// <param name="stream"></param>
            internal void Resolve(IDictionary<object, RefObj> sizeList, MemoryStream stream)
            {
                // 引数チェック
                Ensure.Argument.NotNull(sizeList);
                Ensure.Argument.NotNull(stream);

                RefObj referenceObj = null;
                // サイズ参照先オブジェクトのアドレスを取得する
                Ensure.Operation.True(sizeList.TryGetValue(Object, out referenceObj));
                // The stored value is taken as it is from the size dictionary, with no
                // subtraction, because SetSize has already turned it into a byte count.
                Address address = referenceObj.Address;

                // Written as a 32-bit int into the 4-byte slot that WriteSize reserved.
                byte[] resolveAddress = EndianBitConverter.GetBytes((int)address);

                stream.Seek((int)this.Address, SeekOrigin.Begin);
                stream.Write(resolveAddress, 0, resolveAddress.Length);
            }
        }

        #endregion
        #region RefNameString クラス

        /// <summary>
        /// 文字列参照値格納するためのクラスです。
        /// </summary>
        private class RefNameString : RefObj
        {
            /// <summary>
            /// <see cref="RefNameString"/> クラスの新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="targetObj"></param>
            /// <param name="address"></param>
            internal RefNameString(StringObject targetObj, Address address)
                : base(targetObj, address)
            {
            }

            /// <summary>
            /// Performs the same lookup-and-overwrite as RefSize.Resolve, keyed by the
            /// StringObject, and writes the looked-up address as stored without subtracting the
            /// slot offset.
            /// </summary>
            internal void Resolve(IDictionary<object, RefObj> sizeList, MemoryStream stream)
            {
                // 引数チェック
                Ensure.Argument.NotNull(sizeList);
                Ensure.Argument.NotNull(stream);

                RefObj referenceObj = null;
                // 参照先オブジェクトのアドレスを取得する
                Ensure.Operation.True(sizeList.TryGetValue(Object, out referenceObj));
                Address address = referenceObj.Address;

                byte[] resolveAddress = EndianBitConverter.GetBytes((int)address);

                stream.Seek((int)this.Address, SeekOrigin.Begin);
                stream.Write(resolveAddress, 0, resolveAddress.Length);
            }
        }

        #endregion

        /// <summary>
        /// Filled by both WriteRef overloads and by WriteRefRel; each entry is one placeholder that
        /// ResolveReference patches.
        /// </summary>
        private IList<RefSrc>                     _CheckedRefList = new List<RefSrc>();   // 参照管理リスト

        /// <summary>
        /// Keyed by reference identity rather than Equals, so two distinct objects that compare
        /// equal become separate targets with separate offsets.
        /// </summary>
        private IDictionary<object, RefObj>        _TargetList = new Dictionary<object, RefObj>(new ReferenceEqualityComparer<object>());// 参照先格納リスト
        /// <summary>
        /// Filled by WriteSize; these slots are patched from _SizeList in ResolveReference after
        /// all reference slots.
        /// </summary>
        private IList<RefSize>                    _CheckedSizeRefList = new List<RefSize>();   // サイズ参照管理リスト

        /// <summary>
        /// Filled by the two SetSize overloads. Because they use Dictionary.Add, a second size for
        /// the same object throws.
        /// </summary>
        private IDictionary<object, RefObj>        _SizeList = new Dictionary<object, RefObj>(new ReferenceEqualityComparer<object>());// サイズの値格納リスト

        private IList<RefNameString>                _CheckedNameStringRefList = new List<RefNameString>();

        #endregion

        /// <summary>
        /// Holds the header whose BlockSize SetDataBlock fills in when the next block begins or
        /// when null is passed.
        /// </summary>
        private NWDataBlockHeader                 _CurrentDataBlock;  // 現在書き込み中のブロック
        /// <summary>
        /// Receives strings from WriteNameString; DumpStringPool writes them out by iterating it.
        /// </summary>
        private readonly StringPool               _StringPool = new StringPool();
        /// <summary>
        /// Receives image data through AddToImagePool; DumpImagePool writes its formats out.
        /// </summary>
        private readonly ImagePool                _ImagePool = new ImagePool();
        private BinarizedObjectCache              _ObjectCache = new BinarizedObjectCache();

        /// <summary>
        /// <see cref="ReferencedStream"/> クラスの 新しいインスタンスを初期化します。
        /// </summary>
        public ReferencedStream()
        {
            _Stream = new MemoryStream();
            // Without an owner the stream still works; Owner can be assigned later through the
            // property.
            _Owner = null;
        }

        /// <summary>
        /// <see cref="ReferencedStream"/> クラスの 新しいインスタンスを初期化します。
        /// </summary>
        public ReferencedStream(IObjectBinarizer owner)
        {
            _Stream = new MemoryStream();
            _Owner = owner;
        }

        #region プロパティ

        /// <summary>
        /// ストリームの長さを取得します。
        /// </summary>
        public override long Length
        {
            get { return _Stream.Length; }
        }

        /// <summary>
        /// コードが読み込みをサポートしているかどうかを示す Boolean 値を取得します。
        /// </summary>
        public override bool CanRead
        {
            get { return _Stream.CanRead; }
        }

        /// <summary>
        /// 現在のストリームがシーク (検索) 操作をサポートしているかどうかを示す値を取得します。
        /// </summary>
        public override bool CanSeek
        {
            get { return _Stream.CanSeek; }
        }

        /// <summary>
        /// 現在のストリームが書き込みをサポートしているかどうかを示す値を取得します。
        /// </summary>
        public override bool CanWrite
        {
            get { return _Stream.CanWrite; }
        }

        /// <summary>
        /// 現在のストリーム内の位置を取得または設定します。
        /// </summary>
        public override long Position
        {
            get { return _Stream.Position; }
            set { _Stream.Position = value; }
        }

        /// <summary>
        /// バイナリ化済みオブジェクト管理クラスを取得します。
        /// </summary>
        public BinarizedObjectCache ObjectCache
        {
            get { return _ObjectCache; }
        }

        /// <summary>
        /// <see cref="ReferencedStream"/> クラスのインスタンスを所持するオブジェクトを取得・設定します。
        /// </summary>
        public IObjectBinarizer Owner
        {
            get { return _Owner; }
            set { _Owner = value; }
        }

        /// <summary>
        /// イメージプールを取得します。
        /// </summary>
        public ImagePool ImagePool
        {
            get { return _ImagePool; }
        }

        #endregion
        #region Stream のオーバーライド

        /// <summary>
        /// 現在のストリームの Position プロパティをクリアデータのすべてのバッファにクリアデータを書き込みます。
        /// </summary>
        public override void Flush()
        {
            _Stream.Flush();
        }

        /// <summary>
        /// 現在のストリームでの位置を設定します。
        /// </summary>
        /// <param name="offset">相対オフセット</param>
        /// <param name="origin">オフセット原点を指定する <see cref="SeekOrigin"/></param>
        public override long Seek(long offset, SeekOrigin origin)
        {
            return _Stream.Seek(offset, origin);
        }

        /// <summary>
        /// 現在のストリームの長さを設定します。
        /// </summary>
        /// <param name="value">設定するストリーム長</param>
        public override void SetLength(long value)
        {
            // The length only grows through writes; explicit truncation or extension is refused.
            throw new NotSupportedException();
        }

        /// <summary>
        /// バイトのブロックを現在のストリームから読み取り、ストリーム内でそのバイト数だけ位置を進めます。
        /// </summary>
        /// <param name="buffer">読み取り先のバイト配列</param>
        /// <param name="offset">データの読み込みを開始するバッファー内の 0 から始まるバイト オフセット</param>
        /// <param name="count">読み取り対象最大バイト数</param>
        /// <returns>読み取られたバイト数。これはストリームの末尾に到達すると 0 になります。</returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            Ensure.Argument.NotNull(buffer);

            // Reads share the write position, so a read right after a write starts where the write
            // ended, not at the buffer start.
            return _Stream.Read(buffer, offset, count);
        }

        /// <summary>
        /// バイトのブロックを現在のストリームへ書き込み、ストリーム内でそのバイト数だけ位置を進めます。
        /// </summary>
        /// <param name="buffer">書き込み対象のバイト配列</param>
        /// <param name="offset">データの書き込みを開始する buffer のバイトオフセット</param>
        /// <param name="count">書き込むバイト数</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            Ensure.Argument.NotNull(buffer);

            _Stream.Write(buffer, offset, count);
        }

        #endregion

        #region Public Method

        /// <summary>
        /// 指定した配列をストリームに書き込みます。
        /// </summary>
        /// <param name="data">書き込みデータ</param>
        public void Write(byte[] data)
        {
            // 引数チェック
            Ensure.Argument.NotNull(data);

            // Writes at the current position with no alignment padding, as does Write(byte[],
            // int).
            _Stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// 指定した配列をストリームに指定した長さだけ書き込みます。
        /// </summary>
        /// <param name="data">書き込みデータ</param>
        /// <param name="count">書き込み長</param>
        public void Write(byte[] data, int count)
        {
            // 引数チェック
            Ensure.Argument.NotNull(data);
            // count may not exceed the array length; only the first count bytes are written.
            Ensure.Argument.True(data.Length >= count);

            _Stream.Write(data, 0, count);
        }

        /// <summary>
        /// 符号付き8bit整数をストリームに書き込みます。
        /// </summary>
        /// <param name="data">書き込むデータ</param>
        public void WriteSbyte(sbyte data)
        {
            // A single byte gets no alignment padding before it.
            Write(EndianBitConverter.GetBytes(data));
        }

        /// <summary>
        /// 符号なし16bit整数をストリームに書き込みます。
        /// </summary>
        /// <param name="data">書き込むデータ</param>
        public void WriteUShort(ushort data)
        {
            // Pads to a 2-byte boundary first; for example, from position 5 one zero byte brings
            // it to 6.
            MoveToAlign(sizeof(ushort));
            Write(EndianBitConverter.GetBytes(data));
        }

        /// <summary>
        /// 16bit整数をストリームに書き込みます。
        /// </summary>
        /// <param name="data">書き込むデータ</param>
        public void WriteShort(short data)
        {
            MoveToAlign(sizeof(short));
            Write(EndianBitConverter.GetBytes(data));
        }

        /// <summary>
        /// 符号なし32bit整数をストリームに書き込みます。
        /// </summary>
        /// <param name="data">書き込むデータ</param>
        public void WriteUInt(uint data)
        {
            // Pads to a 4-byte boundary first; from position 6, two zero bytes bring it to 8.
            MoveToAlign(sizeof(uint));
            Write(EndianBitConverter.GetBytes(data));
        }

        /// <summary>
        /// 32bit整数をストリームに書き込みます。
        /// </summary>
        /// <param name="data">書き込むデータ</param>
        public void WriteInt(int data)
        {
            MoveToAlign(sizeof(int));
            Write(EndianBitConverter.GetBytes(data));
        }

        /// <summary>
        /// 浮動小数点数をストリームに書き込みます。
        /// </summary>
        /// <param name="data">書き込むデータ</param>
        public void WriteFloat(float data)
        {
            MoveToAlign(sizeof(float));
            Write(EndianBitConverter.GetBytes(data));
        }

        /// <summary>
        /// 参照先を指定して、参照値を書き込みます。
        /// </summary>
        /// <param name="tgtObj"></param>
        public void WriteRef(object tgtObj)
        {
            if (tgtObj == null)
            {
                // A null reference writes 0 without alignment, unlike the non-null path below.
                _Stream.Write(EndianBitConverter.GetBytes((int)0), 0, (int)sizeof(int));
                return;
            }

            // アライメント合わせ
            MoveToAlign(_AlignSize);

            // The offset is taken after padding, so the recorded Address is the aligned start of
            // the 4 bytes written next.
            Address address = (int)_Stream.Position;
            _CheckedRefList.Add(new RefSrc(tgtObj, address));

            // Zero placeholder; ResolveReference later seeks to the recorded address and
            // overwrites it with the target's absolute offset.
            _Stream.Write(EndianBitConverter.GetBytes((int)0), 0, (int)sizeof(int));
        }

        /// <summary>
        /// 参照先、基準オブジェクトを指定して、参照値を書き込みます。
        /// </summary>
        /// <param name="tgtObj"></param>
        public void WriteRef(object tgtObj, object baseObj)
        {
            // baseObj must be non-null even when tgtObj is null and nothing gets registered.
            Ensure.Argument.NotNull(baseObj);
            if (tgtObj == null)
            {
                _Stream.Write(EndianBitConverter.GetBytes((int)0), 0, (int)sizeof(int));
                return;
            }

            // アライメント合わせ
            MoveToAlign(4);

            Address address = (int)_Stream.Position;
            // Records a StructRelative slot, so both tgtObj and baseObj need PutTarget
            // registrations before resolving.
            _CheckedRefList.Add(new RefSrc(tgtObj, address, baseObj));

            // 値を書き込む
            _Stream.Write(EndianBitConverter.GetBytes((int)0), 0, (int)sizeof(int));
        }

        /// <summary>
        /// NULLの場合のみ0x0が書き込まれてます。
        /// NULLでない場合は 0x0 が書き込まれ、参照リストに住所が格納されます。
        /// 保持する住所データは 0x0 です。
        /// </summary>
        public void WriteRefRel(object tgtObj)
        {
            // As in WriteRef, the null case writes 0 at the current position without padding
            // first.
            if (tgtObj == null)
            {
                // 値を書き込む
                _Stream.Write(EndianBitConverter.GetBytes((int)0), 0, (int)sizeof(int));
                return;
            }

            MoveToAlign(_AlignSize);

            {
                Address address = (int)_Stream.Position;
                // This slot will hold the target offset minus this slot's own offset, so it can be
                // negative when the target was written earlier.
                _CheckedRefList.Add(new RefSrc(tgtObj, address, AddressType.Relative));

                // 値を書き込む
                _Stream.Write(EndianBitConverter.GetBytes((int)0), 0, (int)sizeof(int));
                // 相対ポインタの場合、書き込んだ場所から始まるオフセットに解決する
            }
        }

        /// <summary>
        /// 配列の要素数を引数に、配列のデータが配置されている場所を相対ポインタで書き込みます。
        /// </summary>
        /// <param name="count">要素数</param>
        public void WriteRefRelList(object tgtObj, int count)
        {
            // The count is aligned to 4 and written first. WriteRefRel then finds the position
            // already aligned, so the pointer follows directly and the two form an 8-byte pair.
            WriteInt(count);
            // With zero elements tgtObj is ignored and the pointer stays 0; with a positive count,
            // a null tgtObj also yields 0 through WriteRefRel.
            if (count == 0)
            {
                // 空の場合は、オフセット値 0x0 が書き込まれる
                WriteRefRel(null);
                return;
            }

            WriteRefRel(tgtObj);
        }

        /// <summary>
        /// 参照先の実データ領域の大きさを参照先へのポインタ0x4バイト分だけ確保しそこへ、参照先オブジェクトのサイズ参照値(0x0)を書き込みます。
        /// サイズ参照値を解決する時点で、サイズ参照値がサイズリストに格納されている場合のみ、サイズ参照値をサイズリストの値へ書き換えます。
        /// </summary>
        /// <param name="obj">参照するオブジェクト</param>
        public void WriteSize(object tgtObj)
        {
            // 引数リファレンスチェック
            Ensure.Argument.NotNull(tgtObj);

            // アライメントを合わせる。
            MoveToAlign(_AlignSize);

            // The aligned offset of the slot; it is patched with whatever SetSize records for the
            // same object.
            Address address = (int)_Stream.Position;
            _CheckedSizeRefList.Add(new RefSize(tgtObj, address));

            // 値0を書き込む
            WriteBytes(0, sizeof(int));
        }

        /// <summary>
        /// <see cref="String"/> 型のデータを文字列として書き込みます。
        /// エンコードはシフトJISで行います。
        /// </summary>
        /// <param name="name"></param>
        public void WriteNameString(string name)
        {
            // The slot references the pooled StringObject, so it only resolves after
            // DumpStringPool has written and registered that object.
            StringObject obj = _StringPool.Add(name);
            WriteRefRel(obj);
        }

        /// <summary>
        /// <see cref="String"/> 型のデータを文字列として書き込みます。
        /// エンコードは指定した方式で行います。
        /// </summary>
        /// <param name="name"></param>
        /// <param name="encode"></param>
        public void WriteNameString(string name, System.Text.Encoding encode)
        {
            StringObject obj = _StringPool.Add(name, encode);
            WriteRefRel(obj);
        }

        /// <summary>
        /// <paramref name="imageData"/> を指定したイメージプールに追加します。
        /// </summary>
        /// <param name="imageData">イメージデータ</param>
        public void AddToImagePool(FieldObjectAccessor imageData)
        {
            _ImagePool.Add(imageData);
        }

        /// <summary>
        /// <see cref="WriteContext"/> を返します。
        /// 指定したサイズを <paramref name="size"/> に書き込んでおきます。
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public WriteContext WriteAhead(long size)
        {
            // The offset is captured before the zero bytes are written, so the context points at
            // the start of the reserved area. For example, at position 0x20 with size 8, bytes
            // 0x20 to 0x27 are reserved and writing continues at 0x28.
            Address offset = (int)Position;
            WriteBytes(0, size);
            return new WriteContext(offset, size, this);
        }

        /// <summary>
        /// ストリームの先頭位置で指定した <see cref="WriteContext"/> に指定したバイナリデータを書き込みます。
        /// ストリームの位置は、バイナリデータを書き込んだ後は読み込む前に戻されます。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="data"></param>
        public void Write(WriteContext context, byte[] data)
        {
            // 引数チェック
            Ensure.Argument.NotNull(context);
            Ensure.Argument.NotNull(data);
            // Only the first context.Size bytes of data are copied; a longer array is accepted and
            // a shorter one is rejected.
            Ensure.Argument.True(data.Length >= context.Size);

            // The current position is saved so writing resumes where it was once the reserved area
            // has been filled.
            Address asideOffset = (int)this.Position;
            this.Seek((int)context.Offset, SeekOrigin.Begin);
            this.Write(data, (int)context.Size);
            this.Seek((int)asideOffset, SeekOrigin.Begin);
        }

        #region Public Utility Method

        /// <summary>
        /// <paramref name="size"/> だけ <paramref name="value"/> をストリームに書き込みます。
        /// </summary>
        /// <param name="value">書き込む値</param>
        /// <param name="size">書き込むサイズ</param>
        public void WriteBytes(byte value, long size)
        {
            for (long i = 0; i < size; ++i)
            {
                // Stream's default WriteByte goes through the overridden Write into the memory
                // buffer. A size of zero or less writes nothing.
                this.WriteByte(value);
            }
        }

        /// <summary>
        /// <paramref name="align"/> で指定したアライメントに合うように、ストリームの先端へ移動します。
        /// </summary>
        /// <param name="align">アライメントの値</param>
        public void MoveToAlign(uint align)
        {
            // 引数チェック
            Ensure.Argument.True((align & align - 1) == 0);

            // The position is narrowed to int through Address before rounding.
            long position = (int)(Address)(int)Position;
            // Rounds up to the next multiple of align, which the check above requires to be a
            // power of two. For example, position 5 with align 4 gives (5 + 3) & ~3 = 8.
            long pos = (position + align - 1) & ~(align - 1);
            // In that example the padding is 3; it is 0 when the position is already aligned.
            long paddingSize = pos - position;

            WriteBytes(0x00, paddingSize);
        }

        /// <summary>
        /// <paramref name="offset"/> 分だけ移動した位置から <paramref name="align"/> で指定したアライメントに合うように、ストリームの先端へ移動します。
        /// </summary>
        /// <param name="align">アライメント値</param>
        /// <param name="offset">位置補正値</param>
        public void MoveToAlign(uint align, int offset)
        {
            // 引数チェック
            Ensure.Argument.True((align & align - 1) == 0);

            // Rounds position + offset instead of the position itself, so the padding makes the
            // point offset bytes ahead land on the boundary.
            long position = (int)((Address)(int)Position + (Address)offset);
            // Example with position 20, offset 8 and align 16: 28 rounds up to 32, so the padding
            // is 4, the stream moves to 24, and position 32 lies 8 bytes later.
            long pos = (position + align - 1) & ~(align - 1);
            long paddingSize = pos - position;

            WriteBytes(0x00, paddingSize);
        }

        /// <summary>
        /// 内部ストリームをバイト配列に書き出します。
        /// </summary>
        /// <returns></returns>
        public byte[] ToArray()
        {
            // MemoryStream.ToArray copies the whole contents regardless of the current position,
            // so it can be called straight after ResolveReference.
            return _Stream.ToArray();
        }

        #endregion

        #region ポインタ解決用

        /// <summary>
        /// 参照先オブジェクトへの参照をつくる
        /// </summary>
        /// <param name="obj">参照先</param>
        public void PutTarget(object obj)
        {
            // 引数リファレンスチェック
            Ensure.Argument.NotNull(obj);

            Address address = (int)_Stream.Position;
            // The first registration wins: a second call for the same object keeps the earlier
            // offset.
            if (!_TargetList.ContainsKey(obj))
            {
                // ポインタ格納リストに含まれていない場合のみ登録する
                _TargetList.Add(obj, new RefObj(obj, address));
            }
        }

        /// <summary>
        /// 参照先オブジェクトへの参照を指定したオフセットで登録します。
        /// オフセットは参照先オブジェクトのオフセットであり参照作成元オフセットではありません。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="address"></param>
        public void PutTarget(object obj, Address address)
        {
            Ensure.Argument.NotNull(obj);

            // Unlike the position-based overload, this uses Dictionary.Add, which throws for an
            // object that is already registered.
            _TargetList.Add(obj, new RefObj(obj, address));
        }

        /// <summary>
        /// 参照先オブジェクトへの参照のバイナリデータ上のオフセットを取得します。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Address GetTargetAddress(object obj)
        {
            Ensure.Argument.NotNull(obj);

            RefObj refObj;

            if (!_TargetList.TryGetValue(obj, out refObj))
            {
                // Null means the object has not been placed yet; the lookup does not fail the way
                // the resolve step does.
                return null;
            }

            return refObj.Address;
        }

        #endregion

        #region オブジェクトプール系

        /// <summary>
        /// 文字列プールに含まれる要素のバイナリデータを管理ストリーム末尾に追加します。
        /// </summary>
        public void DumpStringPool()
        {
            // Each pooled string is registered at the position where its bytes begin, with no
            // alignment padding between strings.
            foreach (var elem in _StringPool)
            {
                this.WriteString(elem);
            }
        }

        /// <summary>
        /// 文字列バイナリを管理ストリーム末尾に追加します。
        /// </summary>
        /// <param name="str"></param>
        public void WriteString(StringObject str)
        {
            PutTarget(str);
            // The bytes come from the StringObject itself; nothing here pads them or appends a
            // terminator.
            Write(str.GetBytes());
        }

        /// <summary>
        /// イメージプールに保持する各書式のデータを末尾に追加します。
        /// </summary>
        public void DumpImagePool()
        {
            // The IMAG header is written only when the pool holds at least one format.
            if (_ImagePool.Count > 0)
            {
                // イメージプールを「IMAG」ブロックに保持する。
                uint imag_align = _ImagePool.MaxAlignment;
                // Aligns so that the point 8 bytes past the current position falls on the largest
                // alignment among the pooled formats.
                this.MoveToAlign(imag_align, 8);
                NWDataBlockHeader imagBlock = new NWDataBlockHeader("IMAG");
                imagBlock.WriteTo(this);
            }

            foreach (var format in _ImagePool)
            {
                uint format_algin = format.TypeInfo.Align;
                // Each format is padded to its own alignment before it is registered, so its
                // target offset is the aligned start of its data.
                this.MoveToAlign(format_algin);
                PutTarget(format);
                // A writer is chosen per format from its type info and applied to each binarized
                // value in enumeration order.
                IElementWriter fieldWriter = ElementWriterFactory.GetFieldWriter(format.TypeInfo);

                int index = 0;
                foreach (object element in format.EnumerateBinarizedValues())
                {
                    fieldWriter.WriteObject(element, this);
                    index++;
                }
            }
        }

        #endregion

        #endregion

        #region 参照・サイズ解決


        /// <summary>
        /// サイズ参照リストに格納します
        /// </summary>
        /// <param name="obj">参照先</param>
        /// <param name="size">データのオフセット</param>
        public void SetSize(object obj, Address size)
        {
            Ensure.Argument.NotNull(obj);

            // Stores a size supplied directly; Dictionary.Add throws if a size was already set for
            // obj.
            _SizeList.Add(obj, new RefObj(obj, size));
        }

        /// <summary>
        /// サイズの値を設定します。
        /// </summary>
        /// <param name="obj">参照先</param>
        public void SetSize(object obj)
        {
            // 引数リファレンスチェック
            Ensure.Argument.NotNull(obj);

            RefObj refObj;
            // obj must already be registered with PutTarget so that its start offset is known.
            Ensure.Operation.True(_TargetList.TryGetValue(obj, out refObj));
            Address targetAddress = (int)_Stream.Position;
            // The size is the distance from the target's start to the current position; for
            // example, a target at 0x40 and a position of 0x58 give 0x18.
            Address address = targetAddress - refObj.Address;

            _SizeList.Add(obj, new RefObj(obj, address));
        }

        /// <summary>
        /// ストリームで管理する参照オブジェクトのオフセット数値を解決します。
        /// </summary>
        public void ResolveReference()
        {
            // 管理下にある参照情報登録要素を取得する.
            foreach (var refobj in _CheckedRefList)
            {
                // All reference slots are patched before any size slot. Both loops rewrite bytes
                // in place and leave the stream position at the last patched slot.
                refobj.Resolve(_TargetList, _Stream);
            }

            // サイズ参照のリストから参照情報登録要素を取得する.
            foreach (var refobj in _CheckedSizeRefList)
            {
                refobj.Resolve(_SizeList, _Stream);
            }
        }

        /// <summary>
        /// BraraTia データブロックヘッダを設定します。
        /// </summary>
        /// <param name="dataBlock"></param>
        public void SetDataBlock(NWDataBlockHeader dataBlock)
        {
            // 次のブロックの開始位置を 4 バイトアライメントにする
            if (null != dataBlock)
                MoveToAlign(_AlignSize);

            // 現在管理しているデータブロックのサイズを更新してから、次のデータブロックを管理するようにする
            if (null != _CurrentDataBlock)
                _CurrentDataBlock.BlockSize = (uint)(this.Position - _CurrentDataBlock.BlockStartPosition);

            // The alignment padding is written before the previous block's size is computed, so
            // that padding counts toward the previous block. Passing null closes the current block
            // without padding and leaves no block open.
            _CurrentDataBlock = dataBlock;
        }


        #endregion

        #region Private Method

        /// <summary>
        /// 参照先オブジェクトへの参照のバイナリデータ上のオフセットを取得します。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private RefObj _GetRefObj(object obj)
        {
            Ensure.Argument.NotNull(obj);

            RefObj refObj;

            // Returns null for an unregistered object, like GetTargetAddress, but hands back the
            // whole entry instead of just its address.
            if (!_TargetList.TryGetValue(obj, out refObj))
            {
                return null;
            }

            return refObj;
        }

        #endregion

        #region 継承クラス

        /// <summary>
        /// ストリームの早期に領域を確保する Write 系の Method に指定する貸し借りするクラスです。
        /// </summary>
        public class WriteContext
        {
            private readonly Address offset;
            private readonly long size;

            /// <summary>
            /// Writes made through the context go back into this stream at the reserved offset.
            /// </summary>
            private ReferencedStream stream;

            /// <summary>
            /// Created only by WriteAhead, which has already filled the range with zeros.
            /// </summary>
            internal WriteContext(Address offset, long size, ReferencedStream stream)
            {
                this.offset = offset;
                this.size = size;
                this.stream = stream;
            }

            internal Address Offset
            {
                get { return offset; }
            }
            internal long Size
            {
                get { return size; }
            }

            /// <summary>
            /// ストリームの先頭位置で、このクラスに指定したバイナリデータを書き込みます。
            /// ストリームの位置は、バイナリデータを書き込んだ後は読み込む前に戻されます。
            /// </summary>
            /// <param name="data"></param>
            public void Write(byte[] data)
            {
                // 引数チェック
                Ensure.Argument.NotNull(data);
                Ensure.Argument.True(data.Length >= Size);

                // Follows the same save, seek, write and restore sequence as
                // ReferencedStream.Write(WriteContext, byte[]), so later writes continue where
                // they left off.
                Address asideOffset = (int)stream.Position;
                stream.Seek((int)Offset, SeekOrigin.Begin);
                stream.Write(data, (int)Size);
                stream.Seek((int)asideOffset, SeekOrigin.Begin);
            }
        }


        #endregion
    }
}
