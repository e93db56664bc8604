/// <summary>
/// Direction of a held +/- button in the item count popup.
/// </summary>
public enum DirValue_E
{
    Plus = 0,
    Minus = 1,
}
