/// <summary>
/// Reward grade: Lose is 0, Normal is 1 and Perfect is 2.
/// </summary>
public enum eRewardType
{
    Lose = 0,
    Normal = 1,
    Perfect = 2,
}
