/// <summary>
/// Character states numbered from 1, so the default 0 is not a member.
/// </summary>
public enum eStateType
{
    eSTAND = 1,
    eSEARCH = 2,
    eHIT = 3,
    eATTACK = 4,
    eSKILL = 5,
    eCHASE = 6,
    eDISABLE = 7,
}
