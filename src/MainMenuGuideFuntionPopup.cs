/*
 * Shows a guide popup whose message comes from a translated string id and whose link opens the
 * menu that matches the guide kind. SettingPopup must run first, because ClickLink reads the
 * GuideInfo stored there; ClickClose hands closing to the main menu button manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuGuideFuntionPopup : MonoBehaviour
{
	public Text mt_Msg;
    GuideInfo m_GuideInfo;
    public void SettingPopup(GuideInfo info)
    {
        m_GuideInfo = info;
        mt_Msg.text = Translation.GetStr(m_GuideInfo.mi_MsgId);
    }

    public void ClickLink()
    {
        switch (m_GuideInfo.m_GuideKind)
        {
            // The daily guide opens the achievement menu already filtered to daily achievements.
            case AlramGuide_E.Day:
                UIManager.s_Instance.ShowMenu(MENUNAME_E.AchievementMenu);
                UIManager.s_Instance.m_AchievementMenu.SettingMenu();
                UIManager.s_Instance.m_AchievementMenu.AchievementInitSetting(AchievementType_E.Daily, true);
                break;
            // All hero-growth guide kinds open hero selection for the hero given by mi_HeroVnum.
            case AlramGuide_E.Evolution:
            case AlramGuide_E.WakeUp:
            case AlramGuide_E.EquipReinforce:
            case AlramGuide_E.SkillLevelUp:
            case AlramGuide_E.LevelUp:
            case AlramGuide_E.Training:
            case AlramGuide_E.SoulStone:
                UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
                BaseObj baseobj = EpicTales.s_Instance.baseObjDic[m_GuideInfo.mi_HeroVnum];

                // Heroes with a grade above 0 are listed under owned heroes, and others under
                // avatars; both lists are sorted by power.
                if (baseobj.m_iGrade > 0)
                    UIManager.s_Instance.m_HeroSelectCanvas.SetSort(HeroPlaceHeroSelectCell_E.Have, HeroSelectSort_E.Pow);
                else
                    UIManager.s_Instance.m_HeroSelectCanvas.SetSort(HeroPlaceHeroSelectCell_E.Avatar, HeroSelectSort_E.Pow);

                // Equipment reinforcement jumps to the hero's stored equipment slot; the other
                // kinds select the hero and open the stored sub menu.
                if (m_GuideInfo.m_GuideKind == AlramGuide_E.EquipReinforce)
                {
                    UIManager.s_Instance.m_HeroSelectCanvas.SelectEquip(true, baseobj.heroElement, m_GuideInfo.mi_HeroEquipSlot);
                }
                else
                {
                    UIManager.s_Instance.m_HeroSelectCanvas.SelectHero(true, baseobj.heroElement);
                    UIManager.s_Instance.m_HeroPlaceMenu.RightSubMenu(m_GuideInfo.m_HeroPlaceSubMenu);
                }
                break;
        }
    }

    /// <summary>
    /// Closing is routed through MainMenuBtnManager instead of being handled here.
    /// </summary>
    public void ClickClose()
    {
        MainMenuBtnManager.sInstance.ClickHideGuide();
    }
}
