using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dungeons: gold dungeon (map 2001), giant dungeon (2002) and the weekday dungeons (2003 and
/// up, each open on certain days). One dungeon is selected at a time; its stages are the
/// difficulty levels. Entering a stage needs a try of that dungeon's kind, the lord level of the
/// stage and an open day; extra tries are bought with gems (SkillGemBuyPopup).
/// </summary>
public class DungeonMenu : UIMenu
{
    public Text mt_DungeonList;
    public Text mt_DungeonName;
    public Text mt_DungeonDesc;
    public Image mi_DungeonIcon;
    public Text mt_Count;
    public Text mt_CountTime;
    public Text mt_StageList;
    public GameObject mg_Closed;

    /// <summary>
    /// The selected dungeon; SkillGemBuyPopup reads its MapNum to know which tries to buy.
    /// </summary>
    [System.NonSerialized]
    public DungeonElement dungeonElement;

    List<int> mlst_MapKeys = new List<int>();

    public void SettingMenu(DungeonType type)
    {
        mlst_MapKeys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic.Keys);
        mlst_MapKeys.Sort();

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < mlst_MapKeys.Count; i++)
        {
            DungeonElement de = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[mlst_MapKeys[i]];
            sb.AppendFormat("{0}. {1}{2}", i + 1, Translation.GetStr(de.MapNameID), IsOpenToday(de) ? string.Empty : " (X)");
            if (i < mlst_MapKeys.Count - 1)
                sb.Append('\n');
        }
        mt_DungeonList.text = sb.ToString();

        // A kind picks its dungeon; None keeps the one selected before, or the first open one.
        DungeonElement select = null;
        switch (type)
        {
            case DungeonType.Gold:
                select = GetDungeon(2001);
                break;
            case DungeonType.Giant:
                select = GetDungeon(2002);
                break;
            case DungeonType.Week:
                for (int i = 0; i < mlst_MapKeys.Count && select == null; i++)
                {
                    DungeonElement de = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[mlst_MapKeys[i]];
                    if (de.MapNum > 2002 && IsOpenToday(de))
                        select = de;
                }
                break;
        }
        if (select == null)
            select = dungeonElement;
        if (select == null && mlst_MapKeys.Count > 0)
            select = EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[mlst_MapKeys[0]];

        if (select != null)
            SelectDungeon(select);
    }

    DungeonElement GetDungeon(int mapNum)
    {
        if (EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic.ContainsKey(mapNum))
            return EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[mapNum];
        return null;
    }

    static bool IsOpenToday(DungeonElement de)
    {
        int day = EpicTales.s_Instance.m_IntervalWeek;
        return de.OpenDay == null || de.OpenDay.Count <= day || de.OpenDay[day];
    }

    /// <summary>
    /// Tries left of the dungeon's kind and the refill wait, by map number.
    /// </summary>
    static void GetCount(DungeonElement de, out int count, out int max, out float time)
    {
        EpicTales tales = EpicTales.s_Instance;
        if (de.MapNum == 2001)
        {
            count = tales.m_iDungeonGold; max = tales.m_iBasicDungeonGold; time = tales.m_fDungeonGoldTime;
        }
        else if (de.MapNum == 2002)
        {
            count = tales.m_iDungeonGiant; max = tales.m_iBasicDungeonGiant; time = tales.m_fDungeonGiantTime;
        }
        else
        {
            count = tales.m_iDungeonWeek; max = tales.m_iBasicDungeonWeek; time = tales.m_fDungeonWeekTime;
        }
    }

    public void SelectDungeon(DungeonElement de)
    {
        dungeonElement = de;

        mt_DungeonName.text = Translation.GetStr(de.MapNameID);
        mt_DungeonDesc.text = Translation.GetStr(de.MapDescID);
        mi_DungeonIcon.sprite = EpicTales.s_Instance.getDungeonIcon(de.MapIcon);
        mg_Closed.SetActive(!IsOpenToday(de));

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < de.stageElement.Count; i++)
        {
            StageElement se = de.stageElement[i];
            sb.AppendFormat("{0}. {1} (Lv.{2})", i + 1, Translation.GetStr(se.StageNameID), se.RequireLv);
            if (i < de.stageElement.Count - 1)
                sb.Append('\n');
        }
        mt_StageList.text = sb.ToString();

        RefreshCount();
    }

    void Update()
    {
        if (dungeonElement != null && EpicTales.s_Instance != null)
            RefreshCount();
    }

    void RefreshCount()
    {
        int count, max;
        float time;
        GetCount(dungeonElement, out count, out max, out time);
        mt_Count.text = string.Format("{0}/{1}", count, max);
        mt_CountTime.text = count >= max ? "MAX" : EpicTales.s_Instance.RemainTimeToString3((int)Mathf.Max(0f, time));
    }

    /// <summary>
    /// Selects the dungeon at a list position (sorted map numbers).
    /// </summary>
    public void ClickDungeon(int idx)
    {
        if (idx < 0 || idx >= mlst_MapKeys.Count)
            return;
        SelectDungeon(EpicTales.s_Instance.m_protoDataMgr.dungeonElementDic[mlst_MapKeys[idx]]);
    }

    /// <summary>
    /// Enters a difficulty of the selected dungeon: the stage is set as the battle stage and the
    /// party selection opens.
    /// </summary>
    public void ClickStage(int idx)
    {
        if (dungeonElement == null || idx < 0 || idx >= dungeonElement.stageElement.Count)
            return;

        if (!IsOpenToday(dungeonElement))
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(119));
            return;
        }

        StageElement se = dungeonElement.stageElement[idx];
        if (se.RequireLv > EpicTales.s_Instance.m_iLordLevel)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup, false);
            UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(396), se.RequireLv));
            return;
        }

        int count, max;
        float time;
        GetCount(dungeonElement, out count, out max, out time);
        if (count <= 0)
        {
            ClickBuyCount();
            return;
        }

        EpicTales.s_Instance.stageInfo.SetStageInfo(dungeonElement.MapNum, se.StageNum);
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.NineUnitSelectPopup, false);
        UIManager.s_Instance.m_NineUnitSelectPopup.SettingPopup();
    }

    public void ClickBuyCount()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.SkillGemBuyPopup, false);
        UIManager.s_Instance.m_SkillGemBuyPopup.SettingPopup(false);
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.DungeonMenu);
    }
}
