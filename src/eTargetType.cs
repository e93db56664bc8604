/// <summary>
/// Thirty-two target selection rules numbered 0 to 31 with no gaps. There is no none member, so the
/// zero default is NEARENEMY.
/// </summary>
public enum eTargetType
{
    NEARENEMY = 0,
    SELF = 1,
    ALLENEMY = 2,
    RANDOM = 3,
    ENEMYCENTER = 4,
    PARTY = 5,
    CENTER = 6,
    ONEALLY = 7,
    NEARONERANDOM = 8,
    HPLOWALLY = 9,
    MANAMAXENEMY = 10,
    HPLOWENEMY = 11,
    HPMAXANDLOWALLY = 12,
    FARENEMY = 13,
    RANDOM8 = 14,
    HPLOWENEMY3 = 15,
    NEARRANDOM3 = 16,
    FARRANDOMCOUNT = 17,
    NEARGOODBUFF = 18,
    NEARLONGENEMY = 19,
    LONGALLY = 20,
    SHORTALLY = 21,
    RANDOMCOUNT = 22,
    LONGENEMY = 23,
    ALLYCENTER = 24,
    RANGEENEMY = 25,
    RANGEALLY = 26,
    RANGERANDOMCOUNT = 27,
    SHORTONEALLYRANDOM = 28,
    ALLDEVIL = 29,
    RANDOMALLY = 30,
    RANDOMDEVILONE = 31,
}
