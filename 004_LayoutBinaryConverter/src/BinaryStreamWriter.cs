using System.Collections.Generic;
using System.IO;
using System.Text;
using VALLELIO.LayoutBinaryConverter.Schema.Clan;

/// <summary>
/// Writes the blocks of a binary animation (.bclan), little endian. Blocks start with their
/// four-character name and size; AnimShareWriter writes block heads with zero sizes and offsets
/// first and writes them again once known. Names are fixed 24-byte fields, key frames are
/// relative to the tag's start frame.
/// </summary>
internal class BinaryStreamWriter
{
    private const ushort HeaderSize = 0x14;
    private const uint Version = 0x01020000; // 1.2, the layout file version the converter reads
    private const int NameLength = 24;

    private readonly BinaryWriter writer;

    public BinaryStreamWriter(Stream stream)
    {
        this.OutputStream = stream;
        this.writer = EndianBinaryWriter.Create(Toggle.LittleEndian, stream);
    }

    public Stream OutputStream { get; private set; }

    /// <summary>
    /// File header (20 bytes): CLAN, byte-order mark, header size, version, file size, block count
    /// and flags, where bit 0 marks a file converted with the fixed attribute.
    /// </summary>
    public void Write(uint fileSize, ushort blockCount, bool fixedAttribute)
    {
        Tag("CLAN");
        this.writer.Write((ushort)0xFEFF);
        this.writer.Write(HeaderSize);
        this.writer.Write(Version);
        this.writer.Write(fileSize);
        this.writer.Write(blockCount);
        this.writer.Write((ushort)(fixedAttribute ? 1 : 0));
    }

    /// <summary>
    /// pat1 head (32 bytes): tag order, group count, offsets of the tag name and the group names
    /// from the block start, start and end frame, loop flag and padding.
    /// </summary>
    public void Write(ShareGroup shareGroup, uint size, uint nameOffset, uint groupOffset)
    {
        AnimTag tag = shareGroup.GetGroup();
        Head("pat1", size);
        this.writer.Write((ushort)shareGroup.Index);
        this.writer.Write((ushort)tag.group.Length);
        this.writer.Write(nameOffset);
        this.writer.Write(groupOffset);
        this.writer.Write(tag.startFrame);
        this.writer.Write(tag.endFrame);
        this.writer.Write((uint)(tag.animLoop == AnimLoopType.Loop ? 1 : 0));
    }

    /// <summary>A group the tag applies to (24 bytes).</summary>
    public void Write(GroupRef groupRef)
    {
        Name(groupRef.name);
    }

    /// <summary>pah1 head (16 bytes): offset of the share entries from the block start, count, padding.</summary>
    public void Write(AnimShare animShare, uint size, uint infoOffset)
    {
        Head("pah1", size);
        this.writer.Write(infoOffset);
        this.writer.Write((ushort)animShare.animShareInfo.Length);
        this.writer.Write((ushort)0);
    }

    /// <summary>Share entry (48 bytes): source pane name, target group name.</summary>
    public void Write(AnimShareInfo info)
    {
        Name(info.srcPaneName);
        Name(info.targetGroupName);
    }

    /// <summary>
    /// pai1 head (20 bytes): frame count, loop flag, padding, texture file count, entry count and
    /// the offset of the entry offset table from the block start. The texture name offsets (from
    /// the end of this head) and names follow.
    /// </summary>
    public void Write(AnimTargetItem[] entries, SortedList<string, RefRes> refs, AnimTag tag, uint size, uint entryOffset)
    {
        Head("pai1", size);
        this.writer.Write((ushort)tag.FrameSize);
        this.writer.Write((byte)(tag.animLoop == AnimLoopType.Loop ? 1 : 0));
        this.writer.Write((byte)0);
        this.writer.Write((ushort)refs.Count);
        this.writer.Write((ushort)entries.Length);
        this.writer.Write(entryOffset);
    }

    /// <summary>Entry (28 bytes): content name, group count, content type, padding; group offsets follow.</summary>
    public void Write(AnimTargetItem item, byte groupCount)
    {
        Name(item.name);
        this.writer.Write(groupCount);
        this.writer.Write((byte)item.contentType);
        this.writer.Write((ushort)0);
    }

    /// <summary>Group of one animation type (4 bytes): type, target count, padding; target offsets follow.</summary>
    public void Write(AnimationType type, List<AnimTarget> targets)
    {
        this.writer.Write((byte)type);
        this.writer.Write((byte)targets.Count);
        this.writer.Write((ushort)0);
    }

    /// <summary>
    /// Target (4 bytes): what it animates, key kind (0 curve keys of 12 bytes, 1 texture index
    /// keys of 8 bytes, 2 visibility keys of 8 bytes) and key count; the keys follow.
    /// </summary>
    public void Write(AnimTarget target, AnimationType type)
    {
        this.writer.Write((byte)target.target);
        this.writer.Write((byte)(type == AnimationType.TexturePattern ? 1 : type == AnimationType.Visibility ? 2 : 0));
        this.writer.Write((ushort)target.key.Length);
    }

    /// <summary>Curve keys: frame, value, slope.</summary>
    public void Write(Hermite[] keys, int startFrame)
    {
        foreach (Hermite key in keys)
        {
            this.writer.Write(key.frame - startFrame);
            this.writer.Write(key.value);
            this.writer.Write(key.slope);
        }
    }

    /// <summary>Texture pattern keys: frame, index of the key's image in the file's texture list, padding.</summary>
    public void Write(AnimTexPatternTarget target, SortedList<string, RefRes> refs, int startFrame)
    {
        foreach (Hermite key in target.key)
        {
            this.writer.Write(key.frame - startFrame);
            this.writer.Write((ushort)refs.IndexOfKey(target.refRes[(ushort)key.value].name));
            this.writer.Write((ushort)0);
        }
    }

    /// <summary>Visibility keys: frame, 1 when shown or 0, padding.</summary>
    public void Write(AnimVisibilityTarget target, int startFrame)
    {
        foreach (Hermite key in target.key)
        {
            this.writer.Write(key.frame - startFrame);
            this.writer.Write((ushort)(key.value != 0f ? 1 : 0));
            this.writer.Write((ushort)0);
        }
    }

    private void Head(string tag, uint size)
    {
        Tag(tag);
        this.writer.Write(size);
    }

    private void Tag(string tag)
    {
        this.writer.Write(Encoding.ASCII.GetBytes(tag));
    }

    /// <summary>ASCII text in a zero-filled 24-byte field, cut to fit.</summary>
    private void Name(string text)
    {
        byte[] field = new byte[NameLength];
        if (text != null)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            System.Array.Copy(bytes, field, System.Math.Min(bytes.Length, NameLength));
        }
        this.writer.Write(field);
    }
}
