/*
 * Drives the main menu's package, guide and quest buttons, and exposes itself through a static
 * sInstance set in Awake. SettingGuide builds a list with at most one GuideInfo per AlramGuide_E
 * kind; each hero-based kind takes the first hero, in HeroSelectSort_E.Pow order, whose notify
 * check passes, and the guide button and alarm are shown when the list is not empty. ClickGuideBtn
 * opens the popup for the entry at mi_GuideIndex, and ClickHideGuide steps past that entry and
 * hides the button once every entry has been passed. SetQuestAlarm, run on each enable, hides the
 * quest button after the last quest and otherwise lights the alarm when the next quest's progress
 * is full.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

/// <summary>
/// One guide entry: its kind and message id, plus, for hero kinds, the hero vnum, the submenu to
/// open and, for equipment, the first flagged slot.
/// </summary>
[SerializeField]
public class GuideInfo
{
    public AlramGuide_E m_GuideKind;
    public int mi_MsgId;
    public int mi_HeroVnum;
    public int mi_HeroEquipSlot;
    public HeroPlaceRightMenu_E m_HeroPlaceSubMenu;
}

public class MainMenuBtnManager : MonoBehaviour 
{
	public static MainMenuBtnManager sInstance = null;	//static 변수

    public GameObject packageBtn;
    public GameObject packageNotiObj;

    public GameObject mg_GuideBtn;
    public GameObject mg_GuideAlram;
    public MainMenuGuideFuntionPopup m_MainMenuGuideFuntionPopup;

    public Image questBtn;
    public GameObject questAlarm;
    public QuestPopup m_questPopup;

    public Sprite openQuestIcon;
    public Sprite closeQuestIcon;

    public MainBannerManager rollingBannerMgr;

    /// <summary>
    /// One flag per kind below MaxCnt; a kind whose flag is set has already been added, and
    /// SettingGuide skips it on this call and on every later call.
    /// </summary>
    private bool[] mb_InfoSetState;
    /// <summary>
    /// Index of the entry ClickGuideBtn shows; ClickHideGuide advances it.
    /// </summary>
    private int mi_GuideIndex;
    private bool mb_SetShowGuide;
    private List<GuideInfo> mlst_Guide = new List<GuideInfo>();

    void Awake()
    {
        sInstance = this; 
        mb_InfoSetState = new bool[(int)AlramGuide_E.MaxCnt];
        // The quest popup starts hidden, so the first ClickQuestBtn opens it.
        m_questPopup.HidePopup();
    }

    void Start ()
    {
	}

    private void OnEnable()
    {
        SetQuestAlarm();
    }

    public void ClickNotificationBtn()
    {
        if (Application.isEditor)
        {
            return;
        }
    }

    public void ClickPackageBtn()
    {
        // Find Shop Menu
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
        // shopType is set before SettingMenu, the same order the package banner uses.
        UIManager.s_Instance.m_ShopMenu.shopType = ShopType.Package;
        UIManager.s_Instance.m_ShopMenu.SettingMenu();
    }

    public void ClickGuideBtn()
    {
        m_MainMenuGuideFuntionPopup.gameObject.SetActive(true);
        // Reads mlst_Guide at mi_GuideIndex, so the index must be below the list count;
        // ClickHideGuide hides the button once the index reaches the end.
        m_MainMenuGuideFuntionPopup.SettingPopup(mlst_Guide[mi_GuideIndex]);
    }

    public void ClickHideGuide()
    {
        // Each hide moves to the next entry; with 2 entries, the second hide makes the index 2,
        // which hides the button and the alarm.
        mi_GuideIndex++;

        if (mi_GuideIndex >= mlst_Guide.Count)
        {
            mg_GuideBtn.SetActive(false);
            mg_GuideAlram.SetActive(false);
        }

        m_MainMenuGuideFuntionPopup.gameObject.SetActive(false);
    }

    private void SettingGuide()
    {
        mlst_Guide.Clear();

        // Sorting first means each hero-based kind picks the first qualifying hero in this order.
        EpicTales.s_Instance.SortSelectHeroBaseObjList(HeroSelectSort_E.Pow);

        List<BaseObj> lstHeroBaseObj = EpicTales.s_Instance.mlst_BaseObj;

        // Walks every kind from Day up to MaxCnt; one fresh GuideInfo is made per kind and added
        // only on a match.
        for (AlramGuide_E i = AlramGuide_E.Day; i < AlramGuide_E.MaxCnt; ++i)
        {
            GuideInfo info = new GuideInfo();
            info.m_GuideKind = i;

            switch (info.m_GuideKind)
            {
                case AlramGuide_E.Day:
                    {
                        // Day adds its entry when any Daily achievement has an iRewardStep of 0 or
                        // less.
                        if (mb_InfoSetState[(int)info.m_GuideKind])
                        {
                            break;
                        }

                        info.mi_MsgId = 525;

                        List<int> taskKeys = new List<int>(EpicTales.s_Instance.m_protoDataMgr.achievementElementDic.Keys);

                        for (int k = 0; k < taskKeys.Count; ++k)
                        {
                            AchievementElement element = EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[taskKeys[k]];
                            int id = element.Vnum;

                            AchievementElement achieveElement = EpicTales.s_Instance.m_protoDataMgr.achievementElementDic[id];

                            if (achieveElement.MissionType != AchievementType_E.Daily)
                            {
                                continue;
                            }

                            if (achieveElement.iRewardStep <= 0)
                            {
                                mb_InfoSetState[(int)info.m_GuideKind] = true;
                                mlst_Guide.Add(info);
                                break;
                            }
                        }
                    }
                    break;
                case AlramGuide_E.EquipReinforce:
                    // Each hero loop stops after the first matching hero, because the flag set on
                    // a match makes the next iteration break.
                    for (int j = 0; j < lstHeroBaseObj.Count; ++j)
                    {
                        BaseObj baseObj = lstHeroBaseObj[j];

                        if (mb_InfoSetState[(int)info.m_GuideKind])
                        {
                            break;
                        }

                        // mi_MsgId is written even for heroes that do not match; only a matched
                        // info is added to the list.
                        info.mi_MsgId = 526;

                        if (EpicTales.s_Instance.m_InfoNotifyData.getHeroAllPartyEquipNotify(baseObj.m_iVnum))
                        {
                            info.mi_HeroVnum = baseObj.m_iVnum;
                            info.m_HeroPlaceSubMenu = HeroPlaceRightMenu_E.HeroInfo;

                            List<bool> lst = EpicTales.s_Instance.m_InfoNotifyData.getProtoHeroNotify(baseObj.m_iVnum).getState(NotifyType_e.EquipUpgrade);

                            // slot ends as the first index flagged for EquipUpgrade, or -1 if none
                            // is; for example, [false, true, true] gives 1.
                            int slot = -1;
                            for (int k = 0; k < lst.Count; ++k)
                            {
                                if (lst[k] && slot == -1)
                                {
                                    slot = k;
                                }
                            }

                            info.mi_HeroEquipSlot = slot;

                            mb_InfoSetState[(int)info.m_GuideKind] = true;
                            mlst_Guide.Add(info);
                        }
                    }

                    break;
                case AlramGuide_E.SkillLevelUp:
                    for (int j = 0; j < lstHeroBaseObj.Count; ++j)
                    {
                        BaseObj baseObj = lstHeroBaseObj[j];

                        if (mb_InfoSetState[(int)info.m_GuideKind])
                        {
                            break;
                        }

                        info.mi_MsgId = 527;

                        // Skill guidance also needs at least one skill point in hand.
                        if (EpicTales.s_Instance.m_iSkillPoint > 0 && EpicTales.s_Instance.m_InfoNotifyData.getHeroAllPartySkillNotify(baseObj.m_iVnum))
                        {
                            info.mi_HeroVnum = baseObj.m_iVnum;
                            info.m_HeroPlaceSubMenu = HeroPlaceRightMenu_E.Skill;

                            mb_InfoSetState[(int)info.m_GuideKind] = true;
                            mlst_Guide.Add(info);
                        }
                    }

                    break;
                case AlramGuide_E.LevelUp:
                    for (int j = 0; j < lstHeroBaseObj.Count; ++j)
                    {
                        BaseObj baseObj = lstHeroBaseObj[j];

                        if (mb_InfoSetState[(int)info.m_GuideKind])
                        {
                            break;
                        }

                        info.mi_MsgId = 528;

                        if (EpicTales.s_Instance.m_InfoNotifyData.getHeroAllPartyLevelUpNotify(baseObj.m_iVnum))
                        {
                            info.mi_HeroVnum = baseObj.m_iVnum;
                            info.m_HeroPlaceSubMenu = HeroPlaceRightMenu_E.HeroInfo;

                            mb_InfoSetState[(int)info.m_GuideKind] = true;
                            mlst_Guide.Add(info);
                        }
                    }
                    break;
                case AlramGuide_E.Training:
                    for (int j = 0; j < lstHeroBaseObj.Count; ++j)
                    {
                        BaseObj baseObj = lstHeroBaseObj[j];

                        if (mb_InfoSetState[(int)info.m_GuideKind])
                        {
                            break;
                        }

                        info.mi_MsgId = 529;

                        if (EpicTales.s_Instance.m_InfoNotifyData.getHeroAllPartyTrainingNotify(baseObj.m_iVnum))
                        {
                            info.mi_HeroVnum = baseObj.m_iVnum;
                            info.m_HeroPlaceSubMenu = HeroPlaceRightMenu_E.HeroInfo;

                            mb_InfoSetState[(int)info.m_GuideKind] = true;
                            mlst_Guide.Add(info);
                        }
                    }
                    break;
                case AlramGuide_E.SoulStone:
                    for (int j = 0; j < lstHeroBaseObj.Count; ++j)
                    {
                        BaseObj baseObj = lstHeroBaseObj[j];

                        if (mb_InfoSetState[(int)info.m_GuideKind])
                        {
                            break;
                        }

                        info.mi_MsgId = 530;

                        if (EpicTales.s_Instance.m_InfoNotifyData.getHeroAllPartySoulStoneSlotNotify(baseObj.m_iVnum))
                        {
                            info.mi_HeroVnum = baseObj.m_iVnum;
                            info.m_HeroPlaceSubMenu = HeroPlaceRightMenu_E.Solidarity;

                            mb_InfoSetState[(int)info.m_GuideKind] = true;
                            mlst_Guide.Add(info);
                        }
                    }
                    break;
                case AlramGuide_E.Evolution:
                    for (int j = 0; j < lstHeroBaseObj.Count; ++j)
                    {
                        BaseObj baseObj = lstHeroBaseObj[j];

                        if (mb_InfoSetState[(int)info.m_GuideKind])
                        {
                            break;
                        }

                        // Evolution looks only at heroes with a grade above 0, and WakeUp looks
                        // only at grade 0; both use the same grade-up notify check.
                        if (baseObj.m_iGrade <= 0)
                        {
                            continue;
                        }

                        info.mi_MsgId = 531;

                        if (EpicTales.s_Instance.m_InfoNotifyData.getHeroAllPartyHeroGradeUpNotify(baseObj.m_iVnum))
                        {
                            info.mi_HeroVnum = baseObj.m_iVnum;
                            info.m_HeroPlaceSubMenu = HeroPlaceRightMenu_E.HeroInfo;

                            mb_InfoSetState[(int)info.m_GuideKind] = true;
                            mlst_Guide.Add(info);
                        }
                    }
                    break;
                case AlramGuide_E.WakeUp:
                    for (int j = 0; j < lstHeroBaseObj.Count; ++j)
                    {
                        BaseObj baseObj = lstHeroBaseObj[j];

                        if (mb_InfoSetState[(int)info.m_GuideKind])
                        {
                            break;
                        }

                        if (baseObj.m_iGrade != 0)
                        {
                            continue;
                        }

                        info.mi_MsgId = 533;

                        if (EpicTales.s_Instance.m_InfoNotifyData.getHeroAllPartyHeroGradeUpNotify(baseObj.m_iVnum))
                        {
                            info.mi_HeroVnum = baseObj.m_iVnum;
                            info.m_HeroPlaceSubMenu = HeroPlaceRightMenu_E.HeroInfo;

                            mb_InfoSetState[(int)info.m_GuideKind] = true;
                            mlst_Guide.Add(info);
                        }
                    }
                    break;
            }
        }

        // Everything is hidden first, and the button and alarm are then shown only if at least one
        // entry was found; the popup stays closed.
        mg_GuideBtn.SetActive(false);
        mg_GuideAlram.SetActive(false);
        m_MainMenuGuideFuntionPopup.gameObject.SetActive(false);

        if (mlst_Guide.Count > 0)
        {
            mg_GuideBtn.SetActive(true);
            mg_GuideAlram.SetActive(true);
        }
    }

    public void SetQuestAlarm()
    {
        // Once the quest step reaches the size of the quest table there is no next quest, so the
        // quest button is hidden.
        if (EpicTales.s_Instance.m_iQuestStep >= EpicTales.s_Instance.m_protoDataMgr.questElementDic.Count)
        {
            questBtn.gameObject.SetActive(false);
            return;
        }

        bool b = false;
        // Reads step + 1, so quest keys are assumed to start at 1; the alarm lights when that
        // quest's progress reaches its maximum.
        if (EpicTales.s_Instance.m_protoDataMgr.questElementDic[EpicTales.s_Instance.m_iQuestStep + 1].iValue >= EpicTales.s_Instance.m_protoDataMgr.questElementDic[EpicTales.s_Instance.m_iQuestStep + 1].MaxValue)
        {
            b = true;
        }

        // The alarm is also switched off whenever the next quest is not yet complete.
        questAlarm.SetActive(b);
    }

    public void ClickQuestBtn()
    {
        // Toggles the popup; opening it calls SettingPopup right after activation.
        if (m_questPopup.gameObject.activeSelf)
        {
            m_questPopup.HidePopup();
        }
        else
        {
            m_questPopup.gameObject.SetActive(true);
            m_questPopup.SettingPopup(false);
        }
    }

    public void RefreshQuestIcon()
    {
        // Shows openQuestIcon while the popup is active and closeQuestIcon otherwise;
        // ClickQuestBtn does not call this itself.
        questBtn.sprite = m_questPopup.gameObject.activeSelf == true ? openQuestIcon : closeQuestIcon;
    }
}
