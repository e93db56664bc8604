/*
 * Sort button for one hero class. SoulTowerMenu.CheckSortBtn calls setSelect, which tints the
 * background green when the button is selected and white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoulTowerSortBtn : MonoBehaviour
{
    public eHeroClass m_HeroSort;
    public Image mi_BG;

    private bool mb_IsSelect;

    public void Click()
    {
        if (UIManager.s_Instance.m_SoulTowerMenu != null && UIManager.s_Instance.m_HeroSelectCanvas != null && UIManager.s_Instance.m_HeroSelectCanvas.gameObject.activeSelf)
        {
        }
    }

    public void setSelect(bool isSelect)
    {
        mb_IsSelect = isSelect;
        if (mb_IsSelect)
        {
            mi_BG.color = Color.green;
        }
        else
            mi_BG.color = Color.white;
    }
}
