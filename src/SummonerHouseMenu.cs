using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The summoner's house: how many heroes the player has gathered, how many of them still wait
/// to be summoned from their soul stones, and the ways to the hero list, the soul tower and the
/// summon shop.
/// </summary>
public class SummonerHouseMenu : UIMenu
{
    public Text mt_HaveHero;
    public Text mt_SummonableHero;
    public Text mt_BattlePower;

    public override void Show()
    {
        base.Show();

        int have = 0;
        int summonable = 0;
        int all = 0;
        foreach (BaseObj bo in EpicTales.s_Instance.baseObjDic.Values)
        {
            all++;
            if (bo.m_iGrade > 0)
                have++;
            else if (bo.m_iSoulStone > 0)
                summonable++;
        }

        mt_HaveHero.text = string.Format("{0}/{1}", have, all);
        mt_SummonableHero.text = summonable.ToString();
        mt_BattlePower.text = EpicTales.s_Instance.GetTopBattlePower(6).ToString("n0");
    }

    public void ClickHeroList()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.HeroSelectCanvas);
        UIManager.s_Instance.m_HeroSelectCanvas.SortHero(HeroPlaceHeroSelectCell_E.Have);
    }

    public void ClickSoulTower()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.SoulTowerMenu);
        UIManager.s_Instance.m_SoulTowerMenu.SettingMenu();
    }

    public void ClickSummonShop()
    {
        UIManager.s_Instance.ShowMenu(MENUNAME_E.ShopMenu);
        UIManager.s_Instance.m_ShopMenu.shopType = ShopType.Summon;
        UIManager.s_Instance.m_ShopMenu.SettingMenu();
    }

    public void HideMenu()
    {
        UIManager.s_Instance.HideMenu(MENUNAME_E.SummonerHouseMenu);
    }
}
