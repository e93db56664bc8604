/// <summary>
/// User kind: None (0) or Guest (1).
/// </summary>
public enum eUserType
{
    None = 0,
    Guest = 1,
}
