/// <summary>
/// Seven channel layout values, Layout0 to Layout6, each numbered by its own suffix.
/// </summary>
public enum ChannelLayout
{
    Layout0 = 0,
    Layout1 = 1,
    Layout2 = 2,
    Layout3 = 3,
    Layout4 = 4,
    Layout5 = 5,
    Layout6 = 6,
}
