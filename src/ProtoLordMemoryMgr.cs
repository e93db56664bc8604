using System;
using UnityEngine;

/// <summary>
/// Holds the lord memory table; lives on the prefab PlanData/ProtoLordMemoryMgr, which
/// EpicTales.LoadMgrData instantiates under EpicTales.
/// </summary>
public class ProtoLordMemoryMgr : MonoBehaviour
{
    public IntLordMemoryElementDic lordMemoryElementDic = new IntLordMemoryElementDic();
}
