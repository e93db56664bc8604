/// <summary>
/// Numbers of fighters that the battle code treats specially.
/// </summary>
public enum eHeroVnum
{
	/// <summary>Casanova, whose active skill aims freely.</summary>
	Hero1204 = 1204
}
