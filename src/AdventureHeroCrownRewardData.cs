using System;

/// <summary>
/// Entry type of AdventureHeroCrownRewardElement.HeroCrownDataList. No game code reads an
/// entry, so it holds no fields.
/// </summary>
[Serializable]
public class AdventureHeroCrownRewardData
{
}
