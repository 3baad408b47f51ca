using System.Collections.Generic;
using System.IO;
using System.Text;
using VALLELIO.LayoutBinaryConverter.Schema.Clyt;

/// <summary>
/// Writes the blocks of a binary layout (.bclyt), little endian. Every block starts with its
/// four-character name and its size in bytes; LayoutWriter writes a block head with size 0 first
/// and writes it again once the block end is known. Names are fixed 24-byte fields.
/// </summary>
public class BinaryOutputStream
{
    private const ushort HeaderSize = 0x14;
    private const uint Version = 0x01020000; // 1.2, the layout file version the converter reads
    private const int NameLength = 24;
    private const int UserDataLength = 8;
    private const uint PaneSize = 84;
    private const uint GroupSize = 36;

    private readonly Stream stream;
    private readonly BinaryWriter writer;

    public BinaryOutputStream(Stream stream)
    {
        this.stream = stream;
        this.writer = EndianBinaryWriter.Create(Toggle.LittleEndian, stream);
    }

    public Stream GetBaseStream()
    {
        return this.stream;
    }

    /// <summary>
    /// File header (20 bytes): CLYT, byte-order mark, header size, version, file size, block count
    /// and flags, where bit 0 marks a file converted with the restricted feature set.
    /// </summary>
    public void WriteFileHeader(uint fileSize, ushort blockCount, bool restricted)
    {
        Tag("CLYT");
        U16(0xFEFF);
        U16(HeaderSize);
        U32(Version);
        U32(fileSize);
        U16(blockCount);
        U16((ushort)(restricted ? 1 : 0));
    }

    /// <summary>lyt1 (20 bytes): origin type, 3 padding bytes, layout width and height.</summary>
    public void WriteLayoutBlock(ScreenSetting screen)
    {
        Head("lyt1", 20);
        U8((int)screen.origin);
        Pad(3);
        F32(screen.layoutSize.x);
        F32(screen.layoutSize.y);
    }

    /// <summary>txl1 head (12 bytes): count and padding; the name offsets and names follow.</summary>
    public void WriteTextureListHead(SortedList<string, TextureFile> textures, uint size)
    {
        Head("txl1", size);
        U16(textures.Count);
        U16(0);
    }

    /// <summary>fnl1 head (12 bytes), laid out like txl1.</summary>
    public void WriteFontListHead(SortedList<string, FontFile> fonts, uint size)
    {
        Head("fnl1", size);
        U16(fonts.Count);
        U16(0);
    }

    /// <summary>mat1 head (12 bytes); the material offsets, from the block start, follow.</summary>
    public void WriteMaterialListHead(ICollection<MaterialInfo> materials, uint size)
    {
        Head("mat1", size);
        U16(materials.Count);
        U16(0);
    }

    /// <summary>
    /// Material (56 bytes): name, colour, six constant colours and a flag word holding the counts
    /// of texMap (bits 0-1), texMatrix (2-3), texCoordGen (4-5) and tevStage (6-8), then whether an
    /// alpha compare (bit 9) and a blend mode (bit 10) follow and the texture-only flag (bit 11).
    /// </summary>
    public void WriteMaterial(MaterialInfo material)
    {
        Name(material.name, NameLength);
        Color(material.color);
        for (int i = 0; i < 6; i++)
        {
            Color(material.konstColors != null && i < material.konstColors.Length ? material.konstColors[i] : null);
        }
        uint flags = (uint)material.texMap.Length
            | (uint)material.texMatrix.Length << 2
            | (uint)material.texCoordGen.Length << 4
            | (uint)material.tevStage.Length << 6
            | (material.alphaCompare != null ? 1u << 9 : 0u)
            | (material.blendMode != null ? 1u << 10 : 0u)
            | (material.UseTextureOnly ? 1u << 11 : 0u);
        U32(flags);
    }

    /// <summary>Texture map (8 bytes): index in the texture list, wrap S/T, min/mag filter.</summary>
    public void WriteTexMap(TexMap texMap, SortedList<string, TextureFile> textures)
    {
        U16(textures.IndexOfKey(texMap.imageName));
        U8((int)texMap.wrapS);
        U8((int)texMap.wrapT);
        U8((int)texMap.minFilter);
        U8((int)texMap.magFilter);
        U16(0);
    }

    /// <summary>Texture matrix (20 bytes): translate, rotate, scale.</summary>
    public void WriteTexMatrix(TexMatrix matrix)
    {
        F32(matrix.translate.x);
        F32(matrix.translate.y);
        F32(matrix.rotate);
        F32(matrix.scale.x);
        F32(matrix.scale.y);
    }

    /// <summary>Texture coordinate generation (4 bytes): source and padding.</summary>
    public void WriteTexCoordGen(TexCoordGen gen)
    {
        U8((int)gen.srcParam);
        Pad(3);
    }

    /// <summary>TEV stage (24 bytes): the colour combiner, then the alpha combiner.</summary>
    public void WriteTevStage(Material_CTRTevStage stage)
    {
        Combiner(stage.rgb);
        Combiner(stage.alpha);
    }

    /// <summary>Alpha compare (8 bytes): function, padding, reference value.</summary>
    public void WriteAlphaCompare(Material_CTRAlphaCompare compare)
    {
        U8((int)compare.comp);
        Pad(3);
        F32(compare.@ref);
    }

    /// <summary>Blend mode (8 bytes): type, source and destination factors, operation, logic operation.</summary>
    public void WriteBlendMode(Material_CTRBlendMode blend)
    {
        U8((int)blend.type);
        U8((int)blend.srcFactor);
        U8((int)blend.dstFactor);
        U8((int)blend.blendOp);
        U8((int)blend.logicOp);
        Pad(3);
    }

    /// <summary>A marker block with no content, such as pas1/pae1 and grs1/gre1 (8 bytes).</summary>
    public void WriteMarkerBlock(uint tag)
    {
        U32(tag);
        U32(8);
    }

    /// <summary>bnd1: a bounding pane, only the pane part (84 bytes).</summary>
    public void WriteBounding(Bounding bounding, Pane pane)
    {
        PaneHead("bnd1", PaneSize, pane);
    }

    /// <summary>pan1: a null pane (84 bytes).</summary>
    public void WriteNullPane(Pane pane)
    {
        PaneHead("pan1", PaneSize, pane);
    }

    /// <summary>usd1 head (12 bytes): entry count and padding; the 12-byte entries follow.</summary>
    public void WriteUserDataHead(ushort count, uint size)
    {
        Head("usd1", size);
        U16(count);
        U16(0);
    }

    /// <summary>User data entry (12 bytes): name offset, data offset (both from the entry), count, kind.</summary>
    public void WriteUserDataEntry(UserDataEntry entry)
    {
        U32((uint)entry.NameOffset);
        U32((uint)entry.DataOffset);
        U16(entry.Count);
        U8((int)entry.Kind);
        Pad(1);
    }

    /// <summary>pic1 head (104 bytes): pane part, vertex colours, material index, texture coordinate count.</summary>
    public void WritePictureHead(Picture picture, Pane pane, uint size, ushort materialIndex)
    {
        PaneHead("pic1", size, pane);
        VertexColors(picture.vtxColLT, picture.vtxColRT, picture.vtxColLB, picture.vtxColRB);
        U16(materialIndex);
        U8(picture.texCoord.Length);
        Pad(1);
    }

    /// <summary>Texture coordinates (32 bytes): the four corners LT, RT, LB, RB.</summary>
    public void WriteTexCoord(TexCoord coord)
    {
        Vec(coord.texLT);
        Vec(coord.texRT);
        Vec(coord.texLB);
        Vec(coord.texRB);
    }

    /// <summary>
    /// txt1 head (124 bytes): pane part, buffer and string byte sizes, material and font indexes,
    /// text position and alignment, text offset from the block start, colours, font size, spacing.
    /// </summary>
    public void WriteTextBoxHead(TextBox text, Pane pane, uint size, ushort bufferBytes, ushort stringBytes, uint textOffset, ushort materialIndex, ushort fontIndex)
    {
        PaneHead("txt1", size, pane);
        U16(bufferBytes);
        U16(stringBytes);
        U16(materialIndex);
        U16(fontIndex);
        U8(PositionCode(text.positionType));
        U8((int)text.textAlignment);
        U16(0);
        U32(textOffset);
        Color(text.topColor);
        Color(text.bottomColor);
        Vec(text.fontSize);
        F32(text.charSpace);
        F32(text.lineSpace);
    }

    /// <summary>
    /// wnd1 head (112 bytes): pane part, inflation l/r/t/b, frame count, flags (bit 0 useLTMaterial),
    /// then the content and frame-table offsets from the block start.
    /// </summary>
    public void WriteWindowHead(Window window, Pane pane, uint size, uint contentOffset, uint frameOffset)
    {
        PaneHead("wnd1", size, pane);
        F32(window.inflation.l);
        F32(window.inflation.r);
        F32(window.inflation.t);
        F32(window.inflation.b);
        U8(window.frame.Length);
        U8(window.useLTMaterial != null && window.useLTMaterial.value ? 1 : 0);
        U16(0);
        U32(contentOffset);
        U32(frameOffset);
    }

    /// <summary>Window content (20 bytes): vertex colours, material index, texture coordinate count.</summary>
    public void WriteWindowContent(WindowContent content, ushort materialIndex)
    {
        VertexColors(content.vtxColLT, content.vtxColRT, content.vtxColLB, content.vtxColRB);
        U16(materialIndex);
        U8(content.texCoord.Length);
        Pad(1);
    }

    /// <summary>
    /// The slot of a frame in the written frame table: corners first (LT, RT, LB, RB), then the
    /// sides (L, R, T, B); the default frame is slot 0, the only slot of a one-frame window.
    /// </summary>
    public int GetFrameSlot(WindowFrameType type)
    {
        return type == WindowFrameType.Default ? 0 : (int)type;
    }

    /// <summary>Window frame (4 bytes): material index, texture flip, padding.</summary>
    public void WriteWindowFrame(WindowFrame frame, ushort materialIndex)
    {
        U16(materialIndex);
        U8((int)frame.textureFlip);
        Pad(1);
    }

    /// <summary>grp1 (36 bytes plus 24 per pane): name, pane count, padding; the pane names follow.</summary>
    public void WriteGroup(Group group)
    {
        int count = group.paneRef != null ? group.paneRef.Length : 0;
        Head("grp1", GroupSize + (uint)(count * NameLength));
        Name(group.name, NameLength);
        U16(count);
        U16(0);
    }

    public void WriteGroupPaneRef(GroupPaneRef paneRef)
    {
        Name(paneRef.name, NameLength);
    }

    /// <summary>An offset in a table (texture names).</summary>
    public void WriteTextureNameOffset(uint offset)
    {
        U32(offset);
    }

    /// <summary>An offset in a table (font names).</summary>
    public void WriteFontNameOffset(uint offset)
    {
        U32(offset);
    }

    /// <summary>
    /// The pane part (84 bytes with the block head): flags (bit 0 visible, 1 influencedAlpha,
    /// 2 locationAdjust), base position, alpha, name, user data text, translate, rotate, scale, size.
    /// </summary>
    private void PaneHead(string tag, uint size, Pane pane)
    {
        Head(tag, size);
        U8((pane.visible ? 1 : 0) | (pane.influencedAlpha ? 2 : 0) | (pane.locationAdjust ? 4 : 0));
        U8(PositionCode(pane.basePositionType));
        U8(pane.alpha);
        Pad(1);
        Name(pane.name, NameLength);
        UserDataString userData = pane.userData != null && pane.userData.Length > 0 ? pane.userData[0] as UserDataString : null;
        Name(userData != null ? userData.Value : null, UserDataLength);
        F32(pane.translate.x);
        F32(pane.translate.y);
        F32(pane.translate.z);
        F32(pane.rotate.x);
        F32(pane.rotate.y);
        F32(pane.rotate.z);
        Vec(pane.scale);
        Vec(pane.size);
    }

    /// <summary>Horizontal position plus 3 times the vertical one (0 = left top, 4 = centre).</summary>
    private static int PositionCode(Position position)
    {
        return (int)position.x + (int)position.y * 3;
    }

    private void Combiner(Material_CTRTevStageCombiner combiner)
    {
        U8((int)combiner.mode);
        U8((int)combiner.scale);
        U8((int)combiner.konst);
        U8(combiner.savePrevReg ? 1 : 0);
        for (int i = 0; i < 3; i++)
        {
            U8(combiner.src != null && i < combiner.src.Length ? (int)combiner.src[i] : 0);
        }
        for (int i = 0; i < 3; i++)
        {
            U8(combiner.op != null && i < combiner.op.Length ? (int)combiner.op[i] : 0);
        }
        Pad(2);
    }

    private void VertexColors(Color4 lt, Color4 rt, Color4 lb, Color4 rb)
    {
        Color(lt);
        Color(rt);
        Color(lb);
        Color(rb);
    }

    /// <summary>r, g, b, a; a missing colour is written as zeros.</summary>
    private void Color(Color4 color)
    {
        if (color == null)
        {
            Pad(4);
            return;
        }
        U8(color.r);
        U8(color.g);
        U8(color.b);
        U8(color.a);
    }

    private void Head(string tag, uint size)
    {
        Tag(tag);
        U32(size);
    }

    /// <summary>ASCII text in a zero-filled field of the given length, cut to fit.</summary>
    private void Name(string text, int length)
    {
        byte[] field = new byte[length];
        if (text != null)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            System.Array.Copy(bytes, field, System.Math.Min(bytes.Length, length));
        }
        this.writer.Write(field);
    }

    private void Tag(string tag)
    {
        this.writer.Write(Encoding.ASCII.GetBytes(tag));
    }

    private void Vec(Vec2 v)
    {
        F32(v.x);
        F32(v.y);
    }

    private void Pad(int count)
    {
        this.writer.Write(new byte[count]);
    }

    private void U8(int value)
    {
        this.writer.Write((byte)value);
    }

    private void U16(int value)
    {
        this.writer.Write((ushort)value);
    }

    private void U32(uint value)
    {
        this.writer.Write(value);
    }

    private void F32(float value)
    {
        this.writer.Write(value);
    }
}
