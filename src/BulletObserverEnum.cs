/// <summary>
/// Keys under which skills register their area effects with AOEObserver.
/// </summary>
public static class BulletObserverEnum
{
	public enum BulletObserver
	{
		Common = 0,
		MihoUlt = 1
	}
}
