/// <summary>
/// Story kinds numbered 0 to 3; Tale is the zero default.
/// </summary>
public enum eStoryType
{
    Tale = 0,
    Normal = 1,
    Troop = 2,
    Hero = 3,
}
