/*
 * Fills one list cell naming a stage where a material can be obtained, and sends the player there
 * when the cell is clicked. OnVisible passes a MaterialGetStageCellInfo to SettingCell, which
 * stores its fields. For Dungeon and Adventure stages only, SettingCell derives the map number
 * from TargetStage, looks up the stage and sets the name, icon and mg_Alram indicator.
 * ClickGoStage uses the stored map number, stage element and root menu to record the menu to
 * return to and attempt entry. On success it passes the needed material count to
 * m_NineUnitSelectPopup.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialGetStageCell : MonoBehaviour
{

    #region PublicFields
    public Image mi_StageIcon;
    public Text mt_StageName;
    public GameObject mg_Alram;
    #endregion

    #region PrivateFields
    private int mi_Index;
    private ItemGetInfo m_ItemGetInfo;
    private StageElement m_StageElement;
    private DungeonElement m_DungeonElement;
    /// <summary>
    /// Set only for Dungeon and Adventure stages; ClickGoStage passes it to the dungeon and stage
    /// calls.
    /// </summary>
    private int mi_MapNum;
    private MENUNAME_E m_RootMenu;
    private eStageType m_StageType;
    /// <summary>
    /// Forwarded to m_NineUnitSelectPopup only after a successful stage entry.
    /// </summary>
    private int mi_NeedMaterialCount;
    #endregion


    public void OnVisible(MaterialGetStageCellInfo info)
    {
        SettingCell(info);
    }

    // 셀 세팅
    private void SettingCell(MaterialGetStageCellInfo info)
    {
        this.mi_NeedMaterialCount = info.mi_NeedMaterialCount;
        this.mi_Index = info.mi_Index;
        this.m_ItemGetInfo = info.m_ItemGetInfo;
        this.m_RootMenu = info.RootMenu;

        string sa_MapNum = string.Empty;
        this.m_StageType = this.m_ItemGetInfo.StageType;
        switch(this.m_StageType)
        {
            // HeroStory and Arena cells leave the name, icon and alarm untouched.
            case eStageType.HeroStory:
                break;
            case eStageType.Dungeon:
                // The map number is the first four characters of TargetStage's decimal text:
                // 123456 gives "1234" and then 1234. A TargetStage with fewer than four digits
                // makes the indexer throw.
                for( int i = 0; i < 4; i++ )
                {
                    sa_MapNum += this.m_ItemGetInfo.TargetStage.ToString()[i];
                }
                this.mi_MapNum = int.Parse(sa_MapNum);
                // Expects the map number to exist in dungeonElementDic. GetStageElement may return
                // null, which is handled below.
                this.m_DungeonElement = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[this.mi_MapNum];
                this.m_StageElement = m_DungeonElement.GetStageElement(this.m_ItemGetInfo.TargetStage);
                if (this.m_StageElement != null)
                {
                    mt_StageName.text = Translation.GetStr(this.m_StageElement.StageNameID);
                }
                else
                {
                    mt_StageName.text = "StageElement Null";
                }
                if(this.mg_Alram != null)
                {
                    int dungeonCnt = EpicTales.s_Instance.GetDungeonCnt(this.m_DungeonElement.MapNum);
                    // The alarm turns on only when the stage exists, the lord level meets
                    // RequireLv, GetDungeonCnt is above zero, and OpenDay is true for the current
                    // m_IntervalWeek entry.
                    if (this.m_StageElement != null && this.m_StageElement.RequireLv <= EpicTales.s_Instance.m_iLordLevel
                    && dungeonCnt > 0
                    && this.m_DungeonElement.OpenDay[(int)EpicTales.s_Instance.m_IntervalWeek])
                    {
                        // Some maps also require a particular normal adventure stage to be cleared
                        // before the alarm shows. Every map number above 2002 shares one
                        // requirement.
                        if (this.m_DungeonElement.MapNum == 2001 && !EpicTales.s_Instance.GetNormalAdventureClear(1002, 100201))
                        {
                            this.mg_Alram.SetActive(false);
                        }
                        else if (this.m_DungeonElement.MapNum == 2002 && !EpicTales.s_Instance.GetNormalAdventureClear(1002, 100203))
                        {
                            this.mg_Alram.SetActive(false);
                        }
                        else if (this.m_DungeonElement.MapNum > 2002 && !EpicTales.s_Instance.GetNormalAdventureClear(1003, 100309))
                        {
                            this.mg_Alram.SetActive(false);
                        }
                        else
                        {
                            this.mg_Alram.SetActive(true);
                        }
                    }
                    else
                    {
                        this.mg_Alram.SetActive(false);
                    }
                }
                // Dungeon cells hide the stage icon; Adventure cells set its sprite instead.
                this.mi_StageIcon.gameObject.SetActive(false);
                break;
            case eStageType.Arena:
                break;
            case eStageType.Adventure:
                for (int i = 0; i < 4; i++)
                {
                    sa_MapNum += this.m_ItemGetInfo.TargetStage.ToString()[i];
                }
                this.mi_MapNum = int.Parse(sa_MapNum);
                this.m_StageElement = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[this.mi_MapNum].GetStageElement(this.m_ItemGetInfo.TargetStage);

                if (this.m_StageElement != null)
                {
                    mt_StageName.text = Translation.GetStr(this.m_StageElement.StageNameID);
                }
                else
                {
                    mt_StageName.text = "StageElement Null";
                }
                if(this.mg_Alram != null)
                {
                    // For adventure stages, the alarm marks a stage whose GetAdventureClear result
                    // is eStarCountType.Empty.
                    if(this.m_StageElement != null && EpicTales.s_Instance.GetAdventureClear(this.mi_MapNum, this.m_StageElement.StageNum) == eStarCountType.Empty)
                    {
                        this.mg_Alram.SetActive(true);
                    }
                    else
                    {
                        this.mg_Alram.SetActive(false);
                    }
                }
                this.mi_StageIcon.sprite = EpicTales.s_Instance.getActIcon(this.mi_MapNum);
                break;
        }
    }

    // 해당 스테이지로 이동
    public void ClickGoStage()
    {
        // Other root menus leave m_BeforeMenu unchanged.
        if (this.m_RootMenu == MENUNAME_E.HeroEquipMenu)
        {
            EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu = MENUNAME_E.HeroEquipMenu;
        }
        else if(this.m_RootMenu == MENUNAME_E.InventoryMenu)
        {
            EpicTales.s_Instance.m_SaveMenuInfo.m_BeforeMenu = MENUNAME_E.InventoryMenu;
        }

        if(this.m_StageType == eStageType.Dungeon)
        {
            // Relies on SettingCell having found a stage element. When DoPlayDungeonCheck refuses,
            // translated notice 508 is shown and the count is not passed on.
            if(!UIManager.s_Instance.DoPlayDungeonCheck(this.mi_MapNum, this.m_StageElement.StageNum, false))
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(508));
                return;
            }
        }
        else
        {
            // Only Adventure cells set a map and stage for the stage call; HeroStory and Arena
            // cells get the notice instead.
            if(this.m_StageType != eStageType.Adventure || !UIManager.s_Instance.CallStageByNumber(this.mi_MapNum, this.m_StageElement.StageNum, false))
            {
                UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
                UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(183));
                return;
            }
        }
        // Reached only after the dungeon check or the stage call succeeded.
        UIManager.s_Instance.m_NineUnitSelectPopup.SetNeedMaterialCount(this.mi_NeedMaterialCount);
    }
}
/// <summary>
/// Data handed to OnVisible; SettingCell copies each of its fields into the cell.
/// </summary>
public class MaterialGetStageCellInfo
{
    public int mi_Index;
    public ItemGetInfo m_ItemGetInfo;
    public MENUNAME_E RootMenu;
    public int mi_NeedMaterialCount;
}
