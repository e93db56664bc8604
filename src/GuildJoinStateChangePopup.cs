/*
 * One confirmation popup serves two guild settings, chosen by the flag passed to SettingPopup: the
 * join mode or the meeting type. The title and the message follow that flag. The change button
 * resends the guild settings with only the chosen value flipped and the rest copied unchanged,
 * leaving the result to the admin menu's update callback.
 */
using UnityEngine;
using GuildSystem;
using UnityEngine.UI;

public class GuildJoinStateChangePopup : UIPopup
{
    public Text titleText;
    public Text msgText;

    /// <summary>
    /// True for join mode and false for meeting type. It is set by SettingPopup, which must run
    /// before ClickChangeBtn.
    /// </summary>
    bool bJoinState;

    public void SettingPopup(bool joinState)
    {
        // Stored first because SetMsg and SetTitle both branch on it.
        bJoinState = joinState;

        SetMsg();
        SetTitle();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.GuildJoinStateChangePopup);
    }

    void SetTitle()
    {
        if (bJoinState)
        {
            titleText.text = Translation.GetStr(4214);          // 가입 방식 변경
        }
        else
        {
            titleText.text = Translation.GetStr(4469);          // 모임 종류 변경
        }
    }

    void SetMsg()
    {
        if (bJoinState)
        {
            // 설정한 값을 보여주는 것이기 때문에 서버에서 설정할 때 하고 반대로 보여줌
            msgText.text = UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AutoJoin ? Translation.GetStr(4216) : Translation.GetStr(4215);
        }
        else
        {
            // 설정한 값을 보여주는 것이기 때문에 서버에서 설정할 때 하고 반대로 보여줌
            msgText.text = UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingType == 0 ? Translation.GetStr(4471) : Translation.GetStr(4470);
        }
    }

    public void ClickChangeBtn()
    {
        if (NetworkMgr.IsConnected())
        {
            // AutoJoin is simply negated. The meeting type is flipped 0 to 1 and any other value
            // to 0, so a type of 2 would also become 0.
            if (bJoinState)
            {
                // 가입 방식
                StartCoroutine(GuildMgr.s_Instance.updateGuildInfoOPR(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId,
                    UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GMark,
                    (UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AutoJoin ? false : true),
                    UIManager.s_Instance.m_AllianceMenu.myGuildRecv.JoinLevel,
                    UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingType,
                    UIManager.s_Instance.m_AllianceMenu.adminMenu.updateGuildInfoOPRDelegate));
            }
            else
            {
                // 길드 회의 종류
                StartCoroutine(GuildMgr.s_Instance.updateGuildInfoOPR(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GId,
                    UIManager.s_Instance.m_AllianceMenu.myGuildRecv.GMark,
                    UIManager.s_Instance.m_AllianceMenu.myGuildRecv.AutoJoin,
                    UIManager.s_Instance.m_AllianceMenu.myGuildRecv.JoinLevel,
                    (byte)(UIManager.s_Instance.m_AllianceMenu.myGuildRecv.MeetingType == 0 ? 1 : 0),
                    UIManager.s_Instance.m_AllianceMenu.adminMenu.updateGuildInfoOPRDelegate));
            }
        }
    }
}
