using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks the lord portrait among the heroes the player owns. The choice is stored on MainUserInfo
/// and sent with its ChangeLordIcon (sendLordIconVNum).
/// </summary>
public class ChangePortraitPopup : UIPopup
{
    public Image mi_SelectIcon;
    public Image mi_SelectFrame;
    public Text mt_HeroName;
    public Text mt_Page;

    List<BaseObj> mlst_HaveHero = new List<BaseObj>();
    int mi_SelectIdx;

    /// <summary>
    /// Lists the owned heroes in number order and starts on the current portrait.
    /// </summary>
    public void SettingPopup()
    {
        mlst_HaveHero.Clear();
        List<int> keys = new List<int>(EpicTales.s_Instance.baseObjDic.Keys);
        keys.Sort();
        for (int i = 0; i < keys.Count; i++)
        {
            BaseObj bo = EpicTales.s_Instance.baseObjDic[keys[i]];
            if (bo.m_iGrade > 0)
                mlst_HaveHero.Add(bo);
        }

        mi_SelectIdx = 0;
        for (int i = 0; i < mlst_HaveHero.Count; i++)
        {
            if (mlst_HaveHero[i].m_iVnum == EpicTales.s_Instance.m_iLordIcon)
            {
                mi_SelectIdx = i;
                break;
            }
        }

        RefreshSelect();
    }

    void RefreshSelect()
    {
        if (mlst_HaveHero.Count == 0)
        {
            mt_HeroName.text = string.Empty;
            mt_Page.text = "0/0";
            return;
        }

        BaseObj bo = mlst_HaveHero[mi_SelectIdx];
        mi_SelectIcon.sprite = EpicTales.s_Instance.getHeroIcon(bo.heroElement.heroIcon);
        mi_SelectFrame.sprite = EpicTales.s_Instance.getHeroUpgradeFrameBG(bo.m_iUpgrade);
        mt_HeroName.text = Translation.GetStr(bo.heroElement.heroNameID);
        mt_Page.text = string.Format("{0}/{1}", mi_SelectIdx + 1, mlst_HaveHero.Count);

        if (MainUserInfo.sInstance != null)
            MainUserInfo.sInstance.iSelectLordIcon = bo.m_iVnum;
    }

    public void ClickNext()
    {
        if (mlst_HaveHero.Count == 0)
            return;
        mi_SelectIdx = (mi_SelectIdx + 1) % mlst_HaveHero.Count;
        RefreshSelect();
    }

    public void ClickPrev()
    {
        if (mlst_HaveHero.Count == 0)
            return;
        mi_SelectIdx = (mi_SelectIdx + mlst_HaveHero.Count - 1) % mlst_HaveHero.Count;
        RefreshSelect();
    }

    /// <summary>
    /// Hides this popup first: ChangeLordIcon closes the profile popup once the server agreed.
    /// </summary>
    public void ClickOk()
    {
        HidePopup();
        if (MainUserInfo.sInstance != null)
            MainUserInfo.sInstance.ChangeLordIcon();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.ChangePortraitPopup);
    }
}
