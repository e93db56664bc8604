using System;

/// <summary>
/// Client state of one town dispatch slot: the dispatched hero (0 when empty), whether its reward
/// can be taken and the absolute TimeManager.realtimeSinceStartup time the dispatch ends.
/// </summary>
public class ProductionTown
{
    public int HeroID;
    public bool Reward;
    public float RemainTime;
}
