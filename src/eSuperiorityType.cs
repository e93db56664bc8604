/// <summary>
/// None, Superiority or Inferiority, with None as the zero default.
/// </summary>
public enum eSuperiorityType
{
    None = 0,
    Superiority = 1,
    Inferiority = 2,
}
