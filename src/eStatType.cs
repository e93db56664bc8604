/// <summary>
/// Names of eAbilityType values as the inventory screens use them.
/// </summary>
public static class eStatType
{
    /// <summary>No ability: an empty option slot.</summary>
    public const eAbilityType None = eAbilityType.None;
}
