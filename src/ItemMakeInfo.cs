using System;

/// <summary>
/// One ingredient of a recipe: the material item's vnum and how many of it are used.
/// </summary>
[Serializable]
public class ItemMakeInfo
{
    public int materialID;
    public int quantity;
}
