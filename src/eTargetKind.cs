/// <summary>
/// Targeting kinds numbered 0 to 6; NONE is the zero default.
/// </summary>
public enum eTargetKind
{
    NONE = 0,
    POSITION = 1,
    TARGET = 2,
    RECT = 3,
    ANGLE = 4,
    WIDTH = 5,
    PARTY = 6,
}
