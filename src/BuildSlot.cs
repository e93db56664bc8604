/// <summary>
/// Adventure maps that unlock village buildings, by map number.
/// </summary>
public static class BuildSlot
{
    public const int VillageAltar_1001 = 1001;
}
