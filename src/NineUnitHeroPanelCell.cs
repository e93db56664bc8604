using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One hero in the hero panel of the nine-unit board: portrait, level, grade, position and a mark
/// when the hero already stands on the board. A tap places it in the selected slot.
/// </summary>
public class NineUnitHeroPanelCell : MonoBehaviour
{
    public Image iconImage;
    public Image frameImage;
    public Image positionImage;
    public Text levelText;
    public Text gradeText;
    public GameObject mg_InParty;
    public GameObject mg_Select;

    int mi_Idx;

    public void OnVisible(NineUnitPanelCellInfo info)
    {
        mi_Idx = info.idx;
        BaseObj bo = EpicTales.s_Instance.baseObjDic[info.charVNum];

        iconImage.sprite = EpicTales.s_Instance.getHeroIcon(bo.heroElement.heroIcon);
        frameImage.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(bo.m_iUpgrade);
        positionImage.sprite = EpicTales.s_Instance.getBattlePositionIcon(bo.m_eBattlePosition);
        levelText.text = string.Format("Lv.{0}", bo.m_iHeroLevel);
        gradeText.text = bo.m_iGrade.ToString();
        mg_InParty.SetActive(NineUnitUserTabManager.IsInParty(info.charVNum));
        mg_Select.SetActive(UIManager.s_Instance.m_NineUnitSelectPopup.heroSelectPanel.currentClickHeroIdx == info.idx);
    }

    public void Click()
    {
        UIManager.s_Instance.m_NineUnitSelectPopup.heroSelectPanel.ClickHeroCell(mi_Idx);
    }
}
