/// <summary>
/// A buff, identified by BuffIndex, that can be removed on request.
/// </summary>
public interface iRemoveAbleBuff
{
    int BuffIndex { get; }
    void RemoveBuff();
}
