using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Info panel under one book of the eleven-hero summon: the hero drawn with portrait, name, rank,
/// class and race, and either a "new hero" mark or the soul stones it turned into with the total
/// the player now holds.
/// </summary>
public class GachaHeroInfo : MonoBehaviour
{
    public Image heroIcon;
    public Image rankImage;
    public Image classImage;
    public Image raceImage;
    public Text heroName;
    public Text pieceText;
    public GameObject newMark;

    public void SettingHero(ShopReward reward)
    {
        HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[reward.Vnum];

        heroIcon.sprite = EpicTales.s_Instance.getHeroIcon(he.heroIcon);
        rankImage.sprite = EpicTales.s_Instance.getHeroRankIcon(he.heroRank);
        classImage.sprite = EpicTales.s_Instance.getHeroClassIcon(he.heroClass);
        raceImage.sprite = EpicTales.s_Instance.getHeroFrameRaceIcon(he.heroRace);
        heroName.text = Translation.GetStr(he.heroNameID);

        // A hero already owned becomes soul stones; a new one is marked as such.
        newMark.SetActive(!reward.bHaveHero);
        pieceText.gameObject.SetActive(reward.bHaveHero);
        if (reward.bHaveHero)
            pieceText.text = string.Format("+{0} ({1})", reward.HeroPiece, reward.TotalHeroPiece);
    }
}
