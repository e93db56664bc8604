/// <summary>
/// Placement names for a skill effect's posType: SELF shows it on the carrier's centre.
/// </summary>
public static class emEffectBoneType
{
	public const eEffectFirePos SELF = eEffectFirePos.center;
}
