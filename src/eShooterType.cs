/// <summary>
/// Shooter kinds numbered 0 to 8; None is 6, so the zero default is Attack.
/// </summary>
public enum eShooterType
{
    Attack = 0,
    Final = 1,
    Active = 2,
    Auto1 = 3,
    Auto2 = 4,
    Auto3 = 5,
    None = 6,
    Party = 7,
    Passive = 8,
}
