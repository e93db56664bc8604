/// <summary>
/// UI sound indices (into AudioBoxMgr's UI sound list) used by name.
/// </summary>
public static class UISND_Cfg
{
    /// <summary>Plain button touch.</summary>
    public const int TOUCH_002 = 2;
    /// <summary>A hero was obtained from the shop.</summary>
    public const int HERO_GET = 18;
}
