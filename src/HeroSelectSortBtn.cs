/*
 * Sort button that forwards its HeroSelectSort_E to whichever hero list is open, and swaps its
 * background to show whether it is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroSelectSortBtn : MonoBehaviour
{
    public HeroSelectSort_E m_SortKind;
    public Image mi_BG;
    public Sprite[] msp_BGsprite;
    bool mb_IsSelect = false;



    public void Click()
    {
        // The compose popup wins when it and the select canvas are both active; if neither is
        // active, the click does nothing.
        if (UIManager.s_Instance.m_HeroComposePopup != null && UIManager.s_Instance.m_HeroComposePopup.gameObject.activeSelf)
        {
            UIManager.s_Instance.m_HeroComposePopup.ClickSort(m_SortKind);
        }
        else if (UIManager.s_Instance.m_HeroSelectCanvas != null && UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf)
        {
            UIManager.s_Instance.m_HeroSelectCanvas.SortHero(m_SortKind);
        }
    }

    public void setSelect(bool isSelect)
    {
        mb_IsSelect = isSelect;
        if (mb_IsSelect)
        {
            // Sprite 0 is the selected look and sprite 1 the unselected one, so two sprites are
            // required.
            mi_BG.sprite = msp_BGsprite[0];
        }
        else
        {
            mi_BG.sprite = msp_BGsprite[1];
        }
    }
}
