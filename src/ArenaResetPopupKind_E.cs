/// <summary>
/// What the reset popup refills: the arena challenge count.
/// </summary>
public enum ArenaResetPopupKind_E
{
    Arena = 0,
}
