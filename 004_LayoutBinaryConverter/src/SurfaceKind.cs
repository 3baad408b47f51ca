/// <summary>
/// The kind of an input file, from its extension (LayoutFileUtil.GetLayoutKind).
/// </summary>
public enum SurfaceKind
{
    Unknown = 0,
    BinaryLayout = 1,
    Animation = 2,
    PaneAnimation = 3,
    VisibilityAnimation = 4,
    AreaAnimation = 5,
    MaterialAnimation = 6,
    ArchiveBinaryLayoutTag = 7,
    ArchiveAnimationTag = 8,
}
