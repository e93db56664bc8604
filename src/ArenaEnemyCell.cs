using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One hero of an arena ranker's defence team in the ranking detail tooltip: portrait, frame,
/// class, level and grade; hero id 0 is an empty slot.
/// </summary>
public class ArenaEnemyCell : MonoBehaviour
{
    public Image heroIcon;
    public GameObject noSelect;
    public Image cellFrame;
    public Image classIcon;
    public AutoMakeSpriteNumber levelNumSprite;
    public Text gradeText;
    public Image starImage;

    public void SettingEnemyInfo(ArenaSystem.ArenaHero hero)
    {
        if (hero == null || hero.HeroId == 0 || !EpicTales.s_Instance.m_protoDataMgr.heroElementDic.ContainsKey(hero.HeroId))
        {
            noSelect.SetActive(true);
            return;
        }

        noSelect.SetActive(false);
        HeroElement he = EpicTales.s_Instance.m_protoDataMgr.heroElementDic[hero.HeroId];

        heroIcon.sprite = EpicTales.s_Instance.getHeroIcon(he.heroIcon);
        cellFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(hero.HeroUpGrade);
        classIcon.sprite = EpicTales.s_Instance.getHeroClassIcon(he.heroClass);
        levelNumSprite.SetSpriteNumber(hero.HeroLevel, false);

        starImage.sprite = EpicTales.s_Instance.getHeroGradeOneStarIcon(hero.HeroGrade);
        gradeText.gameObject.SetActive(hero.HeroGrade > 0);
        gradeText.text = hero.HeroGrade.ToString();
    }
}
