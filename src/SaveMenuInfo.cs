using System.Collections.Generic;

/// <summary>
/// Where the player was in the menus before leaving for a battle (to farm a material or hero
/// piece), so that the same menu, hero, equipment slot and selected materials can be restored
/// when the battle ends.
/// </summary>
public class SaveMenuInfo
{
    /// <summary>Menu to return to.</summary>
    public MENUNAME_E m_BeforeMenu = MENUNAME_E.NONE;
    /// <summary>Set when the state was saved and should be restored after the battle.</summary>
    public bool mb_setSaveData;
    /// <summary>The equipment menu was open over the hero menu.</summary>
    public bool mb_ShowEquipMenu;
    /// <summary>Selected hero.</summary>
    public int mi_HeroVnum;
    /// <summary>The material the player went to farm.</summary>
    public int mi_LastMaterialItemVnum;
    /// <summary>Selected equipment slot in the equipment menu.</summary>
    public int mi_SelectEquipSlot = -1;
    /// <summary>Base material picked in the equipment menu.</summary>
    public int mi_BaseMaterialNum;
    /// <summary>Further materials picked, by material index.</summary>
    public List<int> mlst_SelectMaterialIndex = new List<int>();

    /// <summary>Forgets the saved state.</summary>
    public void Init()
    {
        m_BeforeMenu = MENUNAME_E.NONE;
        mb_setSaveData = false;
        mb_ShowEquipMenu = false;
        mi_HeroVnum = 0;
        mi_LastMaterialItemVnum = 0;
        mi_SelectEquipSlot = -1;
        mi_BaseMaterialNum = 0;
        mlst_SelectMaterialIndex.Clear();
    }
}
