/// <summary>
/// Byte-sized summon tiers; Special is 0 and therefore the default.
/// </summary>
public enum eSummonType : byte
{
    Special = 0,
    High = 1,
    Normal = 2
}
