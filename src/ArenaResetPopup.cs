using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks whether to refill the arena challenges at once for gems instead of waiting for the
/// refill timer. The price grows with the refills already bought today.
/// </summary>
public class ArenaResetPopup : UIPopup
{
    public Text mt_Cost;
    public Text mt_RemainTime;
    public Text mt_ResetCount;

    /// <summary>
    /// Gems for the first refill of the day; each later one adds the same again.
    /// </summary>
    public int baseGemCost = 50;

    ArenaResetPopupKind_E m_Kind;

    public void SettingPopup(ArenaResetPopupKind_E kind)
    {
        m_Kind = kind;
        mt_Cost.text = GetCost().ToString("n0");
        mt_ResetCount.text = EpicTales.s_Instance.m_ArenaResetCnt.ToString();
        RefreshTime();
    }

    int GetCost()
    {
        return baseGemCost * (EpicTales.s_Instance.m_ArenaResetCnt + 1);
    }

    void Update()
    {
        RefreshTime();
    }

    void RefreshTime()
    {
        float remain = EpicTales.s_Instance.m_ArenaExtraTime - TimeManager.realtimeSinceStartup;
        mt_RemainTime.text = remain > 0 ? EpicTales.s_Instance.RemainTimeToString3((int)remain) : "00:00";
    }

    /// <summary>
    /// Without enough gems the shortage popup opens; otherwise the server sells the refill and
    /// the arena menu shows the full challenge count again.
    /// </summary>
    public void ClickOk()
    {
        if (EpicTales.s_Instance.m_iGem < GetCost())
        {
            HidePopup();
            UIManager.s_Instance.ShowPopup(POPUPNAME_E.TermsNotSatisfyPopup, false);
            UIManager.s_Instance.m_TermsNotSatisfyPopup.SettingPopup(TermsNotSatisfyKind_E.Gem);
            return;
        }

        StartCoroutine(CoResetChallenge());
    }

    /// <summary>
    /// Answer: gems left and the refills bought today; the day's plays start again from zero.
    /// </summary>
    IEnumerator CoResetChallenge()
    {
        var response = NetworkMgr.GameServer.SendOPREncrypted<int, int>("sendArenaChallCntResetOPR");
        yield return response.WaitUntilDoneWithLoadingBar();

        if (response.IsSucceeded)
        {
            EpicTales.s_Instance.m_iGem = response.Result1;
            EpicTales.s_Instance.m_ArenaResetCnt = response.Result2;
            if (EpicTales.s_Instance.m_MyArena != null)
                EpicTales.s_Instance.m_MyArena.PlayCount = 0;
            EpicTales.s_Instance.m_ArenaChallengeCount = 5;
            if (UIManager.s_Instance.m_ArenaMenu != null)
                UIManager.s_Instance.m_ArenaMenu.RefreshChallCnt();
            HidePopup();
        }
        else
        {
            NetworkMgr.Instance.ProcessError(response);
        }
    }

    public void HidePopup()
    {
        UIManager.s_Instance.HidePopup(POPUPNAME_E.ArenaResetPopup);
    }
}
