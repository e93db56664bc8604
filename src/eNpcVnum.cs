/// <summary>
/// Numbers of the summoned Earth Dragon's parts (summons without AI that are removed at the end
/// of a round).
/// </summary>
public enum eNpcVnum
{
	Earth_Dragon_ss = 1119,
	Earth_Dragon_bottom = 1120,
	Earth_Dragon_head = 1121
}
