/// <summary>
/// Marks a helpful buff; BuffCastChecker.IsDeniedCastBuff checks whether a fighter takes it.
/// </summary>
public interface iBuff
{
}
