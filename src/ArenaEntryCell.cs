/*
 * Shows one hero slot of the arena defence party. Passing -1 or 0 shows the empty-slot marker. Any
 * other number looks the hero up in baseObjDic and fills its icon, frame, level, star, grade and
 * class.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ArenaEntryCell : MonoBehaviour
{
    public Image heroIcon;
    public GameObject noSelect;
    public Image cellFrame;
    public Image classIcon;
    public AutoMakeSpriteNumber levelNumSprite;
    public Text gradeText;
    public Image starImage;

    private int vnum;

    public void SetHeroIcon(int vnum)
    {
        this.vnum = vnum;

        // 아무것도 아니면 비운다.
        if (vnum == -1 || vnum == 0) {
            noSelect.SetActive(true);
        }
        // 영웅을 셋팅한다.
        else {
            noSelect.SetActive(false);

            BaseObj baseObj = EpicTales.s_Instance.baseObjDic[vnum];

            // Hero Frame, Icon
            heroIcon.sprite = EpicTales.s_Instance.getHeroIcon(baseObj.heroElement.heroIcon);
            cellFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(baseObj.m_iUpgrade);

            // Level
            int level = baseObj.m_iHeroLevel;
            // Offline, the displayed level is random. Unity's integer Random.Range excludes its
            // maximum, so the level falls in 1–99.
            if (!NetworkMgr.IsConnected()) {
                level = UnityEngine.Random.Range(1, 100);
            }

            levelNumSprite.SetSpriteNumber(level, false);
            starImage.sprite = EpicTales.s_Instance.getHeroGradeOneStarIcon(baseObj.m_iGrade);

            // Grade가 0이면 Text를 Off한다.
            if (baseObj.m_iGrade == 0) {
                gradeText.gameObject.SetActive(false);
            }
            else {
                gradeText.gameObject.SetActive(true);
                int grade = baseObj.m_iGrade;
                gradeText.text = grade.ToString();
            }

            // Class
            classIcon.sprite = EpicTales.s_Instance.getHeroClassIcon(baseObj.m_eHeroClass);
        }
    }
}
