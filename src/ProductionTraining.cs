using System;

/// <summary>
/// Client state of one training school slot, filled from SvrProductionTraining. RemainTime is the
/// absolute TimeManager.realtimeSinceStartup time the training ends when positive, and the
/// server's raw value (0 or less) when no timer runs. ProductTime is the training length.
/// </summary>
public class ProductionTraining
{
    public int Slot;
    public int Grade;
    public int HeroID;
    public int Point;
    public int UsePoint;
    public int Status;
    public bool LockOpen;
    public float RemainTime;
    public float ProductTime;
}
