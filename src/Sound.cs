/// <summary>
/// Six sound identifiers; CLICK_BUTTON comes first, so it is the default.
/// </summary>
public enum Sound
{
    CLICK_BUTTON,
    CLICK_NUMBER,
    ERASE,
    NOTES_ON,
    NOTES_OFF,
    WIN
}
