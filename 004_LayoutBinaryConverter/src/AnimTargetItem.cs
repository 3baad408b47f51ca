using System.Collections.Generic;
using VALLELIO.LayoutBinaryConverter.Schema.Clan;

/// <summary>
/// Whether an animated content is a pane or a material; the value indexes the builder's tables.
/// </summary>
public enum AnimContentType
{
    Pane = 0,
    Material = 1,
}

/// <summary>Slots of a pane entry's target lists.</summary>
public enum PaneAnimContentType
{
    PaneSRT = 0,
    Visibility = 1,
    VertexColor = 2,
}

/// <summary>Slots of a material entry's target lists.</summary>
public enum MaterialAnimContentType
{
    MaterialColor = 0,
    TextureSRT = 1,
    TexturePattern = 2,
    IndTextureSRT = 3,
}

/// <summary>
/// One animated pane or material of a tag: its name and, per animation type slot, the targets
/// kept for it (null for a type the content does not use).
/// </summary>
internal class AnimTargetItem
{
    public readonly string name;
    public readonly AnimContentType contentType;
    public readonly List<AnimTarget>[] targets = new List<AnimTarget>[4];

    public AnimTargetItem(AnimContentType contentType, AnimContent content)
    {
        this.contentType = contentType;
        this.name = content.name;
    }

    public List<AnimTarget>[] Targets()
    {
        return this.targets;
    }

    public AnimContentType GetKind()
    {
        return this.contentType;
    }
}

/// <summary>
/// The tag one animation file is written for, with its position among the file's tags.
/// </summary>
internal class ShareGroup
{
    public readonly AnimTag Tag;
    public readonly int Index;

    public ShareGroup(AnimTag tag, int index)
    {
        this.Tag = tag;
        this.Index = index;
    }

    public int FrameSize
    {
        get { return this.Tag.FrameSize; }
    }

    /// <summary>The tag's name, frame range and the groups it applies to.</summary>
    public AnimTag GetGroup()
    {
        return this.Tag;
    }
}
