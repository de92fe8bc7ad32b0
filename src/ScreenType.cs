/// <summary>
/// Five screen categories; Any comes first, so it is the default.
/// </summary>
public enum ScreenType
{
    Any,
    Tablet,
    Mobile16x10,
    Mobile16x9,
    Mobile2x1
}
