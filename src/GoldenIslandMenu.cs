/*
 * Switches the golden island screen between three layouts, the intro buttons, solo rank and boss
 * raid, by activating exactly one of them. It fills their texts from EpicTales state. Show sets
 * the challenge count, the player's league rank and the boss raid text; the other handlers open
 * popups or toggle reward tab sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldenIslandMenu : UIMenu
{
    public GameObject introButtonLayout;
    public GameObject SoloRankLayout;
    public GameObject BossRaidLayout;

    public Image[] rewardInfoPopupBtns;
    public Sprite open;
    public Sprite close;

    public Image soloRankRaceIcon;
    public LocalizedText soloRankRaceText;

    public Image guildRankRaceIcon;

    public LocalizedText challengeText;
    public LocalizedText IntroMyRank;

    public LocalizedText bossRaidText;
    public GameObject guildSaleIndicator;


    public ReuseableScroller scroller;
    

    public void ClickGuildLeague()
    {
    }

    public void CloseLayout()
    {
        // Returns to the intro layout and switches the goods display to BlackStone.
        introButtonLayout.SetActive(true);
        SoloRankLayout.SetActive(false);
        BossRaidLayout.SetActive(false);
        GoodsCanvas.s_Instance.ChangeGoods(GoodsKind_E.BlackStone);
    }

    public void IntoSoloRank()
    {
        introButtonLayout.SetActive(false);
        SoloRankLayout.SetActive(true);
        BossRaidLayout.SetActive(false);
        // The race icon and the race text both come from m_goldenIslandSoloRaceType.
        soloRankRaceIcon.sprite = EpicTales.s_Instance.getHeroHexagonRaceIcon(EpicTales.s_Instance.m_goldenIslandSoloRaceType);
        soloRankRaceText.text = EpicTales.s_Instance.getRaceText(EpicTales.s_Instance.m_goldenIslandSoloRaceType);
    }

    public void IntoBossRaid()
    {
        introButtonLayout.SetActive(false);
        SoloRankLayout.SetActive(false);
        BossRaidLayout.SetActive(true);
        // Clears the scroller each time the boss raid layout opens and formats the raid text with
        // 3, while Show formats the same text with 0.
        scroller.Clear();
        //Text바꾸기
        bossRaidText.text = string.Format(Translation.GetStr(2286), 3);

        guildSaleIndicator.SetActive(false);
    }

    public void ShowWeeklyRaceInfo()
    {
        // Creates the race info popup from its prefab only on first use and stores it on
        // UIManager; later calls reuse it, then show it set to the Beast race.
        if (UIManager.s_Instance.m_HeroPlaceRaceInfoPopup == null)
        {
            GameObject m_goPopup = BundleResources.Load<GameObject>("Prefabs/UI/Menu/HeroPlaceRaceInfoPopup");
            GameObject go = (GameObject)Instantiate(m_goPopup, Vector3.zero, Quaternion.identity);
            UIManager.s_Instance.m_HeroPlaceRaceInfoPopup = go.GetComponent<HeroPlaceRaceInfoPopup>();
        }
        UIManager.s_Instance.m_HeroPlaceRaceInfoPopup.gameObject.SetActive(true);
        UIManager.s_Instance.m_HeroPlaceRaceInfoPopup.SettingPopup(eHeroRace.Beast, false);
    }

    public override void Show()
    {
        base.Show();

        // The challenge count is shown against a fixed 3, for example 1/3.
        challengeText.text = string.Format("{0}/{1}", EpicTales.s_Instance.m_GoldenIslandChallengeCount, 3);
        // A rank of 0 or below takes the out-of-ranking text; otherwise the rank fills the second
        // format string.
        if (EpicTales.s_Instance.m_goldenIslandLeagueRank <= 0)
        {
            IntroMyRank.text = Translation.GetStr(4185);    //순위 밖
        }
        else
        {
            IntroMyRank.text = string.Format(Translation.GetStr(4186), EpicTales.s_Instance.m_goldenIslandLeagueRank);
        }

        //현재 데이터가 없음.
        bossRaidText.text = string.Format(Translation.GetStr(2286), 0);
    }

    public void SettingMenu()
    {
    }

    public void ClickBeforeRanking()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.GoldenIslandBeforeRankingPopup);
    }

    public void ClickBattleReady()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.GoldenIslandReadyPopup);
    }


    public void CnageRewardPoupToggle(int idx)
    {
        // Resets every button to the closed sprite, then marks only idx as open; idx must be
        // within rewardInfoPopupBtns.
        for (int i = 0; i < rewardInfoPopupBtns.Length; i++)
        {
            rewardInfoPopupBtns[i].sprite = close;
        }

        rewardInfoPopupBtns[idx].sprite = open;
    }


    public void ClickIsland(int idx)
    {
    }
}
