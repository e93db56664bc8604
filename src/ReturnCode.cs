/// <summary>
/// Game server result codes (Response.ReturnCode) of the production, material, shop and attendance
/// operations. Held as int constants because callers compare them with the sbyte code both as is and
/// cast to int. The numbers follow ErrorCode where the meaning is the same.
/// </summary>
public static class ReturnCode
{
    /// <summary>Not enough gold (ErrorCode.NotEnoughGold).</summary>
    public const int Less_Money = 8;
    /// <summary>Not enough gold (ErrorCode.NotEnoughGold).</summary>
    public const int NOT_ENOUGH_GOLD = 8;
    /// <summary>Not enough gems (ErrorCode.NotEnoughGem).</summary>
    public const int Less_Gem = 9;
    /// <summary>Missing compose material (ErrorCode.NoMaterial).</summary>
    public const int REINFORCE_NOT_ENOUGH_MATERIAL = 28;
    /// <summary>The reward asked for is not the one on offer (ErrorCode.NotMatchStageInfo).</summary>
    public const int Dismatch_Target_DisplayKey = 39;
    /// <summary>The inventory is full (ErrorCode.MaxSoldierInven).</summary>
    public const int InvenFull = 54;
    /// <summary>The exchange material is not in the inventory (ErrorCode.NoHaveInvenItem).</summary>
    public const int Not_Found_Hero_SoulStone_Exchange_Mat = 65;
    /// <summary>Too few of the exchange material (ErrorCode.NoEnoughItemCount).</summary>
    public const int Less_Hero_SoulStone_Exchange_Mat_Count = 67;
    /// <summary>Every port slot is open already (ErrorCode.OverCount).</summary>
    public const int Exceed_Production_Port_Slot_Count = 69;
    /// <summary>Today's attendance reward was taken already (ErrorCode.AlreadyExist).</summary>
    public const int Already_Completed_Attend = 103;
    /// <summary>Rewards are paused for the weekend maintenance.</summary>
    public const int Weekend_Maintenance_Notice_Message = 106;
}
