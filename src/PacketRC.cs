/// <summary>
/// Game server result codes of selling equipment (SellItem).
/// </summary>
public enum PacketRC
{
    /// <summary>The piece is worn by a hero (ErrorCode.SellFail).</summary>
    Inventory_SellEquipInTeam = 32,
    /// <summary>The piece is locked.</summary>
    Inventory_SellLockedEquip = 116,
}
