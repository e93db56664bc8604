/// <summary>
/// Arcane keeps an orb in the field; orbRemmoveAction ends it (CharObj calls it at the end of a
/// round).
/// </summary>
public class ArcaneObj : CharObj
{
	public BulletBase.removeAction orbRemmoveAction;

	public override void OnRelease()
	{
		if (orbRemmoveAction != null)
		{
			BulletBase.removeAction action = orbRemmoveAction;
			orbRemmoveAction = null;
			action();
		}
	}
}
