/*
 * Confirms giving up the current hero story. It shows the ticket count and, on confirm, tells the
 * game server, then rebuilds the hero story menu from the page the server returns.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Locus.NetMessage;

public class HeroStoryGiveUpPopup : UIPopup 
{
    public Text challCntText;

    public void SettingPopup()
    {
        challCntText.text = EpicTales.s_Instance.m_iHeroStoryTicket.ToString();
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.HeroStoryGiveUpPopup);
    }

    public void ClickGiveUpBtn()
    {
        // Nothing is sent while the network is not connected.
        if (NetworkMgr.IsConnected())
        {
            StartCoroutine(CoSendHeroStoryRewardItem());
        }
    }

    IEnumerator CoSendHeroStoryRewardItem()
    {
        var response = NetworkMgr.GameServer.SendOPREncrypted<byte>("sendGiveUpHeroStoryOPR");

        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            // The server's byte result becomes the hero story sub-page before the menu is rebuilt.
            EpicTales.s_Instance.m_iHeroStorySubPage = response.Result;
            UIManager.s_Instance.m_HeroStoryMenu.SettingMenu();
            DBG.Log("send GiveUpHeroStory End");
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
            DBG.Log(response.ReturnCode);
        }

        // The popup closes whether the request succeeded or failed.
        HidePopup();
    }
}
