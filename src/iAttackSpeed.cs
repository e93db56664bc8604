/// <summary>
/// Marks a buff that changes its carrier's attack speed.
/// </summary>
public interface iAttackSpeed
{
}
