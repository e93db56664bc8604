using System;

/// <summary>
/// Client state of the magic society, filled from SvrProductionMagicSociety. mf_ProductionTime is
/// the absolute TimeManager.realtimeSinceStartup time the current making ends, and
/// mf_StartProductionTime the full length of that making (0 when nothing is being made).
/// ml_UseMakeItemSlot has one bit per recipe slot that has been unlocked by making it once.
/// </summary>
public class ProductionMagicSociety
{
    public int mi_Vnum;
    public int mi_UseMakeCount;
    public long ml_UseMakeItemSlot;
    public float mf_ProductionTime;
    public float mf_StartProductionTime;

    /// <summary>
    /// True when the bit of recipe slot idx is set. The slot is masked to 0..63 like
    /// SvrProductionMagicSociety.SetUseMakeItemSlot.
    /// </summary>
    public bool IsUseMakeItem(int idx)
    {
        long bit = 1L << (idx & 0x3f);
        return (ml_UseMakeItemSlot & bit) == bit;
    }
}
