using System;

/// <summary>
/// Level bonus of a hero story stage: its enemies stand Level levels above the lord.
/// </summary>
[Serializable]
public class HeroStoryRewardGoldElement
{
    public int Level;
}
