/// <summary>
/// Rok Tau.
/// </summary>
public class RokTauObj : CharObj
{
}
