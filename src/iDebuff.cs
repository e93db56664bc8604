/// <summary>
/// A debuff that exposes a bool dispel check.
/// </summary>
public interface iDebuff
{
    bool CheckDispel();
}
