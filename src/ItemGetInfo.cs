using System;

/// <summary>
/// One place where a hero or an item can be won: the kind of stage and the stage number, whose
/// leading digits are the map number (for example stage 100103 lies on map 1001).
/// </summary>
[Serializable]
public class ItemGetInfo
{
    public eStageType StageType;
    public int TargetStage;
}
