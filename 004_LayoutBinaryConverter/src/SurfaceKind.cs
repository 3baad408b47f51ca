/// <summary>
/// The members carry only their numeric values 0 to 8.
/// </summary>
public enum SurfaceKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
    Kind8 = 8,
}
