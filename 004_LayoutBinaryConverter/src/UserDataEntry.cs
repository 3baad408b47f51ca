/// <summary>
/// One 12-byte entry of an extended user data block: the name offset, the data offset, the kind
/// and the element (or character) count.
/// </summary>
public class UserDataEntry
{
    public int NameOffset;
    public int DataOffset;
    public UserDataKind Kind;
    public int Count;
}

public enum UserDataKind
{
    String = 0,
    Int = 1,
    Float = 2,
}
