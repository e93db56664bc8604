/*
 * Fills one row of a hero-acquisition list and sends the player to the matching screen when the
 * row is tapped. HeroGetStageCellInfo carries a row's data. OnVisible passes it to SettingCell,
 * which stores the ItemGetInfo and, for a stage row, also stores the map number and the
 * StageElement it finds. ClickGoStage reads that stored state, so SettingCell must run before a
 * tap is handled. Stage rows show a stage or soul-stone icon and an alarm; every other row shows a
 * translated label and an icon taken from msp_Icons.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plain data for one row; the soul-stone flag and slot are read only on the stage path of
/// SettingCell.
/// </summary>
public class HeroGetStageCellInfo
{
    public int mi_Index;
    public ItemGetInfo m_ItemGetInfo;
    public bool mb_isSoulStoneStage;
    public int mi_SoulStoneSlot;

    public SoulStoneSet_E m_SoulStoneSet;
}

public class HeroGetStageCell : MonoBehaviour 
{
    public int mi_Index;

    public Image mi_StageIcon;
    public Text mt_StageName;
    public Image mi_SoulStoneSlot;
    public Image mi_SoulStoneIcon;
    /// <summary>
    /// Icons for non-stage rows, indexed by StageType minus 2 at the end of SettingCell.
    /// </summary>
    public Sprite[] msp_Icons;

    public GameObject mg_Alram;

    private ItemGetInfo m_ItemGetInfo;
    /// <summary>
    /// Set only for stage rows; ClickGoStage uses it with mi_MapNum to open the stage.
    /// </summary>
    private StageElement m_StageElement;

    private int mi_MapNum;

    private MENUNAME_E m_RootMenu;

    public void OnVisible(HeroGetStageCellInfo info)
    {
        SettingCell(info);
    }

    public void SettingCell(HeroGetStageCellInfo info)
    {
        m_ItemGetInfo = info.m_ItemGetInfo;
        string temp = string.Empty;

        if (mg_Alram != null)
        {
            mg_Alram.SetActive(false);
        }

        // All icons start hidden so that a reused cell shows only what the current row turns back
        // on.
        mi_SoulStoneIcon.gameObject.SetActive(false);
        mi_StageIcon.gameObject.SetActive(false);
        mi_SoulStoneSlot.gameObject.SetActive(false);

        switch ((eGetHeroType)m_ItemGetInfo.StageType)
        {
            case eGetHeroType.Stage:

                // Builds the map number from the first four characters of TargetStage's text, so
                // 100106 yields 1001; a TargetStage shorter than four characters throws here.
                for (int i = 0; i < 4; i++)
                {
                    temp += m_ItemGetInfo.TargetStage.ToString()[i];
                }

                mi_MapNum = int.Parse(temp);
                // The map number must be a key of adventureElementDic, or this lookup throws.
                AdventureElement adventureElement = EpicTales.s_Instance.m_protoDataMgr.adventureElementDic[mi_MapNum];
                m_StageElement = adventureElement.GetStageElement(m_ItemGetInfo.TargetStage);
                
                // A stage that cannot be found still gets a visible placeholder name instead of
                // failing.
                if(m_StageElement != null)
                    mt_StageName.text = Translation.GetStr(m_StageElement.StageNameID);
                else
                    mt_StageName.text = "StageElement Null";

                // Ordinary stages show the map's act icon; soul-stone stages instead show the
                // amulet slot sprite and the affiliation icon of the map's soul-stone item.
                if (!info.mb_isSoulStoneStage)
                {
                    mi_StageIcon.gameObject.SetActive(true);
                    mi_StageIcon.sprite = EpicTales.s_Instance.getActIcon(mi_MapNum);
                }
                else
                {
                    mi_SoulStoneIcon.gameObject.SetActive(true);
                    mi_SoulStoneSlot.gameObject.SetActive(true);

                    ItemElement soulStoneItemElement = EpicTales.s_Instance.m_protoDataMgr.itemElementDic[adventureElement.SoulStoneItemVnum];

                    mi_SoulStoneSlot.sprite = EpicTales.s_Instance.getAmuletIcon(info.mi_SoulStoneSlot);
                    mi_SoulStoneIcon.sprite = EpicTales.s_Instance.getSoulStoneAffiliationIcon(soulStoneItemElement.Affiliation);
                }

                if (mg_Alram != null)
                {
                    // The alarm turns on only when the stage was found and GetAdventureClear
                    // reports 0 for it.
                    if (m_StageElement != null && (int)EpicTales.s_Instance.GetAdventureClear(mi_MapNum, m_StageElement.StageNum) == 0)
                    {
                        mg_Alram.SetActive(true);
                    }
                    else
                    {
                        mg_Alram.SetActive(false);
                    }
                }

                // Stage rows return here so the shared icon code after the switch does not replace
                // the icon chosen above.
                return;

            // Each remaining type only sets a translated label; its icon is set after the switch.
            case eGetHeroType.Mine:
                mt_StageName.text = Translation.GetStr(159);
                break;

            case eGetHeroType.ExchangeTrophy:
                mt_StageName.text = Translation.GetStr(265);
                break;

            case eGetHeroType.ExchangeHeroBattle:
                mt_StageName.text = Translation.GetStr(266);
                break;

            case eGetHeroType.ExchangeGuild:
                mt_StageName.text = Translation.GetStr(267);
                break;

            case eGetHeroType.ExchangeAbyss:
                mt_StageName.text = Translation.GetStr(268);
                break;

            case eGetHeroType.ExchangeHeroStory:
                mt_StageName.text = Translation.GetStr(269);
                break;

            case eGetHeroType.Shop:
                mt_StageName.text = Translation.GetStr(3);
                break;

            case eGetHeroType.Port:
                mt_StageName.text = Translation.GetStr(170);
                break;

            case eGetHeroType.MagicSociety:
                mt_StageName.text = Translation.GetStr(146);
                break;
        }

        mi_StageIcon.gameObject.SetActive(true);
        // StageType 2 maps to msp_Icons[0], 3 maps to [1], and so on.
        mi_StageIcon.sprite = msp_Icons[((int)m_ItemGetInfo.StageType) - 2];
    }

    /// <summary>
    /// Works from the state SettingCell left. Stage rows open the stage directly and show notice
    /// 183 when CallStageByNumber returns false. Mine, Port and MagicSociety rows first require a
    /// normal adventure clear and otherwise show notice 6082 with two numbers. Rows that pass go on
    /// to the menu routing below.
    /// </summary>
    public void ClickGoStage()
    {
        switch((eGetHeroType)m_ItemGetInfo.StageType)
        {
            case eGetHeroType.Stage:
                if (!UIManager.s_Instance.CallStageByNumber(mi_MapNum, m_StageElement.StageNum))
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                    UIManager.s_Instance.m_NoticePopup.Setting(Translation.GetStr(183));
                }
                return;

            case eGetHeroType.Mine:
                if (!EpicTales.s_Instance.GetNormalAdventureClear(1001, 100106))
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                    // Notice 6082 gets the numbers 1 and 6 for this check; Port and MagicSociety
                    // pass their own pairs.
                    UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 1, 6));
                    return;
                }
                break;

            case eGetHeroType.ExchangeTrophy:
            case eGetHeroType.ExchangeHeroBattle:
            case eGetHeroType.ExchangeGuild:
            case eGetHeroType.ExchangeAbyss:
            case eGetHeroType.ExchangeHeroStory:
            case eGetHeroType.Shop:
                break;

            case eGetHeroType.Port:
                if (!EpicTales.s_Instance.GetNormalAdventureClear(1007, 100712))
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                    UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 7, 12));
                    return;
                }
                break;

            case eGetHeroType.MagicSociety:
                if (!EpicTales.s_Instance.GetNormalAdventureClear(1004, 100412))
                {
                    UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
                    UIManager.s_Instance.m_NoticePopup.Setting(string.Format(Translation.GetStr(6082), 4, 12));
                    return;
                }
                break;
        }

        // Routing compares StageType with eStageType values, while the switch above cast the same
        // field to eGetHeroType. The first three branches open a production sub-screen and the
        // fourth opens the shop's first tab.
        if (m_ItemGetInfo.StageType == eStageType.Dungeon)
        {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.ProductionMenu);
            UIManager.s_Instance.m_ProductionMenuManager.SettingMenu(ProductionSubMenuKind_E.Max);
            UIManager.s_Instance.m_ProductionMenuManager.ClickMine();
        }
        else if (m_ItemGetInfo.StageType == eStageType.BossRaid)
        {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.ProductionMenu);
            UIManager.s_Instance.m_ProductionMenuManager.SettingMenu(ProductionSubMenuKind_E.Max);
            UIManager.s_Instance.m_ProductionMenuManager.ClickPort();
        }
        else if (m_ItemGetInfo.StageType == eStageType.VolcanoIsland)
        {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.ProductionMenu);
            UIManager.s_Instance.m_ProductionMenuManager.SettingMenu(ProductionSubMenuKind_E.Max);
            UIManager.s_Instance.m_ProductionMenuManager.ClickMagicSociety();
        }
        else if (m_ItemGetInfo.StageType == eStageType.HuntingIsland)
        {
            UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
            UIManager.s_Instance.m_ShopMenu.SettingMenu();
            UIManager.s_Instance.m_ShopMenu.ChangeShop(0);
        }
        else
        {
            // Every other type opens coin exchange at button StageType minus 3, so a StageType of
            // 3 selects button 0; currentBtnNum is set before SettingMenu runs.
            UIManager.s_Instance.ShowMenu(MENUNAME_E.CoinExchangeMenu);
            UIManager.s_Instance.m_CoinExchangeMenu.currentBtnNum = (int)m_ItemGetInfo.StageType - 3;
            UIManager.s_Instance.m_CoinExchangeMenu.SettingMenu();
        }

    }
}
