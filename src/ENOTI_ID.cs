/// <summary>
/// Ids of local notifications.
/// </summary>
public enum ENOTI_ID
{
    MineCanStart = 1,
}
