using System;

/// <summary>
/// Row type of the lord memory table (IntLordMemoryElementDic). No game code reads a memory row
/// yet, so it holds no fields.
/// </summary>
[Serializable]
public class MemoryElement
{
}
