/// <summary>
/// Soul stone grades; grades start at 1 (Normal).
/// </summary>
public enum SoulStoneProb
{
    IndexNormal = 1,
}
