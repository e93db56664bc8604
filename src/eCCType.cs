/// <summary>
/// Names for the basic-attack crowd control values of the hero table (heroElement.ccType).
/// </summary>
public static class eCCType
{
	public const BasicCCType CC_NONE = BasicCCType.None;
}
