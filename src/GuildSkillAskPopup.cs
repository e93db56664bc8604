/*
 * Spends guild points to activate the guild buff. The popup shows the fixed cost of 10 against the
 * Blue Island menu's current points and checks that amount locally. When the points are enough, it
 * sends the activation and closes once the server answers.
 */
using UnityEngine;
using System.Collections;
using Locus.NetMessage;
using GuildSystem;

public class GuildSkillAskPopup : UIPopup
{
    public LocalizedText needPoint;
    public LocalizedText currentPoint;

    private int needPointVal = 10;
    
    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.GuildSkillAskPopup);
    }

    public void SettingPopup()
    {
        needPoint.text = string.Format(Translation.GetStr(2326), needPointVal);
        currentPoint.text = UIManager.s_Instance.m_BlueIslandMenu.gPoint.ToString("n0");
    }

    public void ClickOk()
    {
        if (needPointVal > UIManager.s_Instance.m_BlueIslandMenu.gPoint)
        {
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.NoticePopup);
            UIManager.s_Instance.m_NoticePopup.Setting("길드 포인트가 부족합니다");
            return;
        }

        StartCoroutine(ActiveGuildBuff());
    }

    System.Collections.IEnumerator ActiveGuildBuff()
    {     
        var response = NetworkMgr.GameServer.SendOPREncrypted<int>("sendActivateGuildBuff");

        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            UIManager.s_Instance.m_BlueIslandMenu.RefreshMenu();
        }
        else
        {
            // Only a not-enough-points failure is reported through GuildErrorCheck; any other
            // failure code closes the popup silently.
            if (response.ReturnCode == (int)GuildErrorCode.NotEnoughGuildPoint)
            {
                EpicTales.s_Instance.GuildErrorCheck(response.ReturnCode);
            }
        }

        HidePopup();
    }
}
