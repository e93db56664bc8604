/*
 * Fills every field from the hero table row for vnum, then picks level and grade from the player's
 * own hero entry if one exists at grade above 0, or falls back to the table's start grade;
 * HidePopup closes the popup through UIManager by its popup name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Large preview of a hero or its avatar: full picture, name, class, race and rank, with the
/// grade and level when the player owns it.
/// </summary>
public class HeroViewPopup : UIPopup
{
    public Image mi_HeroPic;
    public Image mi_Class;
    public Image mi_Race;
    public Image mi_Rank;
    public Text mt_HeroName;
    public Text mt_Level;
    public Text mt_Grade;
    public Text mt_ViewType;

    public void SettingPopup(int vnum, ViewType_e viewType)
    {
        HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[vnum];

        mi_HeroPic.sprite = EpicTales.s_Instance.getHeroPic(he.heroIcon);
        mi_Class.sprite = EpicTales.s_Instance.getHeroClassIcon(he.heroClass);
        mi_Race.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(he.heroRace);
        mi_Rank.sprite = EpicTales.s_Instance.getHeroRankIcon(he.heroRank);
        mt_HeroName.text = Translation.GetStr(he.heroNameID);
        // Shows the enum member's name as written, not a translated string.
        mt_ViewType.text = viewType.ToString();

        // An entry at grade 0 counts as not owned, so it shows the start grade and no level.
        if (EpicTales.s_Instance.baseObjDic.ContainsKey(vnum) && EpicTales.s_Instance.baseObjDic[vnum].m_iGrade > 0)
        {
            BaseObj bo = EpicTales.s_Instance.baseObjDic[vnum];
            mt_Level.text = string.Format("Lv.{0}", bo.m_iHeroLevel);
            mt_Grade.text = bo.m_iGrade.ToString();
        }
        else
        {
            mt_Level.text = string.Empty;
            mt_Grade.text = he.startGrade.ToString();
        }
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroViewPopup);
    }
}
