/*
 * Tab button for the hero select canvas: a click re-filters the list by its tab kind, and
 * setSelect swaps the background and refreshes the tab's notify icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroSelectTabBtn : MonoBehaviour
{
    public HeroPlaceHeroSelectCell_E m_SortKind;
    public Image mi_BG;
    public Sprite[] msp_BGsprite;
    bool mb_IsSelect = false;
    public GameObject mg_NotifyIcon;

    public void Click()
    {
        if (UIManager.s_Instance.m_HeroSelectCanvas != null && UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf)
        {
            // Only acts while the select canvas exists and is active.
            UIManager.s_Instance.m_HeroSelectCanvas.SortHero(m_SortKind);
        }
    }

    public void setSelect(bool isSelect)
    {
        mb_IsSelect = isSelect;
        if (mb_IsSelect)
        {
            mi_BG.sprite = msp_BGsprite[0];
        }
        else
        {
            mi_BG.sprite = msp_BGsprite[1];
        }

        // The notify icon is optional; when present, it is re-evaluated on every setSelect call,
        // whether selecting or deselecting.
        if (mg_NotifyIcon)
        {
            mg_NotifyIcon.SetActive(EpicTales.s_Instance.m_InfoNotifyData.getHeroTabNotify(m_SortKind));
        }

    }
}
