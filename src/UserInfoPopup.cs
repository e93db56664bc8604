using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lord's profile: portrait, name, level and experience, account number, guild and the
/// battle power of the six strongest heroes. Its buttons lead to the portrait and memory popups.
/// </summary>
public class UserInfoPopup : UIPopup
{
    public Image mi_LordIcon;
    public Text mt_UserName;
    public Text mt_Level;
    public Text mt_Exp;
    public Image mi_ExpBar;
    public Text mt_UserId;
    public Text mt_GuildName;
    public Text mt_BattlePower;

    public void SettingPopup()
    {
        EpicTales tales = EpicTales.s_Instance;

        int icon = tales.m_iLordIcon > 10000 ? tales.m_iLordIcon : 11001;
        if (tales.m_protoDataMgr.heroElementDic.ContainsKey(icon))
            mi_LordIcon.sprite = tales.getHeroIcon(tales.m_protoDataMgr.heroElementDic[icon].heroIcon);

        mt_UserName.text = tales.m_playerName;
        mt_Level.text = string.Format("Lv.{0}", tales.m_iLordLevel);
        mt_UserId.text = tales.m_Id.ToString();
        mt_GuildName.text = string.IsNullOrEmpty(tales.myGuildName) ? "-" : tales.myGuildName;
        mt_BattlePower.text = tales.GetTopBattlePower(6).ToString("n0");

        // At the level cap there is no next requirement to measure against.
        if (tales.m_iLordLevel >= Const.c_iMaxLordLevel)
        {
            mt_Exp.text = "MAX";
            mi_ExpBar.fillAmount = 1f;
        }
        else
        {
            int need = tales.m_protoDataMgr.levelElementDic[0].level[tales.m_iLordLevel + 1];
            mt_Exp.text = string.Format("{0}/{1}", tales.m_iLordExp, need);
            mi_ExpBar.fillAmount = need > 0 ? Mathf.Clamp01(tales.m_iLordExp / (float)need) : 0f;
        }
    }

    public void ClickChangePortrait()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.ChangePortraitPopup);
        UIManager.s_Instance.m_ChangePortraitPopup.SettingPopup();
    }

    public void ClickLordMemory()
    {
        UIManager.s_Instance.ShowPopup(POPUPNAME_E.LordMemoryPopup);
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.UserInfoPopup);
    }
}
