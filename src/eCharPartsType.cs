/// <summary>
/// Equipment slots of a hero; MAX is the number of slots (BaseObj.equipSlot).
/// </summary>
public enum eCharPartsType
{
    MAX = 4,
}
