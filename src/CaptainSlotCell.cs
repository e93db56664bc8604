/*
 * Fills one captain slot from a BaseObj. The hero icon, upgrade frame, class icon and one-star
 * grade icon come from EpicTales lookups. Level and grade are written as plain numbers. The name
 * and battle power are inserted into translated format strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaptainSlotCell : MonoBehaviour {
    public Image heroIcon;
    public Image gradeFrame;
    public Image battleTypeIcon;
    public Image starGradeIcon;
    public UIImageFont lvFont;
    public Text gradeText;
    public LocalizedText captainName;
    public LocalizedText captainPower;

    public void SetUp(BaseObj setCharacter)
    {
        heroIcon.sprite = EpicTales.s_Instance.getHeroIcon(setCharacter.heroElement.heroIcon);
        gradeFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(setCharacter.m_iUpgrade);
        battleTypeIcon.sprite = EpicTales.s_Instance.getHeroClassIcon(setCharacter.heroElement.heroClass);
		lvFont.SetText(setCharacter.m_iHeroLevel.ToString());
		starGradeIcon.sprite = EpicTales.s_Instance.getHeroGradeOneStarIcon(setCharacter.m_iGrade);
        gradeText.text = setCharacter.m_iGrade.ToString();
        // Both captain texts use translation IDs as format strings, with the hero name or the
        // computed battle power as the single argument.
        captainName.text = string.Format(Translation.GetStr(2211), setCharacter.m_sHeroName);
        captainPower.text = string.Format(Translation.GetStr(2212), setCharacter.GetBattlePower());
    }

}
