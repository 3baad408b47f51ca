/// <summary>
/// One 12-byte entry of an extended user data block: a is the name offset, b the data offset,
/// c the kind and d the element (or character) count.
/// </summary>
public class UserDataEntry
{
    public int a;
    public int b;
    public UserDataKind c;
    public int d;
}

public enum UserDataKind
{
    String = 0,
    Int = 1,
    Float = 2,
}
