/// <summary>
/// Returns whether the cancel state holds, given the bIsNew flag.
/// </summary>
public interface iCancelTrigger
{
    bool CheckCancelState(bool bIsNew);
}
