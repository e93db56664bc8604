using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Announces a lord level up, a newly opened system, or both at once. UIManager opens it when
/// EpicTales raises the level-up or system-open flags.
/// </summary>
public class LordLevelUpPopup : UIPopup
{
    public GameObject mg_LevelUp;
    public GameObject mg_FuncOpen;
    public Text mt_Level;
    public Text mt_MaxStamina;
    public Text mt_FuncOpen;

    LordLevelUpKind_E m_Kind;

    public void SettingPopup(LordLevelUpKind_E kind, eSystemOpenType openType)
    {
        m_Kind = kind;
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(11, -1, false);

        bool bLevel = kind == LordLevelUpKind_E.LevelUp || kind == LordLevelUpKind_E.All;
        bool bFunc = (kind == LordLevelUpKind_E.Func || kind == LordLevelUpKind_E.All) && openType != eSystemOpenType.None;

        mg_LevelUp.SetActive(bLevel);
        mg_FuncOpen.SetActive(bFunc);

        mt_Level.text = string.Format("Lv.{0}", EpicTales.s_Instance.m_iLordLevel);
        mt_MaxStamina.text = EpicTales.s_Instance.m_iBasicBlackStone.ToString();

        // System-open messages 20100 + the opened system's number.
        mt_FuncOpen.text = bFunc ? Translation.GetStr(20100 + (int)openType) : string.Empty;
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.LordLevelUpPopup);
    }

    /// <summary>
    /// The back key closes it like the button does.
    /// </summary>
    public void EscapeHidePopup()
    {
        HidePopup();
    }
}
