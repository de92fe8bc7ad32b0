/// <summary>
/// Three orientation choices; Any comes first, so it is the default.
/// </summary>
public enum Orientation
{
    Any,
    Portrait,
    Landscape
}
