/// <summary>
/// A two-state switch where Off is 0 and On is 1; as a byte order, 0 is little endian (the target's
/// order) and 1 is big endian.
/// </summary>
public enum Toggle
{
    Off = 0,
    On = 1,
    LittleEndian = 0,
    BigEndian = 1,
}
