using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the lord which facility a tutorial guide step has just unlocked (level up, training,
/// port, magic society, soul stones). The tutorial itself moves on when it is closed.
/// </summary>
public class TutorialRewardPopup : UIPopup
{
    public Image mi_Image;
    public Text mt_Msg;
    /// <summary>
    /// One picture per TutorialRewardKind_E, in enum order.
    /// </summary>
    public Sprite[] kindSprites;

    TutorialRewardKind_E m_Kind;

    public void SettingPopup(TutorialRewardKind_E kind)
    {
        m_Kind = kind;
        EpicTales.s_Instance.m_audioBoxMgr.PlayUISound(11, -1, false);

        if (kindSprites != null && (int)kind < kindSprites.Length)
            mi_Image.sprite = kindSprites[(int)kind];

        // Message ids 20011..20015 follow the enum order.
        mt_Msg.text = Translation.GetStr(20011 + (int)kind);
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.TutorialRewardPopup);
    }
}
