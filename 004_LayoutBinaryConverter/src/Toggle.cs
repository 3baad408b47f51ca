/// <summary>
/// A two-state switch where Off is 0 and On is 1.
/// </summary>
public enum Toggle
{
    Off = 0,
    On = 1,
}
