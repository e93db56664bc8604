using System;

/// <summary>
/// Row type of IntEquipOptionPackageElementDic. No game code reads a package row, so it holds
/// no fields.
/// </summary>
[Serializable]
public class EquipOptionPackageElement
{
}
