using System.Collections.Generic;
using Locus.NetMessage;

/// <summary>
/// The equipment one hero wears, as the server sends it in LordInfo.equipedInven: one
/// SvrEquipInven per slot, keyed by slot number (eCharPartsType).
/// </summary>
public class DicEquiped
{
    public DicEquiped() { equipInfo = new Dictionary<byte, SvrEquipInven>(); }
    [LidParam]
    public virtual Dictionary<byte, SvrEquipInven> equipInfo { get; set; }
}
