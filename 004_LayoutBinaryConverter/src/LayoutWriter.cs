/*
 * Serializes a LayoutModel into a binary layout file through the BinaryOutputStream passed in.
 * WriteLayout first writes a placeholder file header, then writes blocks in a fixed order: screen
 * setting, texture list, font list, material list, the pane tree and the group tree. It then
 * rewinds to the start and rewrites the header with the final size and block count.
 * _DataWriteCount is the shared tally that every block writer increments, including the pas1/pae1
 * and grs1/gre1 marker blocks. Most block writers follow the same pattern: save the position,
 * write a header with zero offsets, write the body, then call WriteOffsetPlaceholder so the header
 * is rewritten at the saved position with the real offset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using VALLELIO.LayoutBinaryConverter.Properties;
using VALLELIO.LayoutBinaryConverter.Schema.Clyt;

/// <summary>
/// レイアウトのバイナリデータを書き出します
/// </summary>
[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Designed")]
internal class LayoutWriter
{
    /// <summary>
    /// Carries every structured write. Position bookkeeping reads the stream it returns from
    /// GetBaseStream, through the Stream property.
    /// </summary>
    private readonly BinaryOutputStream _StreamEndian;

    private readonly LayoutModel _Model;

    private readonly bool _UnescapeText;

    /// <summary>
    /// When true, these features throw: texture filters other than Linear, text alignment other
    /// than Synchronous, and extended user data. The flag is also passed to the final header write.
    /// </summary>
    private readonly bool _Strict;

    /// <summary>
    /// Must rise once for each block written so the count rewritten into the header matches the
    /// blocks in the file.
    /// </summary>
    private ushort _DataWriteCount;

    private Stream Stream { get { return this._StreamEndian.GetBaseStream(); } }

    /// <summary>
    /// <see cref="LayoutWriter"/> の新しいインスタンスを生成します
    /// </summary>
    /// <param name="streamEndian">書き込み先</param>
    /// <param name="model">書き込むモデル</param>
    /// <param name="unescapeText">テキストのエスケープを展開するならば真</param>
    /// <param name="strict">使用できる機能を制限するならば真</param>
    public LayoutWriter(BinaryOutputStream streamEndian, LayoutModel model, bool unescapeText, bool strict)
    {
        this._StreamEndian = streamEndian;
        this._Model = model;
        this._UnescapeText = unescapeText;
        this._Strict = strict;
    }

    /// <summary>
    /// レイアウトを書き出します
    /// </summary>
    public void WriteLayout()
    {
        // ヘッダ（ファイルサイズとブロック数は最後に書き直す）
        this._StreamEndian.WriteFileHeader(0u, (ushort)0, false);

        // The screen setting block is always written and counted. The three lists that follow are
        // written and counted only when they are non-empty.
        this._StreamEndian.WriteLayoutBlock(this._Model.ScreenSetting);
        this._DataWriteCount++;

        if (this._Model.MaterialTextureFiles.Count > 0)
        {
            this.Dump_txl1(this._Model.MaterialTextureFiles);
            this._DataWriteCount++;
        }

        if (this._Model.PaneFontFiles.Count > 0)
        {
            this.Dump_fnl1(this._Model.PaneFontFiles);
            this._DataWriteCount++;
        }

        if (this._Model.MaterialList.Count > 0)
        {
            this.Dump_mat(this._Model.MaterialList);
            this._DataWriteCount++;
        }

        // The pane tree and the group tree increment the counter themselves, block by block, so no
        // increment follows these calls.
        this.SubDump_Pan1Sub(this._Model.RootPane);

        this.Dump_grp(this._Model.GroupSet.group);

        // Everything has been written at this point, so the current position is the file size. The
        // header is rewritten in place at offset 0, and this relies on it having the same length
        // as the placeholder written first.
        var fileSize = this.Stream.Position;
        this.Stream.Position = 0;
        this._StreamEndian.WriteFileHeader((uint)fileSize, this._DataWriteCount, this._Strict);
    }

    /// <summary>
    /// テクスチャ参照リスト書き出し
    /// </summary>
    private void Dump_txl1(SortedList<string, TextureFile> textureTable)
    {
        // The start of the block is kept so that WriteOffsetPlaceholder can come back and rewrite
        // the list head once the name table has been laid out.
        var ptrPosition = this.Stream.Position;

        this._StreamEndian.WriteTextureListHead(textureTable, 0u);

        // Names are taken in SortedList value order, which is key order. Entry i of Offsets
        // belongs to texture i. The loop counts the model's texture table, which is the same
        // object WriteLayout passes in.
        var names = LayoutUtil.BuildStringTable(GetFileNames(textureTable), Encoding.ASCII, 4u, 0u);
        for (int i = 0; i < this._Model.MaterialTextureFiles.Count; i++)
        {
            this._StreamEndian.WriteTextureNameOffset(names.Offsets[i]);
        }

        // The string table bytes follow the offset array. The head is then rewritten at
        // ptrPosition with the offset that WriteOffsetPlaceholder supplies to the lambda.
        LayoutFileUtil.WriteBlock(this.Stream, names);
        LayoutFileUtil.WriteOffsetPlaceholder(this.Stream, offset => this._StreamEndian.WriteTextureListHead(textureTable, offset), ptrPosition);
    }

    /// <summary>
    /// Lazily yields the converted name of each texture in key order, matching the order of the
    /// offsets written by Dump_txl1.
    /// </summary>
    private static IEnumerable<string> GetFileNames(SortedList<string, TextureFile> textureTable)
    {
        foreach (var item in textureTable.Values)
        {
            yield return item.GetConvertedFileName();
        }
    }

    #region FontList

    /// <summary>
    /// フォント参照リストへの出力
    /// </summary>
    private void Dump_fnl1(SortedList<string, FontFile> fontTable)
    {
        var ptrPosition = this.Stream.Position;

        this._StreamEndian.WriteFontListHead(fontTable, 0u);

        // Font names are in key order. This is the same order IndexOfKey uses in Write_text, so a
        // text box's font index points at the matching name here.
        var names = LayoutUtil.BuildStringTable(GetFileNames(fontTable), Encoding.ASCII, 4u, 0u);
        for (int i = 0; i < fontTable.Count; i++)
        {
            this._StreamEndian.WriteFontNameOffset(names.Offsets[i]);
        }

        LayoutFileUtil.WriteBlock(this.Stream, names);
        LayoutFileUtil.WriteOffsetPlaceholder(this.Stream, offset => this._StreamEndian.WriteFontListHead(fontTable, offset), ptrPosition);
    }

    private static IEnumerable<string> GetFileNames(SortedList<string, FontFile> fontTable)
    {
        foreach (var item in fontTable.Values)
        {
            yield return item.GetFileName();
        }
    }

    #endregion

    #region MatList

    /// <summary>
    /// Writes a placeholder head, then each material through Write_Material, with offsets recorded
    /// relative to ptrPosition. Finally it rewrites the head with the offset supplied by
    /// WriteOffsetPlaceholder.
    /// </summary>
    private void Dump_mat(ICollection<MaterialInfo> materialTable)
    {
        var ptrPosition = this.Stream.Position;

        this._StreamEndian.WriteMaterialListHead(materialTable, 0u);
        LayoutFileUtil.WriteItemsWithOffsets(new Action<MaterialInfo>(this.Write_Material), this.Stream, materialTable, ptrPosition);

        LayoutFileUtil.WriteOffsetPlaceholder(this.Stream, offset => this._StreamEndian.WriteMaterialListHead(materialTable, offset), ptrPosition);
    }

    /// <summary>
    /// マテリアルブロックを書き込む
    /// </summary>
    /// <param name="item"></param>
    private void Write_Material(MaterialInfo item)
    {
        // The material header is followed, in this order, by its texture maps, texture matrices,
        // texture-coordinate generators and TEV stages, then the alpha compare and blend mode when
        // they are present.
        this._StreamEndian.WriteMaterial(item);

        foreach (var texMap in item.texMap)
        {
            // In strict mode, a texture map whose min or mag filter is not Linear aborts the
            // conversion and names the owning pane.
            if (this._Strict && (texMap.minFilter != TexFilter.Linear || texMap.magFilter != TexFilter.Linear))
            {
                throw new ConverterException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorCantUseTexFilter, item.Pane.name));
            }

            this._StreamEndian.WriteTexMap(texMap, this._Model.MaterialTextureFiles);
        }

        foreach (var texMatrix in item.texMatrix)
        {
            this._StreamEndian.WriteTexMatrix(texMatrix);
        }

        foreach (var texCoordGen in item.texCoordGen)
        {
            this._StreamEndian.WriteTexCoordGen(texCoordGen);
        }

        foreach (Material_CTRTevStage stage in item.tevStage)
        {
            this._StreamEndian.WriteTevStage(stage);
        }

        if (item.alphaCompare != null)
        {
            this._StreamEndian.WriteAlphaCompare(item.alphaCompare);
        }

        if (item.blendMode != null)
        {
            this._StreamEndian.WriteBlendMode(item.blendMode);
        }
    }

    #endregion

    #region PaneList

    /// <summary>
    /// pane の入れ子構造に対する処理
    /// </summary>
    /// <param name="paneRoot"></param>
    private void SubDump_Pan1Sub(Pane paneRoot)
    {
        // Depth-first, pre-order: a pane is written before its children. Any non-null child list,
        // even an empty one, produces a pas1 marker, the children, then a pae1 marker, and each
        // marker counts as a block.
        this.Dump_Pane(paneRoot);
        if (paneRoot.ChildList != null)
        {
            this._StreamEndian.WriteMarkerBlock(0x31736170u); // pas1
            this._DataWriteCount++;

            foreach (var children in paneRoot.ChildList)
            {
                this.SubDump_Pan1Sub(children);
            }

            this._StreamEndian.WriteMarkerBlock(0x31656170u); // pae1
            this._DataWriteCount++;
        }
    }

    /// <summary>
    /// ペイン情報書き込みブロックへの出力
    /// </summary>
    /// <param name="pane"></param>
    private void Dump_Pane(Pane pane)
    {
        // The Null kind and any unlisted kind both fall through to a null pane block. Each of the
        // other kinds casts Item to its matching type.
        switch (pane.kind)
        {
            case PaneKind.Picture:
                this.Write_pan1((Picture)pane.Item, pane);
                break;
            case PaneKind.TextBox:
                this.Write_text((TextBox)pane.Item, pane);
                break;
            case PaneKind.Window:
                this.Write_wnd1((Window)pane.Item, pane);
                break;
            case PaneKind.Bounding:
                this._StreamEndian.WriteBounding((Bounding)pane.Item, pane);
                break;
            case PaneKind.Null:
            default:
                this._StreamEndian.WriteNullPane(pane);
                break;
        }

        // The pane block itself is counted here. Extended user data, if any, is counted separately
        // below.
        this._DataWriteCount++;

        // Write_Extuserdata reads userData from index 1, so an array with fewer than two elements
        // carries nothing to write. In strict mode, any array longer than one throws, even if
        // every value later turns out blank.
        if (pane.userData == null || pane.userData.Length < 2)
        {
            return;
        }

        if (this._Strict)
        {
            throw new ConversionException(Resources.ErrorCantUserExtUserData);
        }

        // Write_Extuserdata can return without writing anything when every value is null or blank.
        // The block is therefore counted only if the stream actually advanced.
        var posBeforeUserData = this.Stream.Position;
        this.Write_Extuserdata(pane);
        if (this.Stream.Position != posBeforeUserData)
        {
            this._DataWriteCount++;
        }
    }

    private void Write_Extuserdata(Pane pane)
    {
        // Used only to detect duplicate names: Add throws ArgumentException on a repeated key, and
        // that exception is rethrown as a ConversionException. The comparison is case-sensitive.
        var userDataNames = new Dictionary<string, string>(StringComparer.InvariantCulture);
        var userData = new List<object>(pane.userData.Length);

        // Element 0 is skipped; only elements from index 1 on are treated as user data items.
        for (int i = 1; i < pane.userData.Length; i++)
        {
            object item = pane.userData[i];
            string name;
            string value;

            UserDataString stringData;
            UserDataIntList intListData;
            UserDataFloatList floatListData;
            if ((stringData = item as UserDataString) != null)
            {
                name = stringData.name;
                value = stringData.Value;
            }
            else if ((intListData = item as UserDataIntList) != null)
            {
                name = intListData.name;
                value = intListData.Value;
            }
            else if ((floatListData = item as UserDataFloatList) != null)
            {
                name = floatListData.name;
                value = floatListData.Value;
            }
            else
            {
                throw new ConversionException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorUnknownUserDataType, item.GetType()));
            }

            // 値が空のものは書き出さない
            if (value == null)
            {
                continue;
            }

            value = value.Trim();
            if (value == string.Empty)
            {
                continue;
            }

            userData.Add(item);
            try
            {
                userDataNames.Add(name, name);
            }
            catch (ArgumentException)
            {
                throw new ConversionException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorSameUserDataNameExist, name));
            }
        }

        if (userData.Count == 0)
        {
            return;
        }

        // The entry count is written as a ushort, so more than 65535 kept items is an error.
        if (userData.Count > 65535)
        {
            throw new ConversionException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorUserDataNum, pane.name, ushort.MaxValue));
        }

        // fields collects ASCII, NUL-terminated strings: string values and names. values collects
        // little-endian ints and floats. The final block layout is the entry table, then values,
        // then fields.
        using (MemoryStream fields = new MemoryStream())
        using (MemoryStream values = new MemoryStream())
        {
            var binaryWriter = EndianBinaryWriter.Create(Toggle.LittleEndian, values); // 値を格納するストリーム
            var entries = new List<UserDataEntry>(userData.Count);
            foreach (var item in userData)
            {
                var entry = new UserDataEntry();
                string name = null;
                bool formatError = false;

                UserDataString stringData;
                UserDataIntList intListData;
                UserDataFloatList floatListData;
                if ((stringData = item as UserDataString) != null)
                {
                    name = stringData.name;
                    // For a string entry, DataOffset is relative to the start of fields for now,
                    // and Count is the character count without the terminator.
                    entry.DataOffset = (int)fields.Position;

                    var bytesOut = Encoding.ASCII.GetBytes(stringData.Value + "\0");
                    fields.Write(bytesOut, 0, bytesOut.Length);

                    entry.Count = stringData.Value.Length;
                    entry.Kind = UserDataKind.String;
                }
                else if ((intListData = item as UserDataIntList) != null)
                {
                    name = intListData.name;
                    // For a numeric entry, DataOffset is relative to the start of values. It is
                    // adjusted to an entry-relative offset below.
                    entry.DataOffset = (int)binaryWriter.BaseStream.Position;
                    // Tokens are separated by single spaces, with empty tokens removed: "1  2 3"
                    // yields three values. Parsing follows the current culture, so the decimal
                    // separator depends on the machine's settings.
                    var splitted = SplitString(intListData.Value);
                    try
                    {
                        Array.ForEach(splitted, val => binaryWriter.Write(int.Parse(val, CultureInfo.CurrentCulture)));
                    }
                    catch (FormatException)
                    {
                        formatError = true;
                    }
                    catch (OverflowException)
                    {
                        formatError = true;
                    }
                    // Flushed so that the values stream's position is current when the next
                    // entry's offset is taken and when valuesLength is read.
                    binaryWriter.Flush();
                    entry.Count = splitted.Length;
                    entry.Kind = UserDataKind.Int;
                }
                else if ((floatListData = item as UserDataFloatList) != null)
                {
                    name = floatListData.name;
                    entry.DataOffset = (int)binaryWriter.BaseStream.Position;
                    var splitted = SplitString(floatListData.Value);
                    try
                    {
                        Array.ForEach(splitted, val => binaryWriter.Write(float.Parse(val, CultureInfo.CurrentCulture)));
                    }
                    catch (FormatException)
                    {
                        formatError = true;
                    }
                    catch (OverflowException)
                    {
                        formatError = true;
                    }
                    binaryWriter.Flush();
                    entry.Count = splitted.Length;
                    entry.Kind = UserDataKind.Float;
                }

                if (formatError)
                {
                    // The error names the item by its name or, when the name is empty, by its
                    // index among the kept entries.
                    throw new ConversionException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorUserDataItemFormat, pane.name, !string.IsNullOrEmpty(name) ? name : entries.Count.ToString()));
                }

                // Count is stored as a ushort, so a string or list longer than 65535 is rejected.
                if (entry.Count > 65535)
                {
                    throw new ConversionException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorUserDataItemNum, pane.name, !string.IsNullOrEmpty(name) ? name : entries.Count.ToString(), ushort.MaxValue));
                }

                // An empty name writes no bytes into fields.
                if (string.IsNullOrEmpty(name))
                {
                    entry.NameOffset = 0;
                }
                else
                {
                    entry.NameOffset = (int)fields.Position;
                    var bytesOut = Encoding.ASCII.GetBytes(name + "\0");
                    fields.Write(bytesOut, 0, bytesOut.Length);
                }
                entries.Add(entry);
            }

            // Pads the string area to a multiple of 4 bytes, so the data that follows the block
            // starts aligned.
            LayoutFileUtil.AlignStream(fields, 4);

            // 各エントリからの相対オフセットに変換する（エントリは 12 バイト）
            int tableRest = (int)(entries.Count * 12L);
            int valuesLength = (int)binaryWriter.BaseStream.Position;
            // Turns offsets into offsets from each entry's own start. With 3 entries and 8 value
            // bytes, entry 1 sits at 12 and values start at 36, so tableRest is 24. A name at
            // fields offset 4 becomes 4+24+8=36, which points to absolute 12+36=48 = 36+8+4.
            foreach (var entry in entries)
            {
                entry.NameOffset += tableRest + valuesLength;
                entry.DataOffset += tableRest;
                if (entry.Kind == UserDataKind.String)
                {
                    entry.DataOffset += valuesLength;
                }
                tableRest -= 12;
            }

            // The head is written only now, because the entry count is final. The entries, values
            // and fields must then be written in exactly the order the offset arithmetic above
            // assumed.
            var ptrPosition = this.Stream.Position;
            // Cannot truncate, because counts above 65535 were rejected earlier.
            ushort entryCount = (ushort)entries.Count;
            this._StreamEndian.WriteUserDataHead(entryCount, 0u);
            entries.ForEach(new Action<UserDataEntry>(this.Write_UserDataEntry));

            values.WriteTo(this.Stream);
            fields.WriteTo(this.Stream);

            LayoutFileUtil.WriteOffsetPlaceholder(this.Stream, offset => this._StreamEndian.WriteUserDataHead(entryCount, offset), ptrPosition);
        }
    }

    /// <summary>
    /// pic1部を書き込む
    /// </summary>
    /// <param name="picture"></param>
    /// <param name="pane"></param>
    private void Write_pan1(Picture picture, Pane pane)
    {
        var ptrHead = this.Stream.Position;

        LayoutUtil.EnsureLength(ref picture.texCoord, 3);
        this._StreamEndian.WritePictureHead(picture, pane, 0u, (ushort)0);

        foreach (var texCoord in picture.texCoord)
        {
            this._StreamEndian.WriteTexCoord(texCoord);
        }

        // The material's BinaryIndex is narrowed to ushort and goes into the rewritten picture
        // head together with the block offset.
        ushort materialIndex = (ushort)picture.MaterialInfo.BinaryIndex;
        LayoutFileUtil.WriteOffsetPlaceholder(this.Stream, offset => this._StreamEndian.WritePictureHead(picture, pane, offset, materialIndex), ptrHead);
    }

    /// <summary>
    /// txt1部を書き込む
    /// </summary>
    /// <param name="tbox"></param>
    /// <param name="pane"></param>
    private void Write_text(TextBox tbox, Pane pane)
    {
        long ptrHead = this.Stream.Position;

        // Checked before any bytes are written for this pane, so a rejected text box leaves no
        // partial block.
        if (this._Strict && tbox.textAlignment != TextAlignment.Synchronous)
        {
            throw new ConverterException(string.Format(CultureInfo.CurrentCulture, Resources.ErrorCanUseTextAlignment, pane.name));
        }

        // temporary data
        this._StreamEndian.WriteTextBoxHead(tbox, pane, 0u, (ushort)0, (ushort)0, 0u, (ushort)0, (ushort)0);
        // The head is padded to 2 bytes so the UTF-16 text starts aligned. headerSize includes the
        // padding and is stored in the rewritten head.
        LayoutFileUtil.AlignStream(this.Stream, 2);
        long headerSize = this.Stream.Position - ptrHead;

        // 65534 keeps byte lengths even and within a ushort.
        const int MaxBufLen = 65534;
        int bufLen = MaxBufLen;
        int dstAllocBufLen = 0;
        // An explicit allocation of n characters reserves (n+1)*2 bytes for the text plus its
        // terminator: n=10 gives 22. n=0 gives 0, so no text is written at all. The result is
        // capped at MaxBufLen.
        if (tbox.allocateStringLengthSpecified)
        {
            uint dstBufLen;
            if (tbox.allocateStringLength == 0u)
            {
                dstBufLen = 0u;
            }
            else
            {
                dstBufLen = (tbox.allocateStringLength + 1u) * 2u; //１文字で2byte
            }

            dstAllocBufLen = Math.Min(MaxBufLen, (int)dstBufLen);
            bufLen = dstAllocBufLen;
        }

        int textLen = 0;
        if (bufLen > 0 && tbox.text.Length > 0)
        {
            string srcText;
            if (this._UnescapeText)
            {
                srcText = LayoutUtil.UnescapeCaretHex(tbox.text);
            }
            else
            {
                srcText = tbox.text;
            }

            // UTF-16LE with a NUL terminator: "AB" becomes 6 bytes.
            var bytes = Encoding.Unicode.GetBytes(srcText + "\0");
            // With bufLen 6 and text "ABCD" (10 bytes), bytes 4 and 5 are zeroed and 6 bytes are
            // written, giving "AB" plus the terminator.
            if (bytes.Length <= bufLen)
            {
                textLen = bytes.Length;
            }
            else
            {
                // 確保領域に収まらない分は切り詰め、ヌル終端する
                bytes[bufLen - 2] = 0;
                bytes[bufLen - 1] = 0;
                textLen = bufLen;
            }

            this.Stream.Write(bytes, 0, textLen);
            // Padding to 4 bytes happens only after text has actually been written.
            LayoutFileUtil.AlignStream(this.Stream, 4);
        }

        // The allocated size is the requested buffer when one was specified. Otherwise it is the
        // number of bytes actually written, terminator included.
        int dstAllocStrLen;
        if (tbox.allocateStringLengthSpecified)
        {
            dstAllocStrLen = dstAllocBufLen;
        }
        else
        {
            dstAllocStrLen = textLen;
        }

        ushort materialIndex = (ushort)tbox.MaterialInfo.BinaryIndex;
        // The font's position among the sorted font keys. IndexOfKey returns -1 for a missing key,
        // which this cast turns into 65535.
        ushort fontIndex = (ushort)this._Model.PaneFontFiles.IndexOfKey(tbox.font);
        LayoutFileUtil.WriteOffsetPlaceholder(
            this.Stream,
            offset => this._StreamEndian.WriteTextBoxHead(tbox, pane, offset, (ushort)dstAllocStrLen, (ushort)textLen, (uint)headerSize, materialIndex, fontIndex),
            ptrHead);
    }

    /// <summary>
    /// pane wnd1部を書き込む
    /// </summary>
    /// <param name="window"></param>
    /// <param name="pane"></param>
    private void Write_wnd1(Window window, Pane pane)
    {
        // The window head is a placeholder whose length becomes contentOffset. The content follows
        // with its material index and texture coordinates, and its end becomes frameOffset.
        long posHead = this.Stream.Position;

        this._StreamEndian.WriteWindowHead(window, pane, 0u, 0u, 0u);
        long contentOffset = this.Stream.Position - posHead;

        LayoutUtil.EnsureLength(ref window.content.texCoord, 3);
        this._StreamEndian.WriteWindowContent(window.content, (ushort)window.content.MaterialInfo.BinaryIndex);
        foreach (var texCoord in window.content.texCoord)
        {
            this._StreamEndian.WriteTexCoord(texCoord);
        }

        long frameOffset = this.Stream.Position - posHead;

        // Only 1, 4 or 8 frames are accepted.
        if (window.frame.Length != 1 && window.frame.Length != 4 && window.frame.Length != 8)
        {
            throw new ConversionException(string.Format("window[{0}] - invalid frame num {1}", pane.name, window.frame.Length));
        }

        WindowFrame[] wFrameSorted = new WindowFrame[window.frame.Length];
        foreach (WindowFrame item in window.frame)
        {
            // GetFrameSlot maps each frame type to its position in the output. A slot beyond the
            // array means this frame count has no place for that type.
            var frameIndex = this._StreamEndian.GetFrameSlot(item.frameType);
            if (frameIndex >= wFrameSorted.Length)
            {
                throw new ConversionException(string.Format("window[{0}] - invalid frame type", pane.name));
            }
            wFrameSorted[frameIndex] = item;
        }

        // An empty slot means two frames mapped to the same slot, since the array length equals
        // the frame count.
        foreach (var item in wFrameSorted)
        {
            if (item == null)
            {
                throw new ConversionException(string.Format("window[{0}] - invalid frame type", pane.name));
            }
        }

        // Frames are written in slot order, with offsets relative to the window head. The head is
        // then rewritten with the frame-table offset and both section offsets.
        LayoutFileUtil.WriteItemsWithOffsets(new Action<WindowFrame>(this.Write_WindowFrame), this.Stream, wFrameSorted, posHead);
        LayoutFileUtil.WriteOffsetPlaceholder(this.Stream, offset => this._StreamEndian.WriteWindowHead(window, pane, offset, (uint)contentOffset, (uint)frameOffset), posHead);
    }

    #endregion

    #region GroupList

    /// <summary>
    /// グループデータブロックの書き込み
    /// </summary>
    /// <param name="group"></param>
    private void Dump_grp(Group group)
    {
        // The group block and its pane references count as one block. Any non-null child array,
        // even an empty one, is wrapped in grs1/gre1 markers and recursed into depth-first.
        this._StreamEndian.WriteGroup(group);

        if (group.paneRef != null)
        {
            foreach (var paneRef in group.paneRef)
            {
                this._StreamEndian.WriteGroupPaneRef(paneRef);
            }
        }

        this._DataWriteCount++;

        if (group.group != null)
        {
            this._StreamEndian.WriteMarkerBlock(0x31737267u); // grs1
            this._DataWriteCount++;

            for (int i = 0; i < group.group.Length; i++)
            {
                this.Dump_grp(group.group[i]);
            }

            this._StreamEndian.WriteMarkerBlock(0x31657267u); // gre1
            this._DataWriteCount++;
        }
    }

    #endregion

    /// <summary>
    /// 区切り文字で分割
    /// <para>現在、空白で分離</para>
    /// </summary>
    /// <param name="target">分割対象</param>
    /// <returns>分離した文字の配列</returns>
    private static string[] SplitString(string target)
    {
        // Only the space character separates tokens. "1\t2" stays a single token, which then fails
        // to parse and triggers the format error.
        return target.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Adapter so List.ForEach can write entries in table order.
    /// </summary>
    private void Write_UserDataEntry(UserDataEntry entry)
    {
        this._StreamEndian.WriteUserDataEntry(entry);
    }

    /// <summary>
    /// フレームを出力
    /// </summary>
    /// <param name="value"></param>
    private void Write_WindowFrame(WindowFrame value)
    {
        // Writes one frame with its material's BinaryIndex narrowed to ushort. It is called by
        // WriteItemsWithOffsets in slot order.
        this._StreamEndian.WriteWindowFrame(value, (ushort)value.MaterialInfo.BinaryIndex);
    }
}
