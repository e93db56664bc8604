/// <summary>
/// Equipment slots of a hero; MAX is the number of slots (BaseObj.equipSlot): three pieces, the worn legend
/// piece (3) and the kept legend piece (4).
/// </summary>
public enum eCharPartsType
{
    MAX = 5,
}
